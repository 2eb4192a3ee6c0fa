/*
 * Data contract for a Pesquisa row keyed by Oid. It holds supplier, payment form and unit
 * references, delivery time, minimum quantity, and the cost, supplier, purchase, sale and
 * zero-margin values. It also carries tax amounts, branch and input fields.
 */
using GalraRo.Core;
using System;

namespace GalraRo.Domain.Orcamento.Contracts.AgendamentoServico
{
    public partial class PesquisaContract : ContractBase
    {
        public virtual int Oid { get; set; }

        public virtual int OidFornecedor { get; set; }

        public virtual int OidFormaDePagar { get; set; }

        public virtual int OidUnidade { get; set; }

        public virtual int PrazoEntrega { get; set; }

        public virtual double QuantidadeMinima { get; set; }

        public virtual double ValorCusto { get; set; }

        public virtual double ValorFornecedor { get; set; }

        public virtual double ValorCompra { get; set; }

        public virtual double ValorVenda { get; set; }

        public virtual double ValorMargemZero { get; set; }

        public virtual string CodigoExterno { get; set; }

        /// <summary>
        /// PrecoListaComIpi, TemSubstituicao and Oficial are ints, not bools.
        /// </summary>
        public virtual int PrecoListaComIpi { get; set; }

        public virtual int TemSubstituicao { get; set; }

        public virtual double ValorSubstTrib { get; set; }

        public virtual double ValTribAntecipada { get; set; }

        public virtual string Filial { get; set; }

        public virtual int OidInsumo { get; set; }

        public virtual string DescricaoInsumo { get; set; }

        public virtual string CodigoInsumo { get; set; }

        public virtual int Oficial { get; set; }

        /// <summary>
        /// CriadoEm and Validade are not nullable, so when unset they hold DateTime's default
        /// value.
        /// </summary>
        public virtual DateTime CriadoEm { get; set; }

        public virtual DateTime Validade { get; set; }

          
    }
}
