/*
 * Search filter for outgoing documents, with an optional integration id and an optional date
 * range.
 */
using System;
using GalraRo.Comum.Contratos;
using GalraRo.Core;

namespace GalraRo.Integracao.Contratos
{
    public class FiltrosDocumentoSaidaContract : PesquisaPadraoContract
    {
        public int? OidIntegracao { get; set; }
        public DateTime? DataInicial { get; set; }
        public DateTime? DataFinal { get; set; }
    }
}
