/*
 * Adds a product to a quote, either by raising the quantity of a line it already holds or by
 * creating a new line on the quote's dynamic instance through InvokeContext. Executar reloads the
 * quote's item list and checks it with ProdutoJaAdicionado. It then takes the increment path or
 * calls AdicionarItemDll (plain products) or AdicionarItemTintaDll (paint with a colour).
 * Afterwards it reloads the item list again, optionally sets the line index and environment, and
 * extends the made-to-order message. The quote object is shared and changed in place or replaced
 * by the versions that the collaborating use cases return.
 */
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.ObterListaItensAtualizadaUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AtualizarListaItensUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AtualizarAlertasEntregaPendenteUseCase;
using NHibernate;
using GalraRo.Application.Orcamento.CasosDeUso.Parametro.ObterParametroUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.ListarPendentesEntregaPorClienteProdutosUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AtualizarListaEstoqueProdutoUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.ObterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Pedido.ObterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.IncrementarQuantidadeMenorFracaoUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.DefinirQuantidadeUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AdicionarTotaisOrcamentoUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.CalcularTotaisSolicitadosTotaisPendentesUseCase;
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.ItemOrcamento;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Infrastructure.CC.Core;
using GalraRo.Produto.Contratos;
using GalraRo.Integracao.Fenix;
using GalraRo.Venda;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AdicionarItemUseCase
{
    /// <summary>
    /// Holds no fields: every collaborator and the NHibernate session arrive as parameters of
    /// Executar, so nothing is kept between calls.
    /// </summary>
    public class AdicionarItem : IAdicionarItem
    {
        /// <summary>
        /// Returns Sucesso carrying the quote as it stands after all steps. Any exception raised
        /// inside the try, including the DomainLayerException thrown by the helpers, becomes
        /// ErroDesconhecido instead of propagating.
        /// </summary>
        public ResultadoOperacao<AdicionarItemOutput> Executar(
            AdicionarItemInput input,
            IObterListaItensAtualizada obterListaItensAtualizada,
            IAtualizarListaItens atualizarListaItens,
            IAtualizarAlertasEntregaPendente atualizarAlertasEntregaPendente,
            IObterParametro obterParametro,
            IListarPendentesEntregaPorClienteProdutos listarPendentesEntregaPorClienteProdutos,
            ISession session,
            IAtualizarListaEstoqueProduto atualizarListaEstoqueProduto,
            IObterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento 
                obterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento,
            IObterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento
                obterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento,
            IIncrementarQuantidadeMenorFracao incrementarQuantidadeMenorFracao,
            IDefinirQuantidade definirQuantidade,
            IAtualizarTotaisOrcamento atualizarTotaisOrcamento,
            ICalcularTotaisSolicitadosTotaisPendentes calcularTotaisSolicitadosTotaisPendentes)
        {
            try
            {
                var produto = input.Produto;
                var atualizarTotais = input.AtualizarTotais;
                var atualizarIndices = input.AtualizarIndices;
                var definirPrecos = input.DefinirPrecos;
                var orcamento = input.Orcamento;
                // Keeps the made-to-order flag of an existing line as it was before the increment.
                // It stays false when a new line is created and feeds the message decision further
                // down.
                var vendaSobEncomenda = false;
                // This item list is used only for the duplicate check and for choosing the line to
                // increment. The quote's own list is refreshed later, after the change.
                var itens = obterListaItensAtualizada.Executar(
                    new ObterListaItensAtualizadaInput 
                    { 
                        Orcamento = orcamento,
                        Sistema = input.Sistema
                    }, atualizarListaItens, atualizarAlertasEntregaPendente, obterParametro,
                    listarPendentesEntregaPorClienteProdutos, session, atualizarListaEstoqueProduto,
                    obterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento,
                    obterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento)
                        .ResultadoSeguro(isDeserializar: true, usarOperacaoAtual: true).Itens;                

                // Paint is matched on product code plus colour code, other products on Codigo
                // alone. For example, the same paint code with a different colour is not a
                // duplicate and gets a new line.
                var produtoJaAdicionado = produto.CorTinta != null ?
                    ProdutoJaAdicionado(itens, produto.Codigo, produto.CorTinta.Codigo) :
                    ProdutoJaAdicionado(itens, produto.Codigo);

                ItemOrcamento itemVenda = null;
                // A duplicate with any other AcaoProdutoRepetido skips this block and still
                // receives a separate new line below.
                if (produtoJaAdicionado && produto.AcaoProdutoRepetido == AcaoProdutoRepetido.IncrementarQuantidade)
                {
                    // LastOrDefault picks the most recently listed match when several exist. The
                    // paint branch also requires class "itempedidovenda" (case-insensitive), so it
                    // can yield null even though ProdutoJaAdicionado returned true.
                    itemVenda =
                        produto.CorTinta == null ?
                        itens.LastOrDefault(i => i.Codigo == produto.Codigo) :
                        // Método para obter o último item tinta produtoVenda.
                        itens.LastOrDefault(i => i.CodigoProdutoTinta == produto.Codigo && i.CodigoCorTinta == produto.CorTinta.Codigo && i.Classe.ToLower() == "itempedidovenda");

                    if (itemVenda != null)
                    {
                        vendaSobEncomenda = itemVenda.VendaSobEncomenda;
                    }
                    // The product's Quantidade is passed as the amount to add. The result supplies
                    // both the updated item and the updated quote, which replace the local
                    // references.
                    var resultadoIncrementarQuantidadeMenorFracao = incrementarQuantidadeMenorFracao.Executar(new IncrementarQuantidadeMenorFracaoInput
                    {
                        ItemOrcamento = itemVenda,
                        Orcamento = orcamento,
                        QuantAdicionar = produto.Quantidade
                    }, definirQuantidade, atualizarTotaisOrcamento, calcularTotaisSolicitadosTotaisPendentes, session,
                    obterParametro).ResultadoSeguro(isDeserializar: true, usarOperacaoAtual: true);

                    itemVenda = resultadoIncrementarQuantidadeMenorFracao.ItemOrcamento;
                    orcamento = resultadoIncrementarQuantidadeMenorFracao.Orcamento;
                }

                // Reached for new products, for duplicates whose action is not
                // IncrementarQuantidade, and when the increment produced no item. Only the
                // plain-product path receives the totals and price flags.
                if (itemVenda == null)
                {
                    itemVenda =
                        produto.CorTinta == null ?
                        AdicionarItemDll(orcamento, produto, obterParametro, atualizarTotaisOrcamento, calcularTotaisSolicitadosTotaisPendentes, input.Sistema, session, atualizarTotais, definirPrecos) :
                        AdicionarItemTintaDll(orcamento, produto, input.Sistema);
                }

                // Reloads the quote's item list after the change, so the count used for the index
                // includes the new or updated line.
                orcamento._itensOrcamento = atualizarListaItens.Executar(new AtualizarListaItensInput { Orcamento = orcamento, Sistema = input.Sistema }, session, atualizarAlertasEntregaPendente, 
                    obterParametro, listarPendentesEntregaPorClienteProdutos).ResultadoSeguro(isDeserializar: true, usarOperacaoAtual: true).Itens;

                // The index equals the size of the reloaded list. For example, three items after
                // the add give Index = 3.
                if (atualizarIndices) itemVenda.Index = orcamento.ItensOrcamento_(false).Count;

                if (!string.IsNullOrEmpty(produto.Ambiente)) itemVenda.AtualizarAmbiente(produto.Ambiente);

                if (itemVenda.VendaSobEncomenda)
                {
                    // Skips the message only when an existing line that was already made-to-order
                    // was simply incremented. This avoids listing the same product twice.
                    if (!produtoJaAdicionado || produto.AcaoProdutoRepetido != AcaoProdutoRepetido.IncrementarQuantidade || !vendaSobEncomenda)
                    {
                        // Each product code is appended on its own line, prefixed by two HTML
                        // non-breaking spaces and a dash, building an HTML-formatted list.
                        orcamento._mensagemProdutoIncluidoSobEncomenda = orcamento._mensagemProdutoIncluidoSobEncomenda.ConcatenarComQuebraLinha($"&nbsp;&nbsp;- {itemVenda.CodigoProduto}");
                    }
                }

                return ResultadoOperacao<AdicionarItemOutput>.Sucesso(new AdicionarItemOutput() { Orcamento = orcamento });
            }
            catch (Exception e)
            {
                return ResultadoOperacao<AdicionarItemOutput>.ErroDesconhecido(e);
            }
        }

        /// <summary>
        /// Creates the line on the quote's dynamic instance and applies each optional setting from
        /// the contract in a fixed order. It optionally recalculates totals, then rebuilds a typed
        /// ItemOrcamento from the new line's object id. Validation problems are thrown as
        /// DomainLayerException, not returned.
        /// </summary>
        public ItemOrcamento AdicionarItemDll(Entidades.Venda.Orcamento.Orcamento orcamento, CriarItemOrcamentoContract produto,
            IObterParametro obterParametro, 
            IAtualizarTotaisOrcamento atualizarTotaisOrcamento,
            ICalcularTotaisSolicitadosTotaisPendentes calcularTotaisSolicitadosTotaisPendentes,
            SistemaMU sistema, ISession session, bool atualizarTotais = true, bool definirPreco = false)
        {
            VerificaProdutoBotaFora(produto);
            // Recriar item.
            Func<int, ItemOrcamento> recriarItem = idItemObjeto =>
            {
                using (InvokeContext context = new InvokeContext(FenixSession.GetCurrent(), orcamento.DynamicInstance))
                {
                    ItemOrcamento itemVenda = context.List<ItemOrcamento>((o, c) => o.ObterListaItens(false, idItemObjeto),
                        i => i.oItens, false)?.Entities?.FirstOrDefault();

                    if (itemVenda != null) itemVenda.Orcamento = orcamento;
                    return itemVenda;
                }
            };
            using (InvokeContext context = new InvokeContext(FenixSession.GetCurrent(), orcamento.DynamicInstance))
            {
                // Adicionar item
                var itens = context.Read(i => i.oItens);
                // Adicionar on the item collection returns the new dynamic item. When it returns
                // null, the errors pending on the context are raised.
                var item = context.Call(i => i.Adicionar(produto.Codigo), i => itens, true);
                if (item == null)
                    context.ThrowErrorsIfExists();
                if (!string.IsNullOrEmpty(produto.TipoEntregaPedido))
                {
                    context.Call(i => i.cTipoEntrega = produto.TipoEntregaPedido, i => item, true);
                }
                if (!string.IsNullOrEmpty(produto.CodigoFilialRetirada))
                {
                    context.Call(i
                        => i.DefinirFilialRetirada(produto.CodigoFilialRetirada), i => item, true);
                }
                if (!string.IsNullOrEmpty(produto.CodigotFilialTransferencia))
                {
                    context.Call(i
                        => i.DefinirFilialTransferencia(produto.CodigotFilialTransferencia), i => item, true);
                }
                if (!string.IsNullOrEmpty(produto.Carga))
                {
                    // Carga is written with CallWithouException, unlike the retrieval and transfer
                    // branch settings above it.
                    context.CallWithouException(i => i.cCarga = produto.Carga, i => item);
                }
                if (produto.TipoFaturamento != null)
                {
                    // With definirPreco, a billing type needs a pickup branch already on the item.
                    // DefinirFilialRetirada above runs first, so a CodigoFilialRetirada in the
                    // same request satisfies this check.
                    if (definirPreco)
                    {
                        if (string.IsNullOrEmpty(context.Read(i => i.ObterFilialRetirada(), i => item)))
                            throw new DomainLayerException("Não é possível definir \"TipoFaturamento\" para item sem filial de retirada");
                    }
                    context.Call(i => i.DefinirTipoFaturamento(produto.TipoFaturamento?.ToInt32()), i => item, true);
                }
                if (produto.Quantidade > 0)
                {
                    context.CallWithouException(i => i.nQuantidade = produto.Quantidade, i => item);
                    // MicroWeb reads the quantity back after writing it, because the item may
                    // adjust it. For example, informing 5 and reading back 6 throws, quoting both
                    // values and pointing to the product's minimum sale.
                    if (sistema == SistemaMU.MicroWeb)
                    {
                        dynamic qt = context.Read(i => i.nQuantidade, i => item);
                        if (qt != produto.Quantidade)
                        {
                            throw new DomainLayerException(
                                "Não foi possível usar a quantidade informada, verifique a venda mínima do produto [" + produto.Codigo +
                                "] - Quant. Informada:" + produto.Quantidade.ToString() +
                                " - Quant. Ajustada: " + qt);
                        }
                    }
                }

                // Price is applied only when positive and definirPreco is set. MicroWeb goes
                // through DefinirPreco, while other systems write nPreco directly.
                if (produto.Preco > 0 && definirPreco)
                {
                    if (sistema == SistemaMU.MicroWeb)
                        context.Call(i => i.DefinirPreco(produto.Preco), i => item, true);
                    else
                        context.CallWithouException(i => i.nPreco = produto.Preco, i => item);
                }

                // When ObterEncomenda is above zero, the delivery type is forced to "F",
                // overriding any TipoEntregaPedido set earlier.
                if (context.CallWithouException(i => i.ObterEncomenda() > 0, i => item))
                {
                    context.CallWithouException(i => i.cTipoEntrega = "F", i => item); // Colocar valor Fixo.
                    if (produto.Encomenda != null && produto.Encomenda.ComprarQuantidadeTotal.HasValue && produto.Encomenda.ComprarQuantidadeTotal.Value)
                    {
                        // With ComprarQuantidadeTotal true, the item is marked to buy the whole
                        // quantity. If ObterEncomenda is then not 1 and parameter
                        // TRATAR_VENDAS_SOB_ENCOMENDA is not "1", the encomenda is set to 2.
                        context.CallWithouException(i => i.nComprarTotal = 1, i => item);
                        dynamic vendaSobEncomenda = context.Call(i => i.ObterEncomenda() == 1, i => item, true);
                        if (!vendaSobEncomenda && obterParametro.Obter("TRATAR_VENDAS_SOB_ENCOMENDA", session).ResultadoSeguro(isDeserializar: true, usarOperacaoAtual: true).Valor != "1")
                            context.CallWithouException(i => i.DefinirEncomenda(2), i => item);
                    }
                }

                // MicroWeb sets delivery dates with Call; other systems use CallWithouException
                // for the same fields.
                if (sistema == SistemaMU.MicroWeb)
                {
                    if (produto.DataMarcadaEntrega != null)
                        context.Call((i) => i.dEntregaMarcada = produto.DataMarcadaEntrega.Value, i => item, true);

                    if (produto.DataPrevisaoEntrega != null)
                        context.Call((i) => i.dPrevisaoEntrega = produto.DataPrevisaoEntrega.Value, i => item, true);
                }
                else
                {
                    if (produto.DataMarcadaEntrega != null)
                        context.CallWithouException((i) => i.dEntregaMarcada = produto.DataMarcadaEntrega.Value, i => item);

                    if (produto.DataPrevisaoEntrega != null)
                        context.CallWithouException((i) => i.dPrevisaoEntrega = produto.DataPrevisaoEntrega.Value, i => item);
                }

                // Turno mapping: Manha gives "M", Tarde gives "T", and any other value gives an
                // empty string.
                if (produto.TurnoEntrega != null)
                    context.CallWithouException((i) => i.cTurnoEntrega =
                    produto.TurnoEntrega.Value == TurnosEntrega.Manha ? "M" :
                    produto.TurnoEntrega.Value == TurnosEntrega.Tarde ? "T" : string.Empty, i => item);

                // If only one of modality or pickup point is present, the other is passed as 0.
                if (produto.ModalidadeEntrega != null || produto.PontoRetirada != null)
                    context.Call(i => i.DefinirModalidadeEntrega(produto.ModalidadeEntrega ?? 0, produto.PontoRetirada ?? 0), i => item, true);

                // Atualizar totais
                if (atualizarTotais)
                {
                    // Totals are recalculated before the line is rebuilt, and the local quote
                    // reference is replaced by the returned one.
                    orcamento = atualizarTotaisOrcamento.Executar(new AtualizarTotaisOrcamentoInput { Orcamento = orcamento },
                        calcularTotaisSolicitadosTotaisPendentes, obterParametro, session).ResultadoSeguro(isDeserializar: true, usarOperacaoAtual: true).Orcamento;
                }
                // The typed item is reloaded by object id and then bound to the same dynamic item,
                // so later calls on it reach the line created here. Errors accumulated on the
                // context are raised before returning.
                int idItemObjeto = (int)context.Read(i => i.ObterIDObjeto(), i => item);
                ItemOrcamento itemVenda = recriarItem(idItemObjeto);
                itemVenda.DynamicInstance = item;
                context.ThrowErrorsIfExists();
                return itemVenda;
            }
        }

        /// <summary>
        /// Adds the paint line through the items' oControleTinta using product and colour code. It
        /// builds the ItemOrcamento field by field from the dynamic item instead of reloading it,
        /// with Lote fixed to "Não disponível". Unlike the plain path, it never recalculates totals
        /// and does not check whether the quantity was kept.
        /// </summary>
        public ItemOrcamento AdicionarItemTintaDll(Entidades.Venda.Orcamento.Orcamento orcamento,
            CriarItemOrcamentoContract produto,
            SistemaMU sistema)
        {
            VerificaProdutoBotaFora(produto);
            using (InvokeContext context = new InvokeContext(FenixSession.GetCurrent(), orcamento.DynamicInstance))
            {
                var itens = context.Read(i => i.oItens);
                var item = context.Call(i => i.Adicionar(produto.Codigo, produto.CorTinta.Codigo), i => itens.oControleTinta, true);
                if (produto.Quantidade > 0)
                    context.Call(i => i.nQuantidade = produto.Quantidade, i => item, true);
                if (sistema == SistemaMU.MicroWeb && produto.Preco > 0)
                {
                    // For MicroWeb with a positive price, the price is given to the paint
                    // controller keyed by the item's paint id, not written on the item itself.
                    var idTinta = context.Read(i => i.ObterIDTinta(), i => item);
                    context.Call(i => i.InformarPrecoTinta(idTinta, produto.Preco), i => itens.oControleTinta, true);
                }
                context.ThrowErrorsIfExists();
                // Context errors are raised before this null check, so a null item returns null
                // only when no error was recorded.
                if (item == null) return null;
                ItemOrcamento itemVenda = new ItemOrcamento(orcamento);
                itemVenda.CodigoProduto = context.Read(i => i.oProduto.ObterIdProduto(), i => item);
                itemVenda.DescricaoProduto = context.Read(i => i.oProduto.ObterDescricaoProduto(), i => item);
                itemVenda.Quantidade = context.Read(i => i.nQuantidade, i => item);
                itemVenda.DespesasInclusas = context.Read(i => i.lRatearOutrasDespesas, i => item);
                itemVenda.QuantidadeEstoque = context.Read(i => i.nQtdeDisponivel, i => item);
                itemVenda.Lote = "Não disponível";
                itemVenda.PrecoProduto = context.Read(i => i.nPreco, i => item);
                itemVenda.ValorTotal = context.Read(i => i.ObterValorTotal(), i => item);
                itemVenda.SetTipoEntrega(context.Read(i => i.cTipoEntrega, i => item));
                return itemVenda;
            }
        }

        /// <summary>
        /// Rejects a product whose CodigoDisponibilidade is 32260 with a DomainLayerException. Per
        /// its message, such Bota-Fora products are sold only through checkout and ECF without a
        /// quote. Both add paths call this before touching the quote.
        /// </summary>
        private void VerificaProdutoBotaFora(CriarItemOrcamentoContract produto)
        {
            if (produto.CodigoDisponibilidade == 32260)
            {
                throw new DomainLayerException($"Produto ({produto.Codigo}) indisponível para orçamento." +
                    $"<br>Produto Bota-Fora só pode ser vendido pelo checkout e ecf sem orçamento.");
            }
        }

        /// <summary>
        /// Returns false for a null list. With a colour, it matches CodigoProdutoTinta (not Codigo)
        /// and requires a non-empty CodigoCorTinta equal to the given colour.
        /// </summary>
        public bool ProdutoJaAdicionado(IList<ItemOrcamento> itens, string codigoProduto, string codigoCor = null)
        {
            return itens != null && itens.Any(codigoCor != null ? new Func<ItemOrcamento, bool>(i => i.CodigoProdutoTinta == codigoProduto 
            && !string.IsNullOrEmpty(i.CodigoCorTinta) && i.CodigoCorTinta == codigoCor) : 
            (i => i.Codigo == codigoProduto));
        }
    }
}
