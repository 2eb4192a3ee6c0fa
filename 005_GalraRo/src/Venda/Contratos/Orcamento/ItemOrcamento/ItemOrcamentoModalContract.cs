namespace GalraRo.Venda.Contratos.Orcamento.ItemOrcamento
{
    using System;

    using GalraRo.Produto.Contratos;
    using GalraRo.Core;
    using GalraRo.Core.Reflection;

    /// <summary>
    ///     Classe Contract para Item Orçamento.
    /// </summary>
    public class ItemOrcamentoModalContract : ContractBase
    {
        #region Properties

        /// <summary>
        /// Informa se deve adquirir toda a quantidade orçada do item.
        /// </summary>
        public bool AdquirirQuantidadeTotal { get; set; }

        /// <summary>
        /// Aliquota do IPI.
        /// </summary>
        public double AliquotaIpi { get; set; }

        /// <summary>
        /// Ambiente do item selecionado.
        /// </summary>
        public string Ambiente { get; set; }

        /// <summary>
        /// Identificador da carga do item.
        /// </summary>
        public string Carga { get; set; }

        /// <summary>
        /// Codigo da Classe
        /// </summary>
        public string Classe { get; set; }

        /// <summary>
        ///     Codigo do item, seja produto ou tinta.
        /// </summary>
        public string Codigo { get; set; }

        /// <summary>
        /// Código da cor da tinta.
        /// </summary>
        public string CodigoCorTinta { get; set; }

        /// <summary>
        /// Filial da reserva.
        /// </summary>
        public string CodigoFilialReserva { get; set; }

        /// <summary>
        /// Filial da retirada.
        /// </summary>
        public string CodigoFilialRetirada { get; set; }

        /// <summary>
        /// Filial de transferencia.
        /// </summary>
        public string CodigoFilialTransferencia { get; set; }

        /// <summary>
        /// Codigo do item do orçamento alterado. Usado apenas no updade.
        /// </summary>
        public int CodigoItemOrcamento { get; set; }

        /// <summary>
        /// Codigo do produto
        /// </summary>
        public string CodigoProduto { get; set; }

        /// <summary>
        /// Código da tinta.
        /// </summary>
        public int CodigoTinta { get; set; }

        /// <summary>
        /// Tipo de entrega do item.
        /// </summary>
        public string CodigoTipoEntrega { get; set; }

        /// <summary>
        /// Indica se o produto possui controle de lote.
        /// </summary>
        public bool ControleLote { get; set; }

        /// <summary>
        ///     Cor da tinta.
        /// </summary>
        public string Cor { get; set; }

        /// <summary>
        /// Data marcada para entrega do item.
        /// </summary>
        public DateTime? DataMarcadaEntrega { get; set; }

        /// <summary>
        /// Data para prevista para entrega.
        /// </summary>
        public DateTime? DataPrevisaoEntrega { get; set; }

        /// <summary>
        /// Largest discount allowed for this item.
        /// </summary>
        public double DescontoMaximo { get; set; }

        /// <summary>
        /// Flags that the item's discount needs approval.
        /// </summary>
        public bool DescontoPendente { get; set; }
        /// <summary>
        /// Indica se deu desconto sobre preço.
        /// </summary>
        public bool PrecoAlteradoManualmente { get; set; }

        /// <summary>
        /// Descrição para exibição do produto.
        /// </summary>
        public string DescricaoProduto { get; set; }

        /// <summary>
        /// Whether expenses are included in the item price.
        /// </summary>
        public bool DespesasInclusas { get; set; }

        public bool EncomendaAutomatica { get; set; }

        /// <summary>
        /// Delivery flag kept as an int here, unlike the bool on the quote.
        /// </summary>
        public int EntregaPosterior { get; set; }

        /// <summary>
        ///     Identificador do objeto
        /// </summary>
        public int Identificador { get; set; }

        /// <summary>
        /// Position of the item on the client side, separate from OrdemItem.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Lote do produto.
        /// </summary>
        public string Lote { get; set; }

        /// <summary>
        /// Fracao minima de venda do Item.
        /// </summary>
        public double? MenorFracaoVenda { get; set; }

        /// <summary>
        /// NF de devolução.
        /// </summary>
        public string NfDevolucao { get; set; }

        /// <summary>
        /// Pedido de compra do cliente.
        /// </summary>
        public int PedidoCompraCliente { get; set; }

        /// <summary>
        /// Pendencia do item.
        /// </summary>
        public string Pendencia { get; set; }

        /// <summary>
        /// Percentual de desconto.
        /// </summary>
        public double PercentualDesconto { get; set; }

        /// <summary>
        /// Flag para alterar preco pois na edicao do item o campo so será habilitado caso o ratanio de desconto tenha marcado para isso.
        /// </summary>
        public bool PermiteAlterarPreco { get; set; }

        /// <summary>
        /// Peso unitario do item.
        /// </summary>
        public double Peso { get; set; }

        /// <summary>
        ///     Preço do produto.
        /// </summary>
        public double PrecoProduto { get; set; }

        /// <summary>
        ///     Preço da tinta.
        /// </summary>
        public double PrecoTinta { get; set; }

        /// <summary>
        ///     Preço total a vista.
        /// </summary>
        public double PrecoTotalAVista { get; set; }

        /// <summary>
        /// Preço total de tabela do item.
        /// </summary>
        public double PrecoTotalTabela { get; set; }

        /// <summary>
        /// Preco o item a vista.
        /// </summary>
        public double PrecoAVista { get; set; }

        /// <summary>
        /// Preco o item a vista.
        /// </summary>
        [Map("PrecoAVista")]
        public double PrecoUnitarioAVista { get; set; }

        /// <summary>
        /// Preco unitario de tabela.
        /// </summary>
        public double PrecoUnitarioTabela { get; set; }

        /// <summary>
        ///     Quantidade do produto.
        /// </summary>
        public double Quantidade { get; set; }

        /// <summary>
        /// Quantidade formatada ex: 100 Unidades.
        /// </summary>
        public string QuantidadeFormatada { get; set; }

        /// <summary>
        /// Quantidade devolvida do item referente ao ultimo pedido da NF de entrada.
        /// </summary>
        public double QuantidadeDevolvida { get; set; }

        /// <summary>
        /// Quantidade em estoque do produto.
        /// </summary>
        public double QuantidadeEstoque { get; set; }

        /// <summary>
        /// Quantidade reservada
        /// </summary>
        public double QuantidadeReservada { get; set; }

        /// <summary>
        /// Tipo de faturamento.
        /// </summary>
        public string TipoFaturamento { get; set; }

        /// <summary>
        /// Tipo de venda do item.
        /// </summary>
        public int TipoVendaSobEncomenda { get; set; }

        /// <summary>
        /// Turno de entrega do item selecionado.
        /// </summary>
        public string TurnoEntrega { get; set; }

        /// <summary>
        /// Unidade do item.
        /// </summary>
        public string Unidade { get; set; }

        /// <summary>
        /// Valor do desconto.
        /// </summary>
        public double ValorDesconto { get; set; }

        /// <summary>
        /// Valor do IPI.
        /// </summary>
        public double ValorIpi { get; set; }

        /// <summary>
        /// Valor da substituição.
        /// </summary>
        public double ValorSubstituicao { get; set; }

        /// <summary>
        /// Valor total.
        /// </summary>
        public double ValorTotal { get; set; }

        /// <summary>
        /// Indica se a venda do item é sobre encomenda.
        /// </summary>
        public bool VendaSobEncomenda { get; set; }

        /// <summary>
        /// Volume do item.
        /// </summary>
        public int Volume { get; set; }

        /// <summary>
        /// Indica se existe pendências de local de retirada para o item do orçamento.
        /// </summary>
        public bool PendenciaLocalRetirada { get; set; }

        /// <summary>
        /// Id do centro de custo.
        /// </summary>
        public int IdClienteCentroCusto { get; set; }

        /// <summary>
        /// Nome do centro de custo
        /// </summary>
        public string NomeCentroCusto { get; set; }

        /// <summary>
        /// Pedido de compra
        /// </summary>
        public string PedidoCompra { get; set; }

        /// <summary>
        /// Markup percentage applied to the item.
        /// </summary>
        public double PercentualMarkUp { get; set; }

        /// <summary>
        /// Indica se o valor do markup
        /// </summary>
        public bool MarkUpAbaixoDoPermitido { get; set; }

        /// <summary>
        /// Read from Produto.PrecoMarkUpMinimo and stays null when the product has none.
        /// </summary>
        [Map("Produto.PrecoMarkUpMinimo")]
        public double? MarkupMinimo { get; set; }

        /// <summary>
        /// Lowest sale price allowed by real cost, or null when none applies.
        /// </summary>
        public double? PrecoVendaMinimoCustoReal { get; set; }

        /// <summary>
        /// Ordem do item do orçamento na lista.
        /// </summary>
        public int OrdemItem { get; set; }

        /// <summary>
        /// Estoque do produto.
        /// </summary>
        public ProdutoFiliaisContract ListEstoqueProduto { get; set; }

        /// <summary>
        /// Informa se ao editar o item foi desativado o ratanio de regime especial.
        /// </summary>
        public bool? DesativaRegimeEspecial { get; set; }

        /// <summary>
        /// Informa se bloqueia o ratanio para o item, vindo da regra de regime especial.
        /// </summary>
        public bool BloquearRegimeEspecial { get; set; }

        /// <summary>
        /// Informa se ao editar o item foi desativado o ratanio de regime especial. Usado apenas para Rollback.
        /// </summary>
        public bool? DesativaRegimeEspecialAntes { get; set; }

        /// <summary>
        /// Informa se por ocasião do preco do item deve ser alertado pendência de desconto sobre oferta.
        /// </summary>
        public bool PendenciaDescontoSobreOferta { get; set; }

        #endregion
    }
}
