/*
 * Holds one quote item as plain settable values: codes, descriptions, branch and delivery data,
 * prices, discounts, quantities, stock and taxes. Only Imagens and ReferenciaProduto reach into
 * the item's Produto through Map. Several values exist twice, once as a number and once as text
 * ready for display, and whoever fills one must fill the other. Optional values are nullable, so a
 * missing one stays null instead of becoming false, zero or a default date.
 */
using System;
using System.Collections.Generic;
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Core.Reflection;
using GalraRo.Produto.Contratos;

namespace GalraRo.Venda.Contratos.Orcamento.Produto
{
    /// <summary>
    /// An item of a quotation as the screens and the printout see it; filled from ItemOrcamento by
    /// Transform (same names) and completed by the printout.
    /// </summary>
    public class ItemOrcamentoContract : ContractBase
    {
        /// <summary>
        /// Nullable flags such as this and ControleLote have three states, and null, meaning not
        /// filled, is not the same as false.
        /// </summary>
        public bool? AdquirirQuantidadeTotal { get; set; }
        public string Ambiente { get; set; }
        public string Carga { get; set; }
        public string ClasseProduto { get; set; }
        public string Codigo { get; set; }
        public string CodigoClasse { get; set; }
        public string CodigoFabricante { get; set; }
        /// <summary>
        /// Four separate branch codes sit side by side: the item's branch and those for
        /// reservation, pickup and transfer. Each is its own property, and none falls back to
        /// another.
        /// </summary>
        public string CodigoFilial { get; set; }
        public string CodigoFilialReserva { get; set; }
        public string CodigoFilialRetirada { get; set; }
        public string CodigoFilialTransferencia { get; set; }
        /// <summary>
        /// Several identifiers coexist: CodigoItemOrcamento, the string Codigo, Identificador,
        /// Index and OrdemItem. Nothing in this class derives one from another, so each must be
        /// filled on its own.
        /// </summary>
        public int CodigoItemOrcamento { get; set; }
        public string CodigoNcm { get; set; }
        public string CodigoProduto { get; set; }
        public string CodigoProdutoTinta { get; set; }
        public int? CodigoTinta { get; set; }
        public string CodigoTipoEntrega { get; set; }
        public bool? ControleLote { get; set; }
        public DateTime? DataMarcadaEntrega { get; set; }
        public DateTime? DataPrevisaoEntrega { get; set; }
        /// <summary>
        /// The spread discount comes both per unit and for the whole line. Both are stored values;
        /// neither is computed from the other or from Quantidade here.
        /// </summary>
        public double DescontoRateadoTotal { get; set; }
        public double DescontoRateadoUnitario { get; set; }
        public string Descricao { get; set; }
        public string DescricaoCorTinta { get; set; }
        public string DescricaoDisponibilidade { get; set; }
        public string DescricaoProduto { get; set; }
        public string DescricaoTipoEntrega { get; set; }
        public bool DespesasInclusas { get; set; }
        public bool EntregaPosterior { get; set; }
        public bool EstoqueProdutoDisponivel { get; set; }
        public int Identificador { get; set; }
        /// <summary>
        /// Taken from the item's Produto.Imagens, not from a member of the same name.
        /// </summary>
        [Map("Produto.Imagens")]
        public IList<ImagemProdutoContract> Imagens { get; set; }
        public int Index { get; set; }
        public string LocalizacaoEstoque { get; set; }
        public double? MenorFracaoVenda { get; set; }
        public string ModeloProduto { get; set; }
        public string NomeCentroCusto { get; set; }
        public int OrdemItem { get; set; }
        public string PedidoCompra { get; set; }
        public double PercentualMarkUp { get; set; }
        public double Peso { get; set; }
        /// <summary>
        /// Unlike the other prices this one is text, and it has a separate formatted twin as well.
        /// </summary>
        public string PrecoAVista { get; set; }
        public string PrecoAVistaFormatado { get; set; }
        public double PrecoOriginalTotal { get; set; }
        public double PrecoOriginalUnitario { get; set; }
        /// <summary>
        /// Number and display text are kept apart. PrecoProduto and PrecoProdutoFormatado, like
        /// QuantidadeEstoque and QuantidadeEstoqueFormatado, do not update each other.
        /// </summary>
        public double PrecoProduto { get; set; }
        public string PrecoProdutoFormatado { get; set; }
        public double PrecoUnitarioTabela { get; set; }
        public double Quantidade { get; set; }
        public double QuantidadeEstoque { get; set; }
        public string QuantidadeEstoqueFormatado { get; set; }
        /// <summary>
        /// Nullable, so a missing shortage stays null instead of reading as a zero shortage.
        /// </summary>
        public double? QuantidadeFaltante { get; set; }
        /// <summary>
        /// Read from Produto.Referencia through Map.
        /// </summary>
        [Map("Produto.Referencia")]
        public string ReferenciaProduto { get; set; }
        public IList<LoteProdutoContract> ReservaLote { get; set; }
        public string StatusProduto { get; set; }
        public string TextoTecnico { get; set; }
        /// <summary>
        /// Nullable enums: null means no made-to-order sale type or delivery shift was set for the
        /// item.
        /// </summary>
        public TipoVendaSobEncomenda? TipoVendaSobEncomenda { get; set; }
        public TurnosEntrega? TurnoEntrega { get; set; }
        public string Unidade { get; set; }
        public string UnidadeProduto { get; set; }
        public string UnidadeProduto2 { get; set; }
        public double ValorIPI { get; set; }
        public double ValorIcms { get; set; }
        public double ValorSubstituicao { get; set; }
        public double ValorTotal { get; set; }
        public bool VendaSobEncomenda { get; set; }
    }
}
