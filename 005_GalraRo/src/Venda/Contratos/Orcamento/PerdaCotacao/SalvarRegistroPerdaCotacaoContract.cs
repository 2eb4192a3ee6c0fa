/*
 * Carries the competitor, reason, price and quantity to save for the items listed in
 * ItenSelecionados.
 */
namespace GalraRo.Venda.Contratos.Orcamento.PerdaCotacao
{
    using System.Collections.Generic;

    using Core;
    using Core.Reflection;

    public class SalvarRegistroPerdaCotacaoContract : ContractBase
    {
         public int CodigoConcorrente { get; set; }
        public double PrecoConcorrente { get; set; }
        public string CodigoMotivo { get; set; }
        public string Observacao { get; set; }
        public double PrecoVenda { get; set; }
        public double Quantidade { get; set; }
        /// <summary>
        /// ItenSelecionados is a concrete List of integers. ManterItem below is false unless the
        /// caller sets it.
        /// </summary>
        public List<int> ItenSelecionados { get; set; }
        public string CodigoProduto { get; set; }
        public bool ManterItem { get; set; }

    }
}
