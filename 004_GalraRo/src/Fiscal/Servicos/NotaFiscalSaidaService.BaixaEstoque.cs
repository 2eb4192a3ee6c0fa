/*
 * Posts the stock exit for a confirmed outgoing invoice inside one Spring-managed transaction. It
 * validates the contract, loads the invoice, refuses it if any item already has AtualizaEstoque
 * set, calls AtualizarEstoque on every item and saves the invoice. Only when the operation type
 * passes both TestarIntegracao checks does it go on to per-item work. That work reduces branch
 * stock, adds to delivered and offer quantities, releases reservations, applies transfer updates,
 * and turns lot reservations into lot exit records. Every failure is raised as an exception, and
 * every completed path returns true.
 */
using System;
using System.Linq;
using System.Data;
using Spring.Transaction.Interceptor;
using System.ServiceModel;

using GalraRo.Spring.Data;
using GalraRo.Integracao.Contratos;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Entidades.Fiscal.NotaFiscal.Saida;
using GalraRo.Repositorios.Fiscal.NotaFiscal.Saida;
using GalraRo.Entidades.Produto.Estoque;
using GalraRo.Repositorios.Produto.Estoque;
using GalraRo.Entidades.Produto.Lote;
using GalraRo.Repositorios.Produto.Lote;
using GalraRo.Entidades.Produto.Preco;
using GalraRo.Repositorios.Produto.Preco;
using GalraRo.Entidades.Venda;
using GalraRo.Repositorios.Venda.Orcamento;


