/*
 * Part of the order service that takes a billed item back out of a delivery load and reopens its
 * conference status, plus two private helpers. RetirarItemCarga finds the ItemFaturado and
 * ItemPedido either by load number and product code or by the order-item code. It checks the
 * states of the order, the item and any lot reservation, then marks the records as in maintenance
 * and sets the conference status. It then either deletes the billed item or, when the item has
 * several lot reservations, splits the order item. The maintenance markers are cleared only at the
 * end, so every write happens while they are set. One helper queues wholesale/retail invoice
 * requests for billed items through the fiscal service, and the other finds a product for
 * conference by code or reference.
 */
using GalraRo.Comum;
using GalraRo.Core.Exceptions;
using GalraRo.Core.Logging;
using GalraRo.Core.Security.Credentials;
using GalraRo.Data;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Produto;
using GalraRo.Entidades.Produto.Lote;
using GalraRo.Entidades.Venda;
using GalraRo.Entidades.Venda.Faturamento;
using GalraRo.Integracao.Contratos;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Empresa;
using GalraRo.Repositorios.Produto;
using GalraRo.Repositorios.Produto.Lote;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;
using GalraRo.Spring.Services;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using GalraRo.Domain.Orcamento.Contracts.Fiscal;
using GalraRo.Fiscal.Servicos;
using Spring.Transaction.Interceptor;

namespace GalraRo.Venda.Servicos
{
    public partial class OrcamentoService : IOrcamentoService
    {
        #region private methods

        /// <summary>
        /// Builds every queue request first and only then opens the fiscal service, so a missing
        /// branch throws before anything is enqueued.
        /// </summary>
        private void _EnviarPedidosCargaFilaNfAtacadoVarejo(IEnumerable<ItemFaturado> itensFaturadosCarga)
        {
            if (Parametro.Obter("ATACADO_VAREJO_INTEGRADO") == "S")
            {
                // Keeps only billed items whose order operation type belongs to the sales group
                // and whose customer item has CID 45; all others are ignored.
                List<ItemFaturado> itensPedidosAtacado = itensFaturadosCarga.Where(j => j.Pedido.TipoOperacao.GrupoVenda() && j.Pedido.Cliente.Item.CID == 45).ToList();
                List<FilaNfAtacadoVarejoContract> listaFila = new List<FilaNfAtacadoVarejoContract>();
                foreach (ItemFaturado itemFaturado in itensPedidosAtacado)
                {
                    // The branch is looked up for each billed item from its order item's WMS
                    // pickup branch, and a failed lookup aborts the whole method.
                    Filial filial = Filial.Repository.Obter(itemFaturado.ItemPedido.ObterFilialRetiradaWMS());

                    if (filial == null)
                        throw new NullReferenceException($"Não foi possível obter filial de retirada [{itemFaturado.ItemPedido.ObterFilialRetiradaWMS()}].");

                    // Both parameters are read per branch Oid; a request is built only when the
                    // segment is "A" and the automatic-sale branch parameter is non-blank after
                    // trimming (null also counts as blank through ?.).
                    string filialVendaAutomatica = Parametro.Obter("ATACADO_VAREJO_FILIAL_VENDA_AUTOMATICA", filial.Oid);
                    if (Parametro.Obter("ATACADO_VAREJO_SEGMENTO_ATUACAO", filial.Oid) == "A" && !String.IsNullOrEmpty(filialVendaAutomatica?.Trim()))
                    {
                        var filaNfAtacadoVarejo = new FilaNfAtacadoVarejoContract();
                        filaNfAtacadoVarejo.NumeroPedido = itemFaturado.NumeroPedido;
                        filaNfAtacadoVarejo.CodigoFilial = filial.Codigo;
                        filaNfAtacadoVarejo.NumeroCarga = itemFaturado.NumeroLista;
                        filaNfAtacadoVarejo.DataHora = DateTime.Now;
                        filaNfAtacadoVarejo.OidUsuario = 7; //usuario generico
                        // Deduplicates on order number, load number and branch code: three billed
                        // items of order 100 in load 5 picked at the same branch give one entry,
                        // while a fourth picked at another branch gives a second.
                        if (!listaFila.Any(f => f.NumeroPedido == filaNfAtacadoVarejo.NumeroPedido && f.NumeroCarga == filaNfAtacadoVarejo.NumeroCarga && f.CodigoFilial == filaNfAtacadoVarejo.CodigoFilial))
                            listaFila.Add(filaNfAtacadoVarejo);
                    }
                }
                // The context is created with a null credential and both flags false; each request
                // is sent by its own EnfileirarNfAtacadoVarejo call, so a failure partway leaves
                // the earlier calls already made.
                using (ServiceContext<IFiscalService> serviceContext = new ServiceContext<IFiscalService>((UserCredential)null, false, false))
                {
                    foreach (FilaNfAtacadoVarejoContract item in listaFila)
                    {
                        serviceContext.Service.EnfileirarNfAtacadoVarejo(item);
                    }
                }
            }
        }

