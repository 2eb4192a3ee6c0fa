/*
 * Plain data type deriving from ContractBase that holds a record's dates, texts and Oid
 * references; Data, Situacao and ProximoContato are nullable, so they may be left unset.
 */
using System;
using GalraRo.Core;

namespace GalraRo.Cliente.Contratos
{
    public class AcompanhamentoContract : ContractBase
    {
        public int Oid { get; set; }
        public DateTime? Data { get; set; }
        public string Observacao { get; set; }
        public string NomeTipo { get; set; }
        public string NomeUsuario { get; set; }
        public int? Situacao { get; set; }
        public DateTime? ProximoContato { get; set; }
        public int OidUsuario { get; set; }
        public int OidTipo { get; set; }
        public int OidItem { get; set; }
    }
}
