/*
 * Records a quantity conferred during separation for one order item. It keeps running totals per
 * item in a ConfereSemLote record and per lot in a ConfereSaidaComLote record, and can split the
 * unconferred remainder off into a new cloned order item. ConferirItemCargaPedido first validates
 * the request against the invoiced item and the lot reservations. It then updates the order item,
 * its invoiced item, any commitment record and, for paint items of component type "B", the sibling
 * items of the same order, flushing after most writes. When every invoiced item of the load counts
 * as conferred, it records a history entry and passes the load's items to
 * _EnviarPedidosCargaFilaNfAtacadoVarejo. When the whole order is conferred, it deletes the
 * auxiliary conference records.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Principal;
using System.Transactions;
using System.ServiceModel;
using GalraRo.Comum;
using GalraRo.Entidades.Financeiro;
using GalraRo.Entidades.Produto;
using GalraRo.Entidades.Produto.Lote;
using GalraRo.Entidades.Seguranca;
using GalraRo.Entidades.Venda;
using GalraRo.Entidades.Venda.Faturamento;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Financeiro;
using GalraRo.Repositorios.Produto;
using GalraRo.Repositorios.Produto.Lote;
using GalraRo.Repositorios.Seguranca;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;
using GalraRo.Venda.Contratos;
using Newtonsoft.Json;
using Spring.Context.Support;
using Spring.Transaction.Interceptor;
using System.Runtime.Remoting.Messaging;
using Spring.Expressions;
using GalraRo.Entidades;
using ConfereSaidaComLoteRepository = GalraRo.Spring.Data.DomainBaseRepository<GalraRo.Entidades.Produto.Lote.ConfereSaidaComLote, GalraRo.Repositorios.Produto.Lote.IConfereSaidaComLoteRepository>;
using ConfereSemLoteRepository = GalraRo.Spring.Data.DomainBaseRepository<GalraRo.Entidades.Produto.Lote.ConfereSemLote, GalraRo.Repositorios.Produto.Lote.IConfereSemLoteRepository>;
using ItemFaturadoRepository = GalraRo.Spring.Data.DomainBaseRepository<GalraRo.Entidades.Venda.Faturamento.ItemFaturado, GalraRo.Repositorios.Venda.Orcamento.IItemFaturadoRepository>;
using ItemPedidoEmpenhoRepository = GalraRo.Spring.Data.DomainBaseRepository<GalraRo.Entidades.Venda.ItemPedidoEmpenho, GalraRo.Repositorios.Venda.Orcamento.IItemPedidoEmpenhoRepository>;
using ItemPedidoRepository = GalraRo.Spring.Data.DomainBaseRepository<GalraRo.Entidades.Venda.ItemPedido, GalraRo.Repositorios.Venda.Orcamento.IItemPedidoRepository>;
using ReservaLoteProdutoRepository = GalraRo.Spring.Data.DomainBaseRepository<GalraRo.Entidades.Produto.Lote.ReservaLoteProduto, GalraRo.Repositorios.Produto.Lote.IReservaLoteProdutoRepository>;

namespace GalraRo.Venda.Servicos
{
    public partial class OrcamentoService
    {



        /// <summary>
        /// Declared with Spring's Transaction attribute at ReadUncommitted isolation. It returns
        /// false only when the item fails ValidoParaConferencia against its invoiced item. Every
        /// other rejection throws, and a finished conference returns true.
        /// </summary>
        [Transaction(System.Data.IsolationLevel.ReadUncommitted)]
        private bool ConferirItemCargaPedido(ItemPedido itemPedido, double quantidadeSeparadaProduto, string loteProduto, bool desdobrarQuantidadeRestante, SituacaoConferencia situacaoConferenciaItem, int? numeroCargaCorante = null)
        {
            // The invoiced item supplies the default load number, and later steps set its markers
            // and quantity, so the flow past validation expects it to be present.
            var itemFaturado = ItemFaturadoRepository.Repository.ObterPorItemPedido(itemPedido.Codigo, false);
            // An explicit paint load number wins. Otherwise the invoiced item's list number is
            // used, or 0 when there is no invoiced item. Example: numeroCargaCorante null and
            // NumeroLista 57 gives load 57.
            var numeroCarga = numeroCargaCorante ?? (itemFaturado != null ? itemFaturado.NumeroLista : 0);
            // A null or empty lot becomes "" and anything else is upper-cased. The checks below
            // treat "" as "no lot given".
            var conferirItemLote = String.IsNullOrEmpty(loteProduto) ? "" : loteProduto.ToUpper();




            // Validity is checked before any record is created, so a rejected item leaves no
            // auxiliary record behind. The minimum-sale check uses the pickup branch when one is
            // set, otherwise the order item's branch.
            if (!itemPedido.ValidoParaConferencia(itemFaturado)) return false;
            itemPedido.Produto.ValidarQuantidadeMinimaVenda(quantidadeSeparadaProduto,
                itemPedido.FilialRetirada != null ? itemPedido.FilialRetirada.Codigo : itemPedido.Filial.Codigo);

            // This per-item record carries the total conferred for this order item across calls,
            // whatever the lot.
            var confirmarSemLoteAuxiliar = ConfereSemLoteRepository.Repository.ObterLotePorPedidoEItemPedido(itemPedido.Pedido.Numero, itemPedido.Codigo);

            if (confirmarSemLoteAuxiliar == null)
            {
                // On the first conference of this item, the record starts at zero conferred with
                // an empty situation and is bound to the current load number.
                confirmarSemLoteAuxiliar = new ConfereSemLote
                {
                    Filial = itemPedido.Filial,
                    FilialCodigo = itemPedido.Filial.Codigo,
                    Pedido = itemPedido.Pedido,
                    Produto = itemPedido.Produto,
                    ItemPedido = itemPedido,
                    Carga = numeroCarga,
                    QtdConferido = 0,
                    Situacao = ""
                };

                // Flushed at once so the record is already in the database before the later writes
                // of this call.
                ConfereSemLoteRepository.Repository.SaveOrUpdate(confirmarSemLoteAuxiliar);
                ConfereSemLoteRepository.Repository.Flush();
            }

            // A record in situation "C" blocks any further conference of this item. A freshly
            // created record has "", so Situacao is not null here.
            if (confirmarSemLoteAuxiliar.Situacao.ToUpper().Equals("C"))
                throw new ApplicationException($"Item pedido [{itemPedido.Codigo}] do produto [{itemPedido.Produto.Codigo}] com a situação aguardando retorno do coletor de dados.");

            // The request may not exceed the ordered quantity minus what is already conferred.
            // Example: ordered 10, conferred 7, request 4 gives -1 and throws; request 3 gives 0
            // and passes.
            if ((itemPedido.Quantidade - confirmarSemLoteAuxiliar.QtdConferido) - quantidadeSeparadaProduto < 0)
                throw new NullReferenceException("Quantidade a ser separada é superior a quantidade disponível do item.");

            // With "" as the lot, this matches only a reservation whose internal code is itself
            // empty.
            var lote = itemPedido.ReservaLote.SingleOrDefault(x => x.LoteProduto.LoteInterno == conferirItemLote);

            // A lot that was given must match a reservation by its internal lot code,
            // compared as given. SingleOrDefault throws if two reservations share it.
            if (lote == null && !string.IsNullOrEmpty(conferirItemLote))
                throw new NullReferenceException("Lote interno [" + conferirItemLote + "] do produto [" + itemPedido.Produto.Codigo + "] não encontrado.");

            // An item that has any lot reservation cannot be conferred without a lot code.
            if ((lote != null || itemPedido.ReservaLote.Any()) && string.IsNullOrEmpty(conferirItemLote))
                throw new NullReferenceException("Lote interno encontrado mas lote não informado.");

            // The per-lot limit is the reserved lot quantity minus what this item already
            // conferred from that lot.
            if (lote != null)
            {
                var confirmarSaidaLoteAuxiliar = ConfereSaidaComLoteRepository.Repository.ObterLotePorItemPedidoELote(itemPedido.Codigo, lote.LoteProduto.LoteInterno);

                if (confirmarSaidaLoteAuxiliar == null)
                {
                    // With no lot record yet, nothing of this lot has been conferred. Example: lot
                    // 5 and request 6 throws.
                    if ((lote.Quantidade - 0D) - quantidadeSeparadaProduto < 0)
                        throw new NullReferenceException("Quantidade a ser separada é superior a quantidade disponível do lote.");
                }
                else
                {
                    // Example: lot 5, already conferred 3, request 2 gives 0 and passes.
                    if ((lote.Quantidade - confirmarSaidaLoteAuxiliar.QtdConferido) - quantidadeSeparadaProduto < 0)
                        throw new NullReferenceException("Quantidade a ser separada é superior a quantidade disponível do lote.");
                }
            }

            // These markers stay set while the conference runs and are cleared at the end. The
            // load check below counts the invoiced item flagged "1", and every invoiced item whose
            // order item is fully conferred, as conferred.
            itemPedido.Pedido.SituacaoManutencao = "C";
            itemFaturado.SituacaoManutencao = "1";

            ItemPedidoRepository.Repository.SaveOrUpdate(itemPedido);
            ItemPedidoRepository.Repository.Flush();

            // The new running total feeds the remaining-quantity check on the next call and the
            // QtdConferido > 0 test below.
            confirmarSemLoteAuxiliar.QtdConferido = confirmarSemLoteAuxiliar.QtdConferido + quantidadeSeparadaProduto;
            ConfereSemLoteRepository.Repository.SaveOrUpdate(confirmarSemLoteAuxiliar);
            ConfereSemLoteRepository.Repository.Flush();

            if (lote != null)
            {
                // The lot record is fetched again here. The first conference of the lot creates it
                // holding the request; later ones add the request to its total.
                var confirmarSaidaLoteAuxiliar = ConfereSaidaComLoteRepository.Repository.ObterLotePorItemPedidoELote(itemPedido.Codigo, lote.LoteProduto.LoteInterno);

                if (confirmarSaidaLoteAuxiliar == null)
                {
                    confirmarSaidaLoteAuxiliar = new ConfereSaidaComLote
                    {
                        ItemPedido = itemPedido,
                        LoteProdutoCodigo = lote.LoteProduto.LoteInterno,
                        Carga = numeroCarga,
                        QtdConferido = quantidadeSeparadaProduto,
                        Situacao = ""
                    };

                    ConfereSaidaComLoteRepository.Repository.SaveOrUpdate(confirmarSaidaLoteAuxiliar);
                    ConfereSaidaComLoteRepository.Repository.Flush();
                }
                else
                {
                    confirmarSaidaLoteAuxiliar.QtdConferido = confirmarSaidaLoteAuxiliar.QtdConferido +
                                                              quantidadeSeparadaProduto;
                    ConfereSaidaComLoteRepository.Repository.SaveOrUpdate(confirmarSaidaLoteAuxiliar);
                    ConfereSaidaComLoteRepository.Repository.Flush();
                }
            }



            // Set only when the item is split. It keeps the final paint-sibling status copy from
            // overwriting statuses set during the split.
            var desdobrado = false;

            // A split happens only when the caller asks for one and something has been conferred.
            // Otherwise the else branch only recomputes the item status.
            if (desdobrarQuantidadeRestante && confirmarSemLoteAuxiliar.QtdConferido > 0)
            {
                // A fully conferred item becomes Conferido. One complete for the given lot becomes
                // ParcialmenteConferido. Only in any other case is the remainder split off into a
                // new item.
                if (itemPedido.ItemCompletamenteConferido())
                {
                    itemPedido.SituacaoConferencia = SituacaoConferencia.Conferido;
                    ItemPedidoRepository.Repository.SaveOrUpdate(itemPedido);
                    ItemPedidoRepository.Repository.Flush();
                }
                else if (itemPedido.ItemCompletamenteConferido(conferirItemLote))
                {
                    itemPedido.SituacaoConferencia = SituacaoConferencia.ParcialmenteConferido;
                    ItemPedidoRepository.Repository.SaveOrUpdate(itemPedido);
                    ItemPedidoRepository.Repository.Flush();
                }
                else
                {
                    //Dispara flag para ser utilizada caso o item tenha fatia de tinta
                    desdobrado = true;

                    // The ordered quantity before any change is kept as the denominator for
                    // scaling paint slices. Example: ordered 10 and separated 4 leaves 6.
                    var quantidadeAntesDesdobramentoReservaLote = itemPedido.Quantidade;
                    var quantidadeRestanteDesdobramentoReservaLote = quantidadeAntesDesdobramentoReservaLote - quantidadeSeparadaProduto;
                    var quantidadeRestanteDesdobramentoRestanteLote = 0D;
                    ItemPedidoEmpenho itemPedidoEmpenhOriginal;

                    // With a lot, the split comes out of that lot. Example: lot 8, separated 3
                    // leaves 5 for the new item, while this lot shrinks to 3 and counts as fully
                    // conferred.
                    if (lote != null)
                    {
                        //criar apenas se existir lote SAIDA
                        quantidadeRestanteDesdobramentoRestanteLote = lote.Quantidade - quantidadeSeparadaProduto;

                        //setar quantidade do item pedido original com qtd conferido
                        lote.Quantidade = quantidadeSeparadaProduto;
                        lote.QuantidadeConferido = quantidadeSeparadaProduto;

                        // The Where is evaluated lazily at the status test, after the lot was
                        // changed, so the just-conferred lot is excluded. Status is partial if any
                        // other reservation has nothing conferred yet.
                        var lotesOriginalConferido = itemPedido.ReservaLote.Where(l => l.QuantidadeConferido != l.Quantidade);
                        // The item keeps the sum of its reservations, so its other lots stay on
                        // it. Example: shrunk lot 3 plus another lot 4 gives 7.
                        itemPedido.Quantidade = itemPedido.ReservaLote.Sum(l => l.Quantidade);
                        itemFaturado.Quantidade = itemPedido.ReservaLote.Sum(l => l.Quantidade);
                        itemPedido.SituacaoConferencia = lotesOriginalConferido.Any(l => l.QuantidadeConferido == 0)
                            ? SituacaoConferencia.ParcialmenteConferido
                            : SituacaoConferencia.Conferido;

                        //atualizar item pedido qtd nota fiscal atributo 1350
                        itemPedidoEmpenhOriginal = ItemPedidoEmpenhoRepository.Repository.ObterPorItemPedido(itemPedido.Codigo);

                        // When a commitment record exists, its invoice quantity follows the item's
                        // new quantity.
                        if (itemPedidoEmpenhOriginal != null)
                        {
                            itemPedidoEmpenhOriginal.QuantidadeNotaFiscal =
                                itemPedido.ReservaLote.Sum(l => l.Quantidade);
                            ItemPedidoEmpenhoRepository.Repository.SaveOrUpdate(itemPedidoEmpenhOriginal);
                            ItemPedidoEmpenhoRepository.Repository.Flush();
                        }
                    }
                    else
                    {
                        // Without a lot, the original item keeps exactly the separated quantity
                        // and counts as fully conferred.
                        itemPedido.Quantidade = quantidadeSeparadaProduto;
                        itemFaturado.Quantidade = quantidadeSeparadaProduto;
                        itemPedido.SituacaoConferencia = SituacaoConferencia.Conferido;

                        //atualizar item pedido qtd nota fiscal atributo 1350
                        itemPedidoEmpenhOriginal = ItemPedidoEmpenhoRepository.Repository.ObterPorItemPedido(itemPedido.Codigo);

                        if (itemPedidoEmpenhOriginal != null)
                        {
                            itemPedidoEmpenhOriginal.QuantidadeNotaFiscal = quantidadeSeparadaProduto;
                            ItemPedidoEmpenhoRepository.Repository.SaveOrUpdate(itemPedidoEmpenhOriginal);
                            ItemPedidoEmpenhoRepository.Repository.Flush();
                        }
                    }

                    ItemPedidoRepository.Repository.SaveOrUpdate(itemPedido);
                    ItemPedidoRepository.Repository.Flush();

                    // Holds each paint-slice item's quantity from before scaling, keyed by item
                    // code. The remaining slices are computed from these values later.
                    var valoresOriginaisFatiasTinta = new Dictionary<int, Double>();

                    //Verificar se item é bandeira, atualizar fatias de tinta e herdar código da tinta
                    if (itemPedido.CodigoTinta > 0 && itemPedido.Produto.TipoComponente.ToUpper().Equals("B"))
                    {
                        // Selects every item of the order whose component type is "B", whatever
                        // its paint code. Dictionary.Add would throw if an item code appeared
                        // twice.
                        foreach (var itemTinta in itemPedido.Pedido.Itens.Where(it => it.Produto.TipoComponente.ToUpper().Equals("B")))
                        {
                            valoresOriginaisFatiasTinta.Add(itemTinta.Codigo, itemTinta.Quantidade);
                            // Each slice is scaled to the separated share. Example: slice 2.5,
                            // separated 4 of 10 gives 1.0.
                            itemTinta.Quantidade =
                                (quantidadeSeparadaProduto * itemTinta.Quantidade) / quantidadeAntesDesdobramentoReservaLote;
                            itemTinta.SituacaoConferencia = itemPedido.SituacaoConferencia;
                            itemTinta.SaveOrUpdate();
                            itemTinta.Flush();
                        }

                        ItemPedidoRepository.Repository.SaveOrUpdate(itemPedido);
                        ItemPedidoRepository.Repository.Flush();
                    }

                    //Criar novo item pedido com o restante da quantidade e codigo tinta igual ao pai
                    var itemPedidoNovo = ItemPedidoRepository.Repository.ClonarEGravar(itemPedido.Codigo);

                    //se houver lote de saída causado pela conferência entre lote e item
                    if (lote != null)
                    {
                        // With a lot, the new item gets the lot's leftover rather than ordered
                        // minus separated. Example: ordered 10, lot 8, separated 3 gives 5.
                        itemPedidoNovo.Quantidade = quantidadeRestanteDesdobramentoRestanteLote;

                        // A new reservation for the leftover of the same lot is bound to the new
                        // item, with nothing conferred yet.
                        var loteReserva = new ReservaLoteProduto
                        {
                            FilialCodigo = lote.FilialCodigo,
                            PedidoNumero = lote.PedidoNumero,
                            ProdutoCodigo = lote.ProdutoCodigo,
                            LoteInterno = lote.LoteInterno,
                            ReservadoPor = "1",
                            ItemPedidoCodigo = itemPedidoNovo.Codigo,
                            NumeroOrdem = lote.NumeroOrdem,
                            Quantidade = quantidadeRestanteDesdobramentoRestanteLote,
                            QuantidadeConferido = 0
                        };

                        ReservaLoteProdutoRepository.Repository.SaveOrUpdate(loteReserva);
                    }
                    else
                    {
                        //sem lote de saída causado pela conferência entre lote e item
                        itemPedidoNovo.Quantidade = quantidadeRestanteDesdobramentoReservaLote;
                    }

                    // The remainder defaults to SeparacaoAntecipada. Only ConferidaSemLote,
                    // AguardandoConferencia or SeparacaoAntecipada passed in by the caller carry
                    // over; any other status falls back to the default.
                    var situacaoConferenciaParaRestanteDoDesdobramento = SituacaoConferencia.SeparacaoAntecipada;

                    switch (situacaoConferenciaItem)
                    {
                        case SituacaoConferencia.ConferidaSemLote:
                        case SituacaoConferencia.AguardandoConferencia:
                        case SituacaoConferencia.SeparacaoAntecipada:
                            situacaoConferenciaParaRestanteDoDesdobramento = situacaoConferenciaItem;
                            break;
                    }

                    // The remainder leaves with no load number.
                    itemPedidoNovo.NumeroCarga = String.Empty;
                    itemPedidoNovo.SituacaoConferencia = situacaoConferenciaParaRestanteDoDesdobramento;
                    ItemPedidoRepository.Repository.SaveOrUpdate(itemPedidoNovo);
                    ItemPedidoRepository.Repository.Flush();


                    //criar empenho novo
                    if (itemPedidoEmpenhOriginal != null && itemPedido.Pedido.Empenho)
                    {
                        var novaOrdemItensEmpenho = ItemPedidoEmpenhoRepository.Repository.ObterOrdemPorPedido(itemPedido.Pedido.Numero);
                        var quantidadeEmCasoDePoucoLoteComRestanteTransferidoParaItemNovo = lote != null
                            ? quantidadeRestanteDesdobramentoRestanteLote
                            : quantidadeRestanteDesdobramentoReservaLote;

                        var itemPedidoEmpenhoNovo = new ItemPedidoEmpenho()
                        {
                            Pedido = itemPedidoEmpenhOriginal.Pedido,
                            ItemPedido = itemPedidoNovo,
                            TextoTecnico = itemPedidoEmpenhOriginal.TextoTecnico,
                            Ordem = novaOrdemItensEmpenho,
                            UnidadeNotaFiscal = itemPedidoEmpenhOriginal.UnidadeNotaFiscal,
                            QuantidadeNotaFiscal = quantidadeEmCasoDePoucoLoteComRestanteTransferidoParaItemNovo,
                            PrecoUnidadeNotaFiscal = itemPedidoEmpenhOriginal.PrecoUnidadeNotaFiscal,
                            CotacaoPerdida = itemPedidoEmpenhOriginal.CotacaoPerdida
                        };

                        ItemPedidoEmpenhoRepository.Repository.SaveOrUpdate(itemPedidoEmpenhoNovo);
                    }


                    //desdobrar tintas restantes
                    if (itemPedido.CodigoTinta > 0 && itemPedido.Produto.TipoComponente.ToUpper().Equals("B"))
                    {
                        // The new paint code is the number of distinct paint codes among "B"
                        // items, plus one. Example: codes 1, 1 and 2 give 2 distinct values, so
                        // the new code is 3.
                        var novoCodigoTinta = itemPedido.Pedido.Itens.Where(itm => itm.Produto.TipoComponente.ToUpper().Equals("B")).Select(itm => itm.CodigoTinta).Distinct().Count() + 1;

                        foreach (var item in itemPedido.Pedido.Itens.Where(it => it.Produto.TipoComponente.ToUpper().Equals("B")))
                        {
                            // Reads the pre-scaling quantity saved above; a code that is absent
                            // yields 0. Example: original slice 2.5, remainder 6 of 10 gives 1.5.
                            var valorOriginalFatiaTinta = valoresOriginaisFatiasTinta.SingleOrDefault(valorOriginal => valorOriginal.Key == item.Codigo).Value;

                            // Each cloned slice joins the new paint group with no load number and
                            // the remainder's status.
                            var itemTintaNovo = ItemPedidoRepository.Repository.ClonarEGravar(item.Codigo);
                            itemTintaNovo.CodigoTinta = novoCodigoTinta;
                            itemTintaNovo.NumeroCarga = String.Empty;
                            itemTintaNovo.Quantidade = (quantidadeRestanteDesdobramentoReservaLote * valorOriginalFatiaTinta) / quantidadeAntesDesdobramentoReservaLote;
                            itemTintaNovo.SituacaoConferencia = situacaoConferenciaParaRestanteDoDesdobramento;

                            ItemPedidoRepository.Repository.SaveOrUpdate(itemTintaNovo);
                            ItemPedidoRepository.Repository.Flush();
                        }

                        //atualizar item original para herdar o novo codigo tinta
                        itemPedidoNovo.CodigoTinta = novoCodigoTinta;

                        ItemPedidoRepository.Repository.SaveOrUpdate(itemPedidoNovo);
                        ItemPedidoRepository.Repository.Flush();
                    }
                }
            }
            else
            {
                // Status without a split: nothing conferred gives AguardandoConferencia, a full
                // conference gives Conferido, anything else ParcialmenteConferido.
                itemPedido.SituacaoConferencia = confirmarSemLoteAuxiliar.QtdConferido == 0
                    ? SituacaoConferencia.AguardandoConferencia
                    : itemPedido.ItemCompletamenteConferido()
                        ? SituacaoConferencia.Conferido
                        : SituacaoConferencia.ParcialmenteConferido;

                ItemPedidoRepository.Repository.SaveOrUpdate(itemPedido);
                ItemPedidoRepository.Repository.Flush();
            }

            // When no split happened, every "B" item of the order copies this item's status. After
            // a split, statuses were already set inside the split.
            if (!desdobrado && itemPedido.CodigoTinta > 0 && itemPedido.Produto.TipoComponente.ToUpper().Equals("B"))
            {
                foreach (var itemTinta in itemPedido.Pedido.Itens.Where(it => it.Produto.TipoComponente.ToUpper().Equals("B")))
                {
                    itemTinta.SituacaoConferencia = itemPedido.SituacaoConferencia;
                    ItemPedidoRepository.Repository.SaveOrUpdate(itemTinta);
                    ItemPedidoRepository.Repository.Flush();
                }
            }

            //Atualizar quantidade conferida do item_pedido
            ItemPedidoRepository.Repository.SaveOrUpdate(itemPedido);
            ItemPedidoRepository.Repository.Flush();

            // All invoiced items that share this load number.
            var faturas = ItemFaturadoRepository.Repository.ObterPorNumeroLista(numeroCarga);

            //se todos os itens do pedido que compõe o carregamento (carga) foram conferidos, enviar pedido para fila de nota fiscal
            if (faturas.All(f => f.SituacaoManutencao == "1" || f.ItemPedido.ItemCompletamenteConferido()))
            {
                // The history entry records the load number before the load's invoiced items are
                // passed on.
                var historico = new HistoricoPedido { Historico = string.Format("Conferência de saídas. Carga: {0}", numeroCarga) };
                historico.AtribuirDadosPedido(itemPedido.Pedido);
                historico.SaveOrUpdate();

                _EnviarPedidosCargaFilaNfAtacadoVarejo(faturas);
            }

            //se todos os itens do pedido foram conferidos, atualiza a situação do pedido para conferido completo
            if (itemPedido.PedidoCompletamenteConferido())
            {
                // Deletar lotes de conferência e retirar resíduos
                foreach (var item in itemPedido.Pedido.Itens)
                {
                    var confirmarSemLoteAuxiliarDel = ConfereSemLoteRepository.Repository.ObterLotePorPedidoEItemPedido(item.Pedido.Numero, item.Codigo);
                    if (confirmarSemLoteAuxiliarDel != null)
                        ConfereSemLoteRepository.Repository.Delete(confirmarSemLoteAuxiliarDel);

                    // ToList materializes the lot records before any of them is deleted.
                    var listaConfirmarSaidaLoteAuxiliarDel = ConfereSaidaComLoteRepository.Repository.ObterLotePorItemPedido(item.Codigo).ToList();
                    foreach (var confirmarSaidaLoteAuxiliarDel in listaConfirmarSaidaLoteAuxiliarDel.Select(confereSaidaComLote => confereSaidaComLote))
                        ConfereSaidaComLoteRepository.Repository.Delete(confirmarSaidaLoteAuxiliarDel);
                }

                // The order status is stored as an int and saved through the order item.
                itemPedido.Pedido.SituacaoConferencia = (int)SituacaoConferencia.Conferido;
                ItemPedidoRepository.Repository.SaveOrUpdate(itemPedido);
                ItemPedidoRepository.Repository.Flush();
            }
            else
            {
                // The order waits for conference while every item has zero conferred, and is
                // partial otherwise.
                itemPedido.Pedido.SituacaoConferencia = itemPedido.PedidoPossuiTodosItensQuantidadeConferidoZerado() ? (int)SituacaoConferencia.AguardandoConferencia : (int)SituacaoConferencia.ParcialmenteConferido;
                ItemPedidoRepository.Repository.SaveOrUpdate(itemPedido);
                ItemPedidoRepository.Repository.Flush();
            }

            // The markers are cleared only on the success path, after the load and order checks
            // have read them.
            itemPedido.Pedido.SituacaoManutencao = "";
            itemFaturado.SituacaoManutencao = "";
            ItemPedidoRepository.Repository.SaveOrUpdate(itemPedido);
            ItemPedidoRepository.Repository.Flush();
            return true;
        }
    }
}
