/*
 * One budget history entry: date, branch, text, users, fiscal coupon number and series, and the
 * sale and conference situations, each as a code and as text. The conference code is an int, while
 * the sale code is a string.
 */
using GalraRo.Core;
using System;

namespace GalraRo.Venda.Contratos.Orcamento
{
    public class ItemHistoricoOrcamentoContract : ContractBase
    {
        public string CodigoSenha { get; set; }
        public int CodigoSituacaoConferencia { get; set; }
        public string CodigoSituacaoVenda { get; set; }
        public DateTime Data { get; set; }
        public string Filial { get; set; }
        public string Historico { get; set; }
        public string NumeroCupomFiscal { get; set; }
        public string SerieCupomFiscal { get; set; }
        public string SituacaoConferencia { get; set; }
        public string SituacaoVenda { get; set; }
        public string Usuario { get; set; }
        public string UsuarioLiberacao { get; set; }
    }
}
