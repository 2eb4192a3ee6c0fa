/*
 * Data type pairing a table row, NomeTabela plus an OidTabela kept as text, with a Documento, a
 * session number, a station name and DtInicio.
 */
using System;
using GalraRo.Core;

namespace GalraRo.Comum.Contratos
{
    public class ControleExclusividadeContract : ContractBase
    {
        public string OidTabela { get; set; }
        public string NomeTabela { get; set; }
        public string Documento { get; set; }
        public int SessaoAplicativo { get; set; }
        public string NomeEstacao { get; set; }
        public DateTime DtInicio { get; set; }
    }
}