        private Entidades.Produto.Produto ObterProdutoDaConferencia(string codigoProduto, string referenciaProduto)
        {
            // At least one key is required; the code wins, and the reference is used only when the
            // code is null or empty.
            if (string.IsNullOrEmpty(codigoProduto) && string.IsNullOrEmpty(referenciaProduto))
                throw new ArgumentNullException("Informe o Código ou a Referência do produto.");

            // A code starting with T (any case) is refused before the repository is queried.
            if (codigoProduto != null && codigoProduto.ToUpper().StartsWith("T"))
                throw new ServiceLayerException("Produto [" + codigoProduto + "] não aceita conferência");

            bool obterPelaReferencia = string.IsNullOrEmpty(codigoProduto) && !string.IsNullOrEmpty(referenciaProduto);

            Entidades.Produto.Produto produto = null;
            if (obterPelaReferencia)
                produto = Entidades.Produto.Produto.Repository.ObterPorReferencia(referenciaProduto);
            else
                produto = Entidades.Produto.Produto.Repository.Obter(codigoProduto, true);

            if (produto == null)
                throw new NullReferenceException("Produto [" + (obterPelaReferencia ? "Ref: " + referenciaProduto : codigoProduto) + "] não foi localizado.");

            // Repeated on the loaded product because a lookup by reference has no code to test
            // beforehand.
            if (produto.Codigo.ToUpper().StartsWith("T"))
                throw new ServiceLayerException("Produto [" + produto.Codigo + "] não aceita conferência");

            return produto;
        }
        #endregion

