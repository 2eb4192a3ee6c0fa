/*
 * Prices a product within a budget (Orcamento) by overriding the base product's price, offer check
 * and offer price calculations. Each override falls back to the base behaviour when no budget is
 * assigned or found in the thread context. CalcularPreco picks an offer price, an area-of-sale
 * price or the list price. It then applies the payment form's default fee rate from
 * ObterPercentualTaxaPadraoFormaDePagamento, and finally the manufacturer discount.
 * ProdutoEmOferta and CalcularPrecoOferta read system parameters that decide which Promocao or
 * Oferta repository query gives the result.
 */
using GalraRo.Core;
using GalraRo.Core.Contexts;
using GalraRo.Core.Logging;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Fiscal.NotaFiscal.Saida;
using GalraRo.Entidades.Produto.Preco;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;
using GalraRo.Utils;
using GalraRo.Venda;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace GalraRo.Entidades.Venda.Orcamento
{
    public class ProdutoOrcamento : GalraRo.Entidades.Produto.Produto
    {
        #region Campos Privados

        /// <summary>
        /// Shared by every instance; filled on first access to Repository.
        /// </summary>
        private static IProdutoOrcamentoRepository _repository;
        /// <summary>
        /// Backing field for Orcamento; null until a budget is set or found in the thread context.
        /// </summary>
        private Entidades.Venda.Orcamento.Orcamento _orcamento;

        #endregion Campos Privados

        #region Propriedades

        public virtual bool Repetido { get; set; }

        public virtual Entidades.Venda.Orcamento.Orcamento Orcamento
        {
            // When no budget was assigned, this reads the "Orcamento" entry from
            // ThreadContext.Current. A null result is stored as null, so the context is read again
            // on the next access.
            get { return _orcamento ?? (_orcamento = ThreadContext.Current.GetData<Entidades.Venda.Orcamento.Orcamento>("Orcamento")); }
            set { _orcamento = value; }
        }
        /// <summary>
        /// Resolved from the Spring ObjectFactory on first use and reused afterwards.
        /// </summary>
        public static IProdutoOrcamentoRepository Repository => _repository ?? (_repository = GalraRo.Spring.ObjectFactory.GetObject<IProdutoOrcamentoRepository>());

        #endregion Propriedades

        #region Metodos

        /// <summary>
        /// The steps run in a fixed order: base price, then the fee rate, then the manufacturer
        /// discount. So the discount is applied to the price that already includes the fee.
        /// </summary>
        public override double CalcularPreco(bool considerarOferta = true)
        {
            var log = new LogMU("CalcularPreco", null, false, false, null);
            // Without a budget the base product pricing applies unchanged.
            if (Orcamento == null)
            {
                return base.CalcularPreco(considerarOferta);
            }

            // Purchase-price budgets and transfers return Preco as is, skipping offers, fees and
            // discounts.
            if (Orcamento.ProdutosComPrecoDeCompra(Orcamento.TipoOrcamento)) return this.Preco;
            if (Orcamento.TipoOrcamento == TiposOrcamento.Transferencias) return this.Preco;

            double? valorFinal = null;

            // The offer price is used only when requested, when the product is in offer and when
            // PrecoOferta holds a nonzero value. A zero offer price falls through to the normal
            // price.
            if (considerarOferta && this.EmOferta && this.PrecoOferta.HasValue && this.PrecoOferta.Value != 0)
            {
                valorFinal = this.PrecoOferta;
            }
            else
            {
                // An AreaVenda of 0 skips the lookup. A missing record or a PrecoVenda of 0 or
                // less falls back to Preco.
                var produtoAreaVenda = Orcamento.AreaVenda != 0
                    ? ProdutoAreaVenda.Repository.Obter(Codigo, Orcamento.AreaVenda)
                    : null;

                valorFinal = produtoAreaVenda != null && produtoAreaVenda.PrecoVenda > 0
                    ? produtoAreaVenda.PrecoVenda
                    : this.Preco;
            }

            var percentualTaxa = this.ObterPercentualTaxaPadraoFormaDePagamento();

            // Example: a price of 100 and a TaxaPadrao of 5 give a rate of 0.05. So 105 is passed
            // to OrcamentoUtil.Truncar with the decimal places from CASAS_DECIMAIS_PRECO_VENDA.
            if (percentualTaxa > 0)
            {
                valorFinal = OrcamentoUtil.Truncar(
                    valorFinal.Value * (1 + percentualTaxa),
                    Parametro.Obter<int>("CASAS_DECIMAIS_PRECO_VENDA"));
            }

            var valorFinalComDesconto = this.AplicarDescontoFabricante(valorFinal);

            return valorFinalComDesconto;
        }

        /// <summary>
        /// Returns the payment form's default fee as a fraction, or 0 when no fee applies.
        /// </summary>
        protected double ObterPercentualTaxaPadraoFormaDePagamento()
        {
            var log = new LogMU("ObterPercentualTaxaPadraoFormaDePagamento", null, false, false, null);
            var stopWatch = new Stopwatch();
            stopWatch.Start();

            // Each lookup goes through RequestCache.Cachear keyed by the budget identifier, with
            // Orcamento.FormaPagamento as the value supplier.
            var formaPagamentoCache = new Func<string, Domain.Orcamento.Entities.FENIX.Financeiro.Parcelamento.FormaPagamento>(
                identificadorOrcamento => GalraRo.Web.Cache.RequestCache.Cachear(
                    identificadorOrcamento,
                    () => this.Orcamento.FormaPagamento));

            double percentualTaxaPadrao = 0;

            bool utilizaTaxaPadraoOrcamento = Parametro.Igual("UTILIZA_TAXA_PADRAO_ORCAMENTO", "S", false);
            // Returns 0 when UTILIZA_TAXA_PADRAO_ORCAMENTO is not S. It also returns 0 when the
            // budget has no payment form, or when the product is exempt for that payment form's
            // code.
            if (!(utilizaTaxaPadraoOrcamento
                  && formaPagamentoCache(this.Orcamento.IdentificadorOrcamento) != null)
                ||
                (utilizaTaxaPadraoOrcamento
                 && this.ProdutoIsentoTaxaPadrao(
                     formaPagamentoCache(this.Orcamento.IdentificadorOrcamento).Codigo,
                     this.Codigo)))
                return 0;

            // TaxaPadrao is a percentage, so 2.5 becomes 0.025.
            percentualTaxaPadrao = formaPagamentoCache(this.Orcamento.IdentificadorOrcamento).TaxaPadrao / 100;

            stopWatch.Stop();

            return percentualTaxaPadrao;
        }

        private bool ProdutoIsentoTaxaPadrao(int OidFormaDePagamento, string CodigoProduto)
        {
            // The exemption query runs only for payment codes above 7 with a non-empty product
            // code; otherwise the product is not exempt.
            var isentoPadrao = OidFormaDePagamento > 7 && !string.IsNullOrEmpty(CodigoProduto)
                ? GalraRo.Entidades.Produto.Produto.Repository.ProdutoIsentoTaxaPadrao(OidFormaDePagamento, CodigoProduto)
                : false;

            return isentoPadrao;
        }

        protected override bool ProdutoEmOferta()
        {
            // Without a budget the base offer check applies.
            if (Orcamento == null) return base.ProdutoEmOferta();

            var grupoOfertas = Parametro.Igual("GRUPO_OFERTAS", "S", false);
            var emOferta = false;

            // When GRUPO_OFERTAS is S, Promocao alone decides. Otherwise PRECO_LISTA_OFERTA must
            // be S, or the product is not in offer.
            if (grupoOfertas)
            {
                emOferta = Promocao.Repository.ProdutoEmOferta(this.Codigo);
            }
            else
            {
                var precoListaOferta = Parametro.Igual("PRECO_LISTA_OFERTA", "S", false);

                if (precoListaOferta)
                {
                    var conferirEstoqueOferta = Parametro.Igual("CONFERE_ESTOQUE_OFERTA", "S", false);
                    var listaOfertasPorFilial = Parametro.Igual("LISTA_OFERTAS_POR_FILIAL", "S", false);
                    var listaOfertaPorCondicaoPagamento = Parametro.Igual("LISTA_OFERTA_POR_CONDICAO_PAGAMENTO", "S", false);
                    var listaOfertasPorFormaPagamento = new List<int>();
                    var listaOfertasPorAreadeVendas = Parametro.Igual("LISTA_OFERTA_POR_AREA_DE_VENDAS", "S", false);

                    // The list receives the budget's AreaVenda only when it is above 7. An empty
                    // list is still passed to the queries.
                    if (listaOfertasPorAreadeVendas)
                    {
                        if (Orcamento.AreaVenda > 7)
                            listaOfertasPorFormaPagamento.Add(Orcamento.AreaVenda);
                    }

                    // The checks below run in sequence, and each enabled one replaces emOferta. If
                    // the result is still false, one last query runs with the list.
                    emOferta = Oferta.Repository.ProdutoEmOfertaSemEstoque(Codigo, listaOfertasPorFormaPagamento);

                    if (conferirEstoqueOferta && listaOfertasPorFilial)
                    {
                        emOferta = Oferta.Repository.ProdutoEmOfertaComEstoqueFilial(Codigo, Orcamento.Filial.Codigo)
                            || Oferta.Repository.ProdutoEmOfertaComEstoque(Codigo, null);
                    }

                    if (conferirEstoqueOferta && listaOfertaPorCondicaoPagamento)
                        emOferta = Oferta.Repository.ProdutoEmOfertaComEstoquePorFormaPagamento(Codigo, listaOfertasPorFormaPagamento);

                    if (conferirEstoqueOferta)
                        emOferta = Oferta.Repository.ProdutoEmOfertaComEstoque(Codigo, listaOfertasPorFormaPagamento);

                    if (listaOfertasPorFilial)
                    {
                        // Branch offers are checked first, then offers without a branch.
                        emOferta = Oferta.Repository.ProdutoEmOfertaSemEstoqueComFilial(Codigo, Orcamento.Filial.Codigo, null)
                          || Oferta.Repository.ProdutoEmOfertaSemEstoqueSemFilial(Codigo, null);
                    }

                    if (!emOferta)
                        emOferta = Oferta.Repository.ProdutoEmOfertaSemEstoqueSemFilial(Codigo, listaOfertasPorFormaPagamento);
                }
            }

            return emOferta;
        }

        protected override double CalcularPrecoOferta()
        {
            // Without a budget the base offer price applies.
            if (Orcamento == null) return base.CalcularPrecoOferta();

            var precoListaOferta = Parametro.Igual("PRECO_LISTA_OFERTA", "S", false);
            var conferirEstoqueOferta = Parametro.Igual("CONFERE_ESTOQUE_OFERTA", "S", false);
            var listaOfertasPorFilial = Parametro.Igual("LISTA_OFERTAS_POR_FILIAL", "S", false);
            var listaOfertaPorCondicaoPagamento = Parametro.Igual("LISTA_OFERTA_POR_CONDICAO_PAGAMENTO", "S", false);
            var ofertaSeletiva = Parametro.Igual("OFERTA_SELETIVA", "S", false);

            // When OFERTA_SELETIVA is S, or when PRECO_LISTA_OFERTA is not S, the result is
            // PrecoSemOferta.
            if (ofertaSeletiva)
                return this.PrecoSemOferta;
            else
            if (precoListaOferta)
            {
                // With both stock and branch checks on, the branch price is used when above 0;
                // otherwise the stock price is queried without a payment list.
                if (conferirEstoqueOferta && listaOfertasPorFilial)
                {
                    var precoComEstoqueFilial = Oferta.Repository.ObterPrecoOfertaComEstoqueFilial(this.Codigo, Orcamento.Filial.Codigo, null);
                    return precoComEstoqueFilial > 0 ? precoComEstoqueFilial : Oferta.Repository.ObterPrecoEmOfertaComEstoque(this.Codigo, null);
                }
                else
                {
                    var listaOfertasPorFormaPagamento = new List<int>();

                    var listaOfertasPorAreadeVendas = Parametro.Igual("LISTA_OFERTA_POR_AREA_DE_VENDAS", "S", false);
                    if (listaOfertasPorAreadeVendas)
                    {
                        if (Orcamento.AreaVenda > 7)
                            listaOfertasPorFormaPagamento.Add(Orcamento.AreaVenda);
                    }

                    // The first matching condition picks one query, in this order: stock by
                    // payment list, then stock alone, then branch without stock (falling back to
                    // no branch when it returns 0), then no stock and no branch.
                    if (conferirEstoqueOferta && listaOfertaPorCondicaoPagamento)
                        return Oferta.Repository.ObterPrecoEmOfertaComEstoquePorFormaPagamento(this.Codigo, listaOfertasPorFormaPagamento);
                    else
                    if (conferirEstoqueOferta)
                        return Oferta.Repository.ObterPrecoEmOfertaComEstoque(this.Codigo, listaOfertasPorFormaPagamento);
                    else
                    if (listaOfertasPorFilial)
                    {
                        var precoSemEstoqueFilial = Oferta.Repository.ObterPrecoEmOfertaSemEstoqueComFilial(this.Codigo, Orcamento.Filial.Codigo, null);
                        return precoSemEstoqueFilial > 0 ? precoSemEstoqueFilial : Oferta.Repository.ObterPrecoEmOfertaSemEstoqueSemFilial(this.Codigo, null);
                    }
                    else
                        return Oferta.Repository.ObterPrecoEmOfertaSemEstoqueSemFilial(this.Codigo, listaOfertasPorFormaPagamento);
                }
            }
            return this.PrecoSemOferta;
        }

        #endregion Metodos
    }
}
