/*
 * Data contract pairing a double Valor with the Oid references OidPesquisa, OidTipoPesquisa,
 * OidCalculo, OidDetalheOrdem and OidFornecedorColeta, plus the order number NumOrd and the text
 * Item.
 */
using GalraRo.Core;

namespace GalraRo.Domain.Orcamento.Contracts.AgendamentoServico
{
    public partial class ComposicaoContract : ContractBase
    {
        public virtual int Oid { get; set; }

        public virtual int OidPesquisa { get; set; }

        public virtual int OidTipoPesquisa { get; set; }

        public virtual int OidCalculo { get; set; }

        public virtual double Valor { get; set; }

        public virtual int OidDetalheOrdem { get; set; }

        public virtual int OidFornecedorColeta { get; set; }

        public virtual int NumOrd { get; set; }

        public virtual string Item { get; set; }

          
    }
}
