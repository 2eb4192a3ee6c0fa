namespace GalraRo.Venda.Contratos.Orcamento.ItemOrcamento
{
    using System.Collections.Generic;

    using GalraRo.Core;

    /// <summary>
    /// Classe Contract para ListarItensOrcamento.
    /// </summary>
    public class ListarItensOrcamentoContract : ContractBase
    {
        #region Properties

        /// <summary>
        ///     Itens do orçamento
        /// </summary>
        public IList<ItemOrcamentoModalContract> Itens { get; set; }

        /// <summary>
        ///     Quantidades de itens no orçamento
        /// </summary>
        public int QuantidadeItens { get; set; }

        /// <summary>
        /// Quantidade de itens por Peso Total no orçamento
        /// </summary>
        public double PesoTotal { get; set; }

        /// <summary>
        /// Valor de markup total do orçamento.
        /// </summary>
        public double? MarkupTotal { get; set; }

        /// <summary>
        /// Informa se deve ocultar a lista de locais de retirada.
        /// </summary>
        public bool OcultarRetiradaOutroLocal { get; set; }

        /// <summary>
        /// Descrição do tipo do orçamento.
        /// </summary>
        public string TipoOrcamentoDescricao { get; set; }

        #endregion
    }
}