namespace GalraRo.Fiscal.Servicos
{
    public partial class NotaFiscalSaidaService : INotaFiscalSaidaService
    {
        /// <summary>
        /// ReadUncommitted lets the reads below see rows that other transactions have not yet
        /// committed.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted)]
        public bool AtualizarEstoque(BaixaSaldoContract baixaSaldo)
        {
            if (baixaSaldo == null)
                throw new ArgumentNullException("Parâmetro (" + typeof(BaixaSaldoContract).Name + ") não informado.");

            // Order numbers of 7 or less are rejected with the same "not informed" wording as a
            // missing parameter.
            if (baixaSaldo.NumeroOrdem <= 7)
                throw new ArgumentNullException("Parâmetro (NumeroOrdem) não informado.");

            var nota = DomainBaseRepository<NotaFiscalSaida, INotaFiscalSaidaRepository>.Repository.Get(baixaSaldo.NumeroOrdem);
            if (nota == null)
                throw new NullReferenceException(string.Format("Número de ordem [{0}] da nota fiscal saída não encontrado.", baixaSaldo.NumeroOrdem));

            if (!nota.Confirmada)
                throw new NullReferenceException("Nota fiscal saída [" + nota.Numero.Trim() + "-" + nota.Serie.Trim() + "] não está confirmada ou cancelada.");

            // If any item already has AtualizaEstoque set, the whole invoice counts as already
            // posted, so a second call throws here instead of reducing stock twice.
            if (nota.Itens.Any(n => n.AtualizaEstoque))
                throw new NullReferenceException("Nota fiscal saída [" + nota.Numero.Trim() + "-" + nota.Serie.Trim() + "] não está pendente de baixa de estoque.");

            foreach (ItemNotaFiscalSaida item in nota.Itens)
                item.AtualizarEstoque();

            nota.SaveOrUpdate();
            
            // The snapshot is taken after saving, so the Quantidade overwrite below only affects
            // the in-memory items used for the remaining stock math.
            var itens = nota.Itens.ToList();

            foreach (var i in itens)
                i.Quantidade = i.QuantidadeNaPrimeiraUnidade;
            // foram compradas 20 caixas de 10 p.c sendo Quantidade = 20 e QuantidadeNaPrimeiraUnidade = 200
            // no estoque atualiza 200 para diminuir mais ou menos
            // corrigindo aqui para gerar certo no app de pedidos
            bool IsNfsaEmpenho = DomainBaseRepository<TipoOperacao, ITipoOperacaoRepository>.Repository.TestarIntegracao(nota.TipoOperacao.Oid, 16099);
            // The method goes past this point only if both checks return true. If either returns
            // false, it ends successfully with only the item updates above saved.
            bool IsNfsaRemessa = DomainBaseRepository<TipoOperacao, ITipoOperacaoRepository>.Repository.TestarIntegracao(nota.TipoOperacao.Oid, 15884);
            if (!IsNfsaEmpenho || !IsNfsaRemessa)
                return true;
           
            // This loop reduces branch stock for every item before the second loop touches orders,
            // reservations or lots.
            foreach (ItemNotaFiscalSaida item in itens)
            {
                if (item.Filial == null)
                    throw new NullReferenceException("Filial [" + item.Filial.Codigo + "] não encontrado.");

                // The quantity is passed negated and already in base units, so 20 boxes of 10
                // arrive here as -200.
                DomainBaseRepository<EstoqueProdutoFilial, IEstoqueProdutoFilialRepository>.Repository.AtualizarEstoque(item.Filial.Codigo, item.Produto.Codigo, false, (double)item.Quantidade * -1, 0);
            }

            foreach (ItemNotaFiscalSaida item in itens)
            {
                // The order item may be missing. In that case the delivered, reservation and offer
                // steps are skipped, and so is lot processing further down.
                var itemPedido = DomainBaseRepository<ItemPedido, IItemPedidoRepository>.Repository.Get(item.ItemPedido.Codigo);
                if (itemPedido != null)
                {
                    // Delivered quantity grows by base units, for example 200 for 20 boxes of 10.
                    itemPedido.QuantidadeEntregue += (double)item.Quantidade;
                    DomainBaseRepository<ItemPedido, IItemPedidoRepository>.Repository.SaveOrUpdate(itemPedido);
                }

                if (item.Filial == null)
                    throw new NullReferenceException("Filial [" + item.Filial.Codigo + "] não encontrado.");

                var estoqueProdutoFilial = item.Produto.ObterEstoqueFilial(item.Filial.Codigo);
                if (itemPedido != null && itemPedido.Reserva == "S")
                {
                    // Reserved stock is clamped at zero. With 150 reserved and 200 shipped the
                    // result is 0, and with 300 reserved it is 100.
                    estoqueProdutoFilial.QuantidadeReservada = estoqueProdutoFilial.QuantidadeReservada - (double)item.Quantidade < 0 ? 0 : estoqueProdutoFilial.QuantidadeReservada - (double)item.Quantidade;
                    DomainBaseRepository<EstoqueProdutoFilial, IEstoqueProdutoFilialRepository>.Repository.SaveOrUpdate(estoqueProdutoFilial);
                }

                // caso a venda seja de uma oferta
                // recuperar o lote promocao referente ao produto e retirar a 
                // reserva que foi colocada na venda e incrementar no mesmo lote a quantidade vendida
                // reservalote.quantidade
                if (itemPedido?.ItemOferta != null && itemPedido.ItemOferta.Value > 0)
                {
                    // Offer counters change only for order items with a positive ItemOferta.
                    // GRUPO_OFERTAS takes precedence over PRECO_LISTA_OFERTA, and when neither is
                    // "S" no offer data is touched.
                    if (Parametro.Igual("GRUPO_OFERTAS", "S"))
                    {
                        // Each lot reservation of the order item moves its own quantity, not the
                        // item quantity, from reserved to sold on the matching promotion lot.
                        var reservaLoteProduto = DomainBaseRepository<ReservaLoteProduto, IReservaLoteProdutoRepository>.Repository.ObterReservaLotePorItemPedido(itemPedido.Codigo);
                        foreach (var reservaLote in reservaLoteProduto)
                        {
                            var lotePromocao = DomainBaseRepository<LotePromocao, ILotePromocaoRepository>.Repository.Obter(
                                itemPedido.ItemOferta.Value, item.Produto.Codigo, reservaLote.LoteProduto.LoteInterno);
                            if (lotePromocao == null)
                                throw new NullReferenceException("Lote promoção [" + itemPedido.ItemOferta.Value.ToString() + "] do produto [" + item.Produto.Codigo + "] por lote interno [" + reservaLote.LoteProduto.LoteInterno + "] não encontrado.");
                            lotePromocao.QuantidadeReservada = lotePromocao.QuantidadeReservada - reservaLote.Quantidade;
                            lotePromocao.QuantidadeVendida = lotePromocao.QuantidadeVendida + reservaLote.Quantidade;
                            DomainBaseRepository<LotePromocao, ILotePromocaoRepository>.Repository.SaveOrUpdate(lotePromocao);

                        }

                        // The product-level promotion totals move by the whole item quantity.
                        // Unlike the branch reservation above, these subtractions are not clamped
                        // at zero.
                        var produtoPromocao = DomainBaseRepository<ProdutoPromocao, IProdutoPromocaoRepository>.Repository.Get(itemPedido.ItemOferta.Value, item.Produto.Codigo);
                        if (produtoPromocao == null)
                            throw new NullReferenceException("Produto [" + item.Produto.Codigo + "] da promoção [" + itemPedido.ItemOferta.Value.ToString() + "] não encontrado.");
                        produtoPromocao.QuantidadeReserva = produtoPromocao.QuantidadeReserva - (double)item.Quantidade;
                        produtoPromocao.QuantidadeVendida = produtoPromocao.QuantidadeVendida + (double)item.Quantidade;
                        DomainBaseRepository<ProdutoPromocao, IProdutoPromocaoRepository>.Repository.SaveOrUpdate(produtoPromocao);
                    }
                    else
                    {
                        if (Parametro.Igual("PRECO_LISTA_OFERTA", "S"))
                        {
                            // int.Parse throws FormatException when the product code is not
                            // numeric.
                            var lotePromocao = DomainBaseRepository<Oferta, IOfertaRepository>.Repository.ObterOfertaPorProdutoEItemOferta(int.Parse(item.Produto.Codigo), itemPedido.ItemOferta.Value);
                            if (lotePromocao == null)
                                throw new NullReferenceException("Oferta do produto [" + item.Produto.Codigo + "] por item da oferta [" + itemPedido.ItemOferta.Value.ToString() + "] não encontrado.");
                            lotePromocao.QuantidadeVendida = lotePromocao.QuantidadeVendida + (double)item.Quantidade;
                            lotePromocao.QuantidadeReserva = lotePromocao.QuantidadeReserva - (double)item.Quantidade;
                            DomainBaseRepository<Oferta, IOfertaRepository>.Repository.SaveOrUpdate(lotePromocao);
                        }

                    }
                }


                // Transfer stock and transfer lot updates run for every item, whether or not it
                // has an order item or an offer.
                item.AtualizarEstoqueTransferencia();
                item.AtualizarEstoqueLoteTransferencia();

            // Lot exit records are written only when the order item exists and its branch stock
            // has lot control enabled.
            if (itemPedido == null)
                continue;
            if (estoqueProdutoFilial.Controlelote == false)
                continue;
             
            // FirstOrDefault takes the first invoice item linked to this order item, and its
            // Codigo goes into each lot exit record.
            var nfsaida = nota.Itens.FirstOrDefault(x => x.ItemPedido.Codigo == itemPedido.Codigo);
            if (nfsaida == null)
                throw new NullReferenceException($"Não foi possível localizar o produto [{itemPedido.Codigo}] da nota fiscal saída [{nota.Numero.Trim()}-{nota.Serie.Trim()}]");

            // The reservations are read again here, so the same rows used for the promotion lots
            // above become exit records.
            var reservalotes = DomainBaseRepository<ReservaLoteProduto, IReservaLoteProdutoRepository>.Repository.ObterReservaLotePorItemPedido(itemPedido.Codigo);
            foreach (var reservalote in reservalotes)
            {
                // Each reservation becomes a lot exit with a negated quantity, for example a
                // reservation of 12 becomes -12, tied to this invoice, invoice item and order
                // item.
                var loteSaida = new SaidaLoteProduto
                {
                    CodigoFilial = reservalote.Filial.Codigo,
                    NumeroOrdem = nota.Codigo,
                    CodigoProduto = reservalote.ItemPedido.Produto.Codigo,
                    LoteInterno = reservalote.LoteProduto.LoteInterno,
                    Quantidade = (decimal)reservalote.Quantidade * -1,
                    CodigoItem = nfsaida.Codigo,
                    CodigoItemPedido = itemPedido.Codigo,
                    Atualizado = 1
                };
                // The exit record is saved before its reservation is deleted, so a failure on save
                // leaves the reservation in place.
                DomainBaseRepository<SaidaLoteProduto, ISaidaLoteProdutoRepository>.Repository.SaveOrUpdate(loteSaida);
                DomainBaseRepository<ReservaLoteProduto, IReservaLoteProdutoRepository>.Repository.Delete(reservalote);
            }

          }

            // No path in this method returns false, so callers learn of failures only through the
            // exceptions thrown above.
            return true;

        }
    }
}
