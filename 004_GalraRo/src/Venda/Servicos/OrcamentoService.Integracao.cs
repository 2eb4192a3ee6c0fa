/*
 * Provides the service's integration operations: a paged list of deleted load assemblies with each
 * entry's branch resolved from its order, setters for the two special-regime flags on a budget
 * item, and checking of picked quantities against order items. ConferirItemCargaPorPedidoEProduto
 * spreads one picked quantity over every matching order item that still has a balance. It then
 * passes each share to ConferirItemCargaPedido, the same routine ConferirItemCarga calls for a
 * single item. Data is read through the static DomainBaseRepository accessors.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GalraRo.Core;
using GalraRo.Comum;
using GalraRo.Data.Pagging;
using GalraRo.Integracao.Contratos;
using GalraRo.Domain.Orcamento.Entities.Integracao;
using GalraRo.Entidades.Venda;
using GalraRo.Entidades.Venda.Faturamento;
using GalraRo.Entidades.Produto.Lote;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Repositorios.Produto.Lote;
using GalraRo.Spring.Data;

using Spring.Transaction.Interceptor;

namespace GalraRo.Venda.Servicos
{
    public partial class OrcamentoService : IOrcamentoService
    {
        #region ‹ Métodos Públicos do Serviço ›

        /// <summary>
        /// Runs in a read-only, read-uncommitted transaction, so it can see uncommitted rows.
        /// </summary>
        [Transaction(System.Data.IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public PageMessage<MontagemDeCargaExcluidaContract> ObterMontagemDeCargaExcluidas(FiltrosDocumentoSaidaContract filtros)
        {
            // The repository applies the filters and paging, and Transform maps the page into the
            // contract shape.
            var listMontagemDeCargaExcluidaControleIntegracao = DomainBaseRepository<Pedido, IPedidoRepository>.Repository.ObterMontagemDeCargaExcluidas(filtros);
            var listMontagemDeCargaExcluidaContract = listMontagemDeCargaExcluidaControleIntegracao.Transform<PageMessage<MontagemDeCargaExcluidaContract>>();
            foreach (var item in listMontagemDeCargaExcluidaContract.Entities)
            {
                // OidFilial is reset to 0 first, so an entry whose Numero does not convert to a
                // positive number keeps 0 instead of a mapped value.
                item.OidFilial = 0;
                if (item.Numero.ToInt32() > 0)
                    item.OidFilial = DomainBaseRepository<Pedido, IPedidoRepository>.Repository.ObterOidFilialPedido(item.Numero.ToInt32());
            }
            return listMontagemDeCargaExcluidaContract;
        }


        public Contratos.Orcamento.ItensTotaisOrcamentoContract DefinirDesativaRegimeEspecialItemOrcamento(string identificadorOrcamento, int identificador, bool desativaRegimeEspecial)
        {
            // The whole budget is loaded because the item is reached through it and the result
            // describes the full budget.
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            var itemOrcamento = orcamento.ObterItem(identificador);
            // An unknown item identifier returns null rather than throwing, so callers must handle
            // null.
            if (itemOrcamento == null) return null;
            itemOrcamento.DefinirDesativaRegimeEspecial(desativaRegimeEspecial);
            // Returns the items-and-totals contract of the entire budget, not only the changed
            // item.
            return orcamento.Transform<Contratos.Orcamento.ItensTotaisOrcamentoContract>();
        }

        /// <summary>
        /// Follows the same steps as DefinirDesativaRegimeEspecialItemOrcamento, but sets the block
        /// flag.
        /// </summary>
        public Contratos.Orcamento.ItensTotaisOrcamentoContract DefinirBloquearRegimeEspecialItemOrcamento(string identificadorOrcamento, int identificador, bool bloquearRegimeEspecial)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            var itemOrcamento = orcamento.ObterItem(identificador);
            if (itemOrcamento == null) return null;
            itemOrcamento.DefinirBloquearRegimeEspecial(bloquearRegimeEspecial);
            return orcamento.Transform<Contratos.Orcamento.ItensTotaisOrcamentoContract>();
        }

        #endregion

        #region ‹ Conferencia de Faturamento/Pedido Integração ›

        [Transaction(System.Data.IsolationLevel.ReadUncommitted)]
        public bool ConferirItemCarga(ConferirItemContract conferirItem, int? numeroCargaCorante = default(int?))
        {
            // Validation order decides which error comes back first: the contract, then the
            // document reference, then the quantity. A quantity of zero passes here, unlike the
            // by-product variant, which requires more than zero.
            if (conferirItem == null) throw new ArgumentNullException(@"Parâmetro (" + typeof(ConferirItemContract).Name + ") não informado.");
            if (!conferirItem.NumeroReferenciaDocumentoSaida.HasValue) throw new ArgumentNullException("Parâmetro (NumeroReferenciaDocumentoSaida) não informado.");
            if (!conferirItem.QuantidadeSeparadaProduto.HasValue) throw new ArgumentNullException("Parâmetro (QuantidadeSeparadaProduto) não informado.");
            if (conferirItem.QuantidadeSeparadaProduto.Value < 0) throw new ArgumentException("Parâmetro (QuantidadeSeparadaProduto) deve ser maior ou igual que zero.");
            // Only null, AguardandoConferencia, PendenteComConferenciaMaisUmaVez and NaoDefinida
            // are accepted; any other state throws.
            if (conferirItem.SituacaoConferencia != null &&
                conferirItem.SituacaoConferencia != SituacaoConferencia.AguardandoConferencia &&
                conferirItem.SituacaoConferencia != SituacaoConferencia.PendenteComConferenciaMaisUmaVez &&
                conferirItem.SituacaoConferencia != SituacaoConferencia.NaoDefinida)
                throw new NullReferenceException("Situação de conferencia [" + conferirItem.SituacaoConferencia + "] não é válido (Somente 0,1,8).");

            // NumeroReferenciaDocumentoSaida is used directly as the ItemPedido key.
            ItemPedido itemPedido = DomainBaseRepository<ItemPedido, IItemPedidoRepository>.Repository.Get(conferirItem.NumeroReferenciaDocumentoSaida.Value);
            if (itemPedido == null) throw new NullReferenceException("Item pedido [" + conferirItem.NumeroReferenciaDocumentoSaida.Value + "] não encontrado.");

            // When the caller sends no state, the check is recorded as
            // PendenteComConferenciaMaisUmaVez.
            SituacaoConferencia situacaoConferencia = conferirItem.SituacaoConferencia ?? SituacaoConferencia.PendenteComConferenciaMaisUmaVez;
            return ConferirItemCargaPedido(itemPedido, conferirItem.QuantidadeSeparadaProduto.Value, conferirItem.LoteProduto, conferirItem.DesdobrarQuantidadeRestante.Value, situacaoConferencia, numeroCargaCorante);
        }

        [Transaction(System.Data.IsolationLevel.ReadUncommitted)]
        public List<int> ConferirItemCargaPorPedidoEProduto(ConferirItemPorPedidoEProdutoContract conferirItem)
        {
            if (conferirItem == null) throw new ArgumentNullException(@"Parâmetro (" + typeof(ConferirItemPorPedidoEProdutoContract).Name + ") não informado.");
            // The product is resolved before the numeric parameters are checked, so a bad product
            // code is reported before a bad order or load number.
            var produtoAConferir = ObterProdutoDaConferencia(conferirItem.CodigoProduto, conferirItem.ReferenciaProduto);
            if (conferirItem.NumeroPedido <= 0) throw new ArgumentNullException("Parâmetro (NumeroPedido) não informado.");
            if (conferirItem.NumeroCarga <= 0) throw new ArgumentNullException("Parâmetro (NumeroCarga) não informado.");
            if (conferirItem.QuantidadeSeparadaProduto <= 0) throw new ArgumentNullException("Parâmetro (QuantidadeSeparadaProduto) deve ser maior que zero.");

            // The faturated items of the load are fetched by load number and then narrowed in
            // memory to this order and product.
            var listItemFaturados = DomainBaseRepository<ItemFaturado, IItemFaturadoRepository>.Repository.ObterPorNumeroLista(conferirItem.NumeroCarga).ToList();
            listItemFaturados = listItemFaturados.Where(x => x.NumeroPedido == conferirItem.NumeroPedido && x.CodigoProduto == produtoAConferir.Codigo).ToList();
            if (listItemFaturados.Count() == 0) throw new NullReferenceException(
                $"Não foi encontrada Carga [{conferirItem.NumeroCarga}] para o Pedido [{conferirItem.NumeroPedido}] e Produto [{produtoAConferir.Codigo}].");

            // Several faturated rows can point to the same order item, so grouping keeps each
            // order item number once.
            var numeroItensPedido = listItemFaturados.GroupBy(x => x.NumeroItemPedido).Select(x => x.Key);
            // The lot is upper-cased here and compared with the upper-cased LoteInterno, making
            // the lot match case-insensitive.
            var conferirItemLote = (string.IsNullOrEmpty(conferirItem.LoteProduto) ? "" : conferirItem.LoteProduto.ToUpper());
            var itensComSaldo = new List<ControleParaConferenciaDeProdutosContract<ItemPedido>>();
            foreach (int numeroItemPedido in numeroItensPedido)
            {
                ItemPedido itemPedido = DomainBaseRepository<ItemPedido, IItemPedidoRepository>.Repository.Get(numeroItemPedido);
                if (itemPedido == null) throw new NullReferenceException("Item pedido [" + numeroItemPedido + "] não encontrado.");
                // Items already fully checked are skipped entirely.
                if (!itemPedido.ItemCompletamenteConferido())
                {
                    double qtdConferida = 0;
                    if (!string.IsNullOrEmpty(conferirItemLote))
                    {
                        // SingleOrDefault throws if two reservations of the item share the same
                        // lot code. If the lot was given but the item has no matching reservation,
                        // qtdConferida stays 0.
                        var reservaLote = itemPedido.ReservaLote.SingleOrDefault(l => l.LoteProduto.LoteInterno.ToUpper().Equals(conferirItemLote));
                        if (reservaLote != null)
                        {
                            var loteConferencia = DomainBaseRepository<ConfereSaidaComLote, IConfereSaidaComLoteRepository>.Repository.ObterLotePorItemPedidoELote(itemPedido.Codigo, reservaLote.LoteProduto.LoteInterno);
                            if (loteConferencia != null) qtdConferida = loteConferencia.QtdConferido;
                        }
                    }
                    else
                    {
                        // Without a lot, the already-checked quantity comes from the lot-less
                        // record for the order and item.
                        var loteConferencia = DomainBaseRepository<ConfereSemLote, IConfereSemLoteRepository>.Repository.ObterLotePorPedidoEItemPedido(itemPedido.Pedido.Numero, itemPedido.Codigo);
                        if (loteConferencia != null) qtdConferida = loteConferencia.QtdConferido;
                    }
                    var itemComSaldo = new ControleParaConferenciaDeProdutosContract<ItemPedido>
                    {
                        IdentificadorItem = itemPedido.Codigo.ToString(),
                        Item = itemPedido,
                        Quantidade = Convert.ToDecimal(itemPedido.Quantidade - qtdConferida)
                    };
                    // Only items with a positive remaining balance qualify. For example, 10
                    // ordered and 10 checked gives 0 and the item is left out.
                    if (itemComSaldo.Quantidade > decimal.Zero)
                        itensComSaldo.Add(itemComSaldo);
                }
            }
            // Items were found but none has a balance left, so the whole quantity was already
            // checked.
            if (itensComSaldo.Count() == 0) throw new NullReferenceException(
                $"Já foi feita conferência total da Carga [{conferirItem.NumeroCarga}] para o Pedido [{conferirItem.NumeroPedido}] e Produto [{produtoAConferir.Codigo}].");

            // Sorting by balance ascending makes the fallback choice below always the smallest
            // unused balance.
            itensComSaldo = itensComSaldo.OrderBy(x => x.Quantidade).ToList();
            var itensParaConferir = new List<ControleParaConferenciaDeProdutosContract<ItemPedido>>();
            // saldoDistribuir is the picked quantity still to be assigned to items.
            decimal saldoDistribuir = (decimal)conferirItem.QuantidadeSeparadaProduto;
            do
            {
                string[] jaIncluido = itensParaConferir.Select(x => x.IdentificadorItem).ToArray();
                // An unused item whose balance equals exactly what remains is preferred, so a
                // single item can absorb it.
                ControleParaConferenciaDeProdutosContract<ItemPedido> itemParaConferir =
                    itensComSaldo.Where(x => x.Quantidade == saldoDistribuir && !jaIncluido.Contains(x.IdentificadorItem)).FirstOrDefault();
                if (itemParaConferir == null)
                {
                    // Otherwise the smallest unused balance is taken; when every item has been
                    // used, the loop stops with a balance possibly left over.
                    itemParaConferir = itensComSaldo.Where(x => !jaIncluido.Contains(x.IdentificadorItem)).FirstOrDefault();
                    if (itemParaConferir == null) break;
                }
                // Each item receives the smaller of its balance and what remains. With balances 2,
                // 5, 8 and 9 picked: no item has 9, so 2 is taken and 7 remains; no item has 7, so
                // 5 is taken and 2 remains; the only unused item has 8, so 2 is taken. The shares
                // are 2, 5, 2.
                decimal quantidadeConferir = itemParaConferir.Quantidade < saldoDistribuir ? itemParaConferir.Quantidade : saldoDistribuir;
                itensParaConferir.Add(new ControleParaConferenciaDeProdutosContract<ItemPedido>
                {
                    IdentificadorItem = itemParaConferir.Item.Codigo.ToString(),
                    Item = itemParaConferir.Item,
                    Quantidade = quantidadeConferir
                });
                saldoDistribuir -= quantidadeConferir;
            } while (saldoDistribuir > decimal.Zero);
            // Anything left after all items are used means more was picked than the balances
            // allow. With balances 2, 5, 8 and 20 picked, 5 is left over and this throws.
            if (saldoDistribuir > decimal.Zero) throw new NullReferenceException($"Quantidade a ser separada é maior que a quantidade disponível para o produto [{produtoAConferir.Codigo}]. (Carga [{conferirItem.NumeroCarga}], Pedido [{conferirItem.NumeroPedido}])");

            var qtdConferidaComSucesso = new List<int>();
            foreach (ControleParaConferenciaDeProdutosContract<ItemPedido> conferirItemFaturado in itensParaConferir)
            {
                // Every share is checked as PendenteComConferenciaMaisUmaVez with the caller's lot
                // and split flag.
                if (ConferirItemCargaPedido(
                        conferirItemFaturado.Item,
                        (double)conferirItemFaturado.Quantidade,
                        conferirItem.LoteProduto,
                        conferirItem.DesdobrarQuantidadeRestante.Value,
                        SituacaoConferencia.PendenteComConferenciaMaisUmaVez))
                {
                    qtdConferidaComSucesso.Add(conferirItemFaturado.IdentificadorItem.ToInt32());
                }
                else
                {
                    // Processing stops at the first share that fails, so later shares are never
                    // attempted. Shares checked before the failure are not undone here.
                    break;
                }
            }
            // Returns the codes of the order items checked successfully, in the order they were
            // processed.
            return qtdConferidaComSucesso;
        }

        #endregion

    }
}