        /// <summary>
        /// Método que faz a retirada dos itens faturados e atualiza a situação do Item e do pedido (Metodo usado na tela 670 - Faturamento - Carga Pedido)
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted)]
        public bool RetirarItemCarga(RetirarItemContract retirarItem)
        {
            // Logs the whole contract as JSON; the numbered Performance messages that follow mark
            // progress through the method.
            LogHelper.Performance<OrcamentoService>("RetirarItemContract INICIO - Json = " + JsonConvert.SerializeObject(retirarItem), true);

            #region Validações de parametros
            if (retirarItem == null)
                throw new ArgumentNullException("Parâmetro (" + typeof(RetirarItemContract).Name + ") não informado.");

            LogHelper.Performance<OrcamentoService>("RetirarItemContract 1 - " + retirarItem.ChaveMovimentacaoProduto, true);
            // The movement key may be empty, "C" or "R"; any other value is rejected.
            if (!string.IsNullOrEmpty(retirarItem.ChaveMovimentacaoProduto) && retirarItem.ChaveMovimentacaoProduto != "C" && retirarItem.ChaveMovimentacaoProduto != "R")
                throw new ArgumentNullException("Valor informado para \"ChaveMovimentacaoProduto\" é inválido");

            LogHelper.Performance<OrcamentoService>("RetirarItemContract 2", true);
            // The box path needs a movement key and a load number with no order-item code: key
            // "C", NumeroLista 12 and no NumeroReferenciaDocumentoSaida select lookup by load and
            // product, while any NumeroReferenciaDocumentoSaida selects the order-item path.
            bool usarVersaoBox = !string.IsNullOrEmpty(retirarItem.ChaveMovimentacaoProduto) && retirarItem.NumeroLista.HasValue && !retirarItem.NumeroReferenciaDocumentoSaida.HasValue;
            LogHelper.Performance<OrcamentoService>("RetirarItemContract 3 usarVersaoBox=" + usarVersaoBox, true);
            if (usarVersaoBox)
            {
                LogHelper.Performance<OrcamentoService>("RetirarItemContract 4 " + retirarItem.CodigoProduto + " - " + retirarItem.NumeroLista, true);
                // In the box path the billed item is searched by load and product, so the product
                // code is mandatory.
                if (string.IsNullOrEmpty(retirarItem.CodigoProduto) || !retirarItem.NumeroLista.HasValue)
                    throw new ArgumentNullException("Parâmetro (NumeroLista ou CodigoProduto) não informado.");
            }
            else
            {
                LogHelper.Performance<OrcamentoService>("RetirarItemContract 5 " + retirarItem.NumeroReferenciaDocumentoSaida, true);
                // Outside the box path the order-item code is the only lookup key.
                if (!retirarItem.NumeroReferenciaDocumentoSaida.HasValue && !retirarItem.NumeroReferenciaDocumentoSaida.HasValue)
                    throw new ArgumentNullException("Parâmetro (NumeroReferenciaDocumentoSaida) não informado.");
            }

            LogHelper.Performance<OrcamentoService>("RetirarItemContract 6 " + retirarItem.SituacaoConferencia, true);
            // A requested conference status may only be AguardandoConferencia or Ausente; null is
            // allowed.
            if (retirarItem.SituacaoConferencia.HasValue && retirarItem.SituacaoConferencia != SituacaoConferencia.AguardandoConferencia && retirarItem.SituacaoConferencia != SituacaoConferencia.Ausente)
                throw new ArgumentNullException(string.Format("Situação de Conferência [{0}] inválido para esse método.", retirarItem.SituacaoConferencia));

            LogHelper.Performance<OrcamentoService>("RetirarItemContract 7", true);
            // Null becomes empty and the lot is upper-cased, so it can be compared with each
            // reservation's upper-cased internal lot below.
            string retirarItemLote = string.IsNullOrEmpty(retirarItem.LoteProduto) ? "" : retirarItem.LoteProduto.ToUpper();
            #endregion

            ItemFaturado itemFaturado;
            ItemPedido itemPedido;
            if (usarVersaoBox)
            {
                LogHelper.Performance<OrcamentoService>("RetirarItemContract 8", true);
                // The movement key is part of this lookup, so the same product in the same load
                // can be found separately per key.
                itemFaturado = ItemFaturado.Repository.ObterPeloNumeroListaProduto(retirarItem.NumeroLista.Value, retirarItem.CodigoProduto, retirarItem.ChaveMovimentacaoProduto);
                if (itemFaturado == null || itemFaturado.ItemPedido == null)
                    throw new NullReferenceException(string.Format("Não foi encontrado Item pedido [Produto={0} - NumeroLista={1}].", retirarItem.CodigoProduto, retirarItem.NumeroLista.Value));

                LogHelper.Performance<OrcamentoService>("RetirarItemContract 9", true);
                // Reloaded by code with somenteLeitura false, since this order item is updated and
                // saved below.
                itemPedido = ItemPedido.Repository.Obter(itemFaturado.ItemPedido.Codigo, somenteLeitura: false);
                LogHelper.Performance<OrcamentoService>("RetirarItemContract 10", true);
            }
            else
            {
                itemPedido = ItemPedido.Repository.Obter(retirarItem.NumeroReferenciaDocumentoSaida.Value);
                if (itemPedido == null)
                    throw new NullReferenceException("Item pedido [" + retirarItem.NumeroReferenciaDocumentoSaida.Value + "] não encontrado.");

                // The billed item may be missing here; that case is reported after both branches.
                itemFaturado = ItemFaturado.Repository.ObterPorItemPedido(retirarItem.NumeroReferenciaDocumentoSaida.Value);
            }

            LogHelper.Performance<OrcamentoService>("RetirarItemContract 11", true);
            if (itemFaturado == null)
                throw new NullReferenceException("A carga do item pedido [" + itemPedido.Codigo + "] não existe ou foi excluída.");

            // A lot-free conference record in situation "C" blocks the removal.
            var confereSemLote = ConfereSemLote.Repository.ObterLotePorPedidoEItemPedido(itemPedido.Pedido.Numero, itemPedido.Codigo);
            if (confereSemLote != null && confereSemLote.Situacao.ToUpper().Equals("C"))
                throw new System.ApplicationException(string.Format("Item pedido [{0}] com a situação aguardando retorno do coletor de dados. - Situação atual [{1}]", itemPedido.Codigo, confereSemLote.Situacao));

            // The order must be Incluido, AguardandoFaturamento or Carregado; its conference
            // status must be Ausente, ParcialmenteConferido or SemLotePendente, and the item must
            // not be billed yet.
            if (itemPedido.Pedido.Situacao != SituacaoVenda.Incluido && itemPedido.Pedido.Situacao != SituacaoVenda.AguardandoFaturamento && itemPedido.Pedido.Situacao != SituacaoVenda.Carregado)
                throw new System.ApplicationException(string.Format("Pedido [{0}] com a situação da venda inválida[1]. - Situação atual [{1}]", itemPedido.Pedido.Numero, itemPedido.Pedido.Situacao));

            if (itemPedido.Pedido.SituacaoConferencia != (int)SituacaoConferencia.Ausente && itemPedido.Pedido.SituacaoConferencia != (int)SituacaoConferencia.ParcialmenteConferido && itemPedido.Pedido.SituacaoConferencia != (int)SituacaoConferencia.SemLotePendente)
                throw new System.ApplicationException(string.Format("Pedido [{0}] com a situação da conferência inválida[1]. - Situação atual [{1}]", itemPedido.Pedido.Numero, itemPedido.Pedido.SituacaoConferencia));

            if (itemPedido.SituacaoFaturamento != SituacaoDeFaturamentoItemPedido.NaoFaturado)
                throw new System.ApplicationException(string.Format("Item pedido [{0}] com a situação do faturamento inválida. - Situação atual [{1}]", itemPedido.Codigo, itemPedido.SituacaoFaturamento));

            // A non-blank SituacaoManutencao means the order, and below the billed item, is marked
            // in use; this method sets those markers itself further down, so a record already
            // marked is refused here.
            if (!string.IsNullOrEmpty(itemPedido.Pedido.SituacaoManutencao.Trim()))
                throw new System.ApplicationException(string.Format("Pedido [{0}] em uso.", itemPedido.Pedido.Numero));

            // Unlike the order, the item itself accepts only Ausente or ParcialmenteConferido.
            if (itemPedido.SituacaoConferencia != SituacaoConferencia.Ausente && itemPedido.SituacaoConferencia != SituacaoConferencia.ParcialmenteConferido)
                throw new System.ApplicationException(string.Format("Item pedido [{0}] com a situação da conferência inválida[1]. - Situação atual [{1}]", itemPedido.Codigo, itemPedido.SituacaoConferencia));

            if (!string.IsNullOrEmpty(itemFaturado.SituacaoManutencao.Trim()))
                throw new System.ApplicationException(string.Format("Item faturado [{0}] em uso.", itemFaturado.Id));

            // SingleOrDefault throws if more than one reservation of the item has the requested
            // internal lot.
            ReservaLoteProduto reservaLote = itemPedido.ReservaLote.SingleOrDefault(l => l.LoteProduto.LoteInterno.ToUpper().Equals(retirarItemLote));
            // The requested lot and the reservation must agree: a lot with no matching reservation
            // aborts here, and a matching reservation with no lot given aborts in the next check.
            if (reservaLote == null && !string.IsNullOrEmpty(retirarItemLote))
                throw new NullReferenceException("Lote [" + retirarItemLote + "] informado mas lote interno não encontrado.");

            if (reservaLote != null && string.IsNullOrEmpty(retirarItemLote))
                throw new NullReferenceException("Lote interno [" + reservaLote.LoteProduto.LoteInterno + "] encontrado mas lote não informado.");

            #region Atualiza situação de manutenção
            // Order ("C") and billed item ("1") are marked as in maintenance and the retrieval
            // invoice order number is reset before any status change; the flush follows at once.
            itemPedido.Pedido.SituacaoManutencao = "C";
            itemFaturado.SituacaoManutencao = "1";
            itemPedido.NumeroOrdemNotaFiscalRetirada = 0;
            ItemPedido.Repository.SaveOrUpdate(itemPedido);
            ItemPedido.Repository.Flush();
            #endregion

            #region Atualiza Situação da Conferência do Itempedido para Pendente
            // The status becomes AguardandoConferencia unless the request asked for Ausente.
            itemPedido.SituacaoConferencia = SituacaoConferencia.AguardandoConferencia;
            if (retirarItem.SituacaoConferencia == SituacaoConferencia.AguardandoConferencia || retirarItem.SituacaoConferencia == SituacaoConferencia.Ausente)
                itemPedido.SituacaoConferencia = retirarItem.SituacaoConferencia ?? SituacaoConferencia.AguardandoConferencia;
            ItemPedido.Repository.SaveOrUpdate(itemPedido);
            ItemPedido.Repository.Flush();
            #endregion

            // Set only when the item is split, which skips the tint propagation below.
            bool alterouItensOnProduto = false;
            if (reservaLote != null)
            {
                // With a single reservation the whole billed item leaves the load; with several,
                // only the quantity of the requested lot does.
                if (itemPedido.ReservaLote.Count == 1)
                {
                    ItemFaturado.Repository.Delete(itemFaturado);
                }
                else
                {
                    alterouItensOnProduto = true;
                    // Atualiza o item original, retirando a quantidade do lote reservado e marcando como parcial
                    double novaQuantidade = itemFaturado.Quantidade - reservaLote.Quantidade;
                    itemPedido.Quantidade = novaQuantidade;
                    itemFaturado.Quantidade = novaQuantidade;
                    itemPedido.SituacaoConferencia = SituacaoConferencia.ParcialmenteConferido;
                    ItemPedido.Repository.SaveOrUpdate(itemPedido);
                    ItemPedido.Repository.Flush();

                    // Clona o item original para o lote
                    var itemPedidoClonado = ItemPedido.Repository.ClonarEGravar(itemPedido.Codigo);
                    // The clone is taken after the reduced original was flushed; it then gets the
                    // lot's quantity, no load number and AguardandoConferencia.
                    itemPedidoClonado.NumeroCarga = string.Empty;
                    itemPedidoClonado.Quantidade = reservaLote.Quantidade;
                    itemPedidoClonado.SituacaoConferencia = SituacaoConferencia.AguardandoConferencia;
                    ItemPedido.Repository.SaveOrUpdate(itemPedidoClonado);
                    ItemPedido.Repository.Flush();

                    // Troca para o Clone Gravado
                    reservaLote.ItemPedidoCodigo = itemPedidoClonado.Codigo;
                    // Moving the reservation to the clone ties the requested lot to the item that
                    // left the load, while the original keeps its other reservations.
                    ReservaLoteProduto.Repository.SaveOrUpdate(reservaLote);
                    ReservaLoteProduto.Repository.Flush();
                }
            }
            else
            {
                // Without a lot reservation the billed item is deleted and flushed.
                ItemFaturado.Repository.Delete(itemFaturado);
                ItemFaturado.Repository.Flush();
            }

            // Copiamos a Situação da Conferencia para Todos os itens da tinta
            // Mas somente se o item original não se fracionou :) Se o Produto original foi fracionado devemos manter tudo na mesma situação.
            if (!alterouItensOnProduto)
            {
                // For a tint item (CodigoTinta above 0) whose product component type is "B", every
                // other item of the order with the same tint code receives the same conference
                // status.
                if (itemPedido.CodigoTinta > 0 && itemPedido.Produto.TipoComponente.ToUpper().Equals("B"))
                {
                    foreach (var item in itemPedido.Pedido.Itens.Where(i => i.Codigo != itemPedido.Codigo && i.CodigoTinta == itemPedido.CodigoTinta))
                        item.SituacaoConferencia = itemPedido.SituacaoConferencia;
                }
            }

            // The final status is saved, then the maintenance markers set at the start are cleared
            // and saved again; the method returns true, and failures surface only as exceptions.
            ItemPedido.Repository.SaveOrUpdate(itemPedido);
            ItemPedido.Repository.Flush();

            itemPedido.Pedido.SituacaoManutencao = String.Empty;
            itemFaturado.SituacaoManutencao = String.Empty;

            ItemPedido.Repository.SaveOrUpdate(itemPedido);
            ItemPedido.Repository.Flush();

            return true;
        }
    }
}
