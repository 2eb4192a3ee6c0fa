/*
 * Handles cancelling a sales order ("orçamento"), either whole or by item, as a WCF service.
 * ObterPedido loads the order into a contract, locks items when only a full cancellation is
 * allowed, and marks each item as selectable or not through ValidarPodeCancelarItem.
 * CancelarOrcamento first runs ValidarCancelamento, which enforces the client, observation, reason
 * and receivables rules and decides whether the financial side can be reversed automatically. It
 * then calls Cancelar, which cancels the items and the order, deducts forecast receivables, may
 * issue a credit note, and deactivates card transactions. The _necessitaSelecionarCliente flag is
 * shared between these steps, and a separate path renders the credit receipt PDF from a downloaded
 * Word template.
 */
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Data;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Compra;
using GalraRo.Entidades.Contabilidade;
using GalraRo.Entidades.Financeiro;
using GalraRo.Entidades.Venda;
using GalraRo.Entidades.Venda.Faturamento;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Infrastructure.CC.Core.Net;
using GalraRo.OpenXml;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Financeiro;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Repositorios.Vendedor;
using GalraRo.Security;
using GalraRo.Spring.Data;
using GalraRo.Venda.Excecoes.Orcamento;
using GalraRo.Venda.Contratos.Orcamento.Cancelamento;
using Spring.Transaction.Interceptor;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.ServiceModel;
using SituacaoVenda = GalraRo.Comum.SituacaoVenda;

namespace GalraRo.Venda.Servicos
{
    using Venda = GalraRo.Entidades.Venda.Venda;
    using Vendedor = GalraRo.Entidades.Vendedor.Vendedor;

    /// <summary>
    /// PerCall means WCF builds a new instance for every call, so instance fields such as
    /// _necessitaSelecionarCliente start at their initial value on each request.
    /// </summary>
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class CancelamentoOrcamentoService : ICancelamentoOrcamentoService
    {
        /// <summary>
        /// Set by ObterPedido and ValidarCancelamento when a credit note must be issued for an
        /// order that has no client coded above 7. ValidarCancelamento and
        /// NecessitaSelecionarCliente read it.
        /// </summary>
        private bool _necessitaSelecionarCliente = false;

        #region Métodos Públicos

        [TransactionAttribute(System.Data.IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public bool PermitidoCancelar(int numeroPedido, string codigoVendedor)
        {
            // An order that is not found gives false rather than an exception; otherwise the
            // decision is left to Pedido.PermitidoCancelar for this seller code.
            Pedido pedido = Pedido.Repository.Obter(numeroPedido, true);
            return pedido != null ? pedido.PermitidoCancelar(codigoVendedor) : false;
        }

        [TransactionAttribute(System.Data.IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public CancelamentoOrcamentoContract ObterPedido(int numeroPedido)
        {
            // Only when the credential carries an OidUsuario above zero is the seller checked, and
            // that seller must be a manager or the call throws.
            if (UsuarioLogado.Current.UserCredential.GetData<int>("OidUsuario") > 0)
                if (!Vendedor.Repository.Gerente(UsuarioLogado.Current.UserCredential.Data.CodigoVendedor)) { throw new VendedorNaoPermitidoCancelarOrcamentoException(); }

            var pedido = Pedido.Repository.Obter(numeroPedido, true);
            if (pedido == null) return null;
            // A missing order returns null to the caller, but an order that is already cancelled
            // is treated as an error.
            if (pedido.Situacao == SituacaoVenda.Cancelado) throw new OrcamentoJaCanceladoException();

            // The credit-note path applies only when the parameter is "S" and the order is
            // invoiced, fully or partially. The TPO parameter must then hold a number above 7, and
            // int.Parse throws on a non-numeric value.
            if (Parametro.Igual("GERAR_NOTA_CREDITO_CANCELAMENTO_PEDIDO", "S") && (pedido.Situacao == SituacaoVenda.Faturado || pedido.Situacao == SituacaoVenda.FaturadoParcialmente))
            {
                var tipoOperacao = Parametro.Obter("TPO_GERACAO_NOTA_CREDITO_CANCELAMENTO_PEDIDO");
                if (string.IsNullOrEmpty(tipoOperacao) || int.Parse(tipoOperacao) <= 7)
                    throw new ParametroTPOParaGeracaoDeNotaDeCreditoException();
                else {
                    // The client has to be chosen on screen only if the order has no client or one
                    // coded 7 or less, and its operation type hierarchy starts with '2'.
                    _necessitaSelecionarCliente = (pedido.Cliente == null || pedido.Cliente?.Codigo <= 7) && int.Parse(tipoOperacao) > 7 && pedido.TipoOperacao.HierarquiaNumero[0] == '2';
                }
            }


            // Items are sorted before Transform so the contract lists them in that order.
            pedido.Itens = pedido.OrdernarItens();
            var result = pedido.Transform<CancelamentoOrcamentoContract>();

            if (pedido.OrcamentoUnificado) result.PedidosGeradosOrcamentoUnificado = Pedido.Repository.ListarOrcamentosUnificadosPorNumeroPedido(pedido.Numero);

            // Unified orders, automatic-transfer orders and orders whose status text is not
            // "Faturado" can only be cancelled whole. Every item is therefore locked against
            // selection, which matches the partial-cancellation rule in ValidarCancelamento.
            if (result.OrcamentoUnificado || result.OrcamentoTransferenciaAutomatica || result.DescricaoSituacao != "Faturado")
            {
                foreach (var item in result.Itens)
                {
                    item.BloquearSelecionar = true;
                    if (result.OrcamentoUnificado)
                    {
                        item.ObservacaoItem = "Cancelamento de orçamento unificado. Orçamentos originais: ";
                        // The list is fetched again for each item. If orders 101 and 102 were
                        // unified, every item's note ends with "101- 102- ".
                        var codOrcamentoOriginal = Pedido.Repository.ListarOrcamentosUnificadosPorNumeroPedido(pedido.Numero);
                        foreach (var orcOriginal in codOrcamentoOriginal)
                        {
                            item.ObservacaoItem += orcOriginal.ToString() + "- ";
                        }
                    }

                }
            }

            // Fills MensagemErro, CorLegenda and Selecionado on every item of the contract before
            // it is returned.
            ValidarPodeCancelarItem(result.Itens);

            Pedido.Repository.Flush();
            return result;
        }

        [TransactionAttribute(System.Data.IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public bool PermitidoCancelarItemPedido(int codigoItem)
        {
            // Unlike ValidarPodeCancelarItem, this throws on the first rule that fails, checked in
            // the order shown. It returns true only when all checks pass and never returns false.
            var item = ItemPedido.Repository.Obter(codigoItem, true);
            if (item == null) throw new DomainLayerException("Item não encontrado.");

            if (item.SituacaoFaturamento == SituacaoDeFaturamentoItemPedido.Cancelado) throw new ItemPedidoJaCanceladoException(item.Produto.Codigo.ToString());
            if (item.SituacaoFaturamento == SituacaoDeFaturamentoItemPedido.Cancelado) throw new ItemPedidoJaCanceladoException(item.Produto.DescricaoExibicao);
            if (item.SituacaoFaturamento == SituacaoDeFaturamentoItemPedido.Faturado) throw new ItemPedidoJaFaturadoException(item.Produto.DescricaoExibicao);

            // Any assembled-load number above zero blocks cancellation, and so does a linked
            // purchase-order number further down.
            int numeroCarga = ItemFaturado.Repository.ObterNumeroCargaMontadaProduto(codigoItem);
            if (numeroCarga > 0) throw new ItemPedidoComCargaMontadaException(item.Produto.DescricaoExibicao, numeroCarga);

            if (item.ProdutoTipoCorante) throw new ProdutoTipoCoranteException();
            if (item.EmTransito()) throw new ProdutoEmTransitoException(item.Produto.DescricaoExibicao);

            int numeroPedidoCompra = PedidoCompra.Repository.ObterNumeroPedidoCompraPorItem(codigoItem);
            if (numeroPedidoCompra > 0) throw new ProdutoComEncomendaRelacionadaException(item.Produto.DescricaoExibicao, numeroPedidoCompra);

            return true;
        }

        [TransactionAttribute(System.Data.IsolationLevel.ReadUncommitted, ReadOnly = true)]
        protected void ValidarPodeCancelarItem(List<ItemCancelamentoOrcamentoContract> itens)
        {
            // Applies the same rules as PermitidoCancelarItemPedido, but collects every failure as
            // text instead of throwing. This lets the screen show all reasons for each item at
            // once.
            foreach (var itemContract in itens)
            {
                var item = ItemPedido.Repository.Obter(itemContract.Codigo, true);
                // The message and colour are reset on each pass so that values left in the
                // contract from earlier do not carry over.
                itemContract.MensagemErro = string.Empty;
                itemContract.CorLegenda = "#FFFFCC";

                if (item == null)
                {
                    itemContract.MensagemErro = itemContract.MensagemErro.ConcatenarComQuebraLinhaDupla("Item não encontrado.");
                }
                else if (item.SituacaoFaturamento == SituacaoDeFaturamentoItemPedido.Cancelado)
                {
                    // Once an item is missing or already cancelled, the remaining checks are
                    // skipped for it.
                    itemContract.MensagemErro = itemContract.MensagemErro.ConcatenarComQuebraLinhaDupla("Produto " + itemContract.CodigoProdutoExibicao + " já cancelado");
                }
                else
                {
                    if (item.SituacaoFaturamento == SituacaoDeFaturamentoItemPedido.Faturado) itemContract.MensagemErro = itemContract.MensagemErro.ConcatenarComQuebraLinhaDupla("Produto " + itemContract.DescricaoProduto + " já entregue");
                    if (item.ProdutoTipoCorante) itemContract.MensagemErro = itemContract.MensagemErro.ConcatenarComQuebraLinhaDupla("Não é permitido marcar ou desmarcar para cancelamento um produto do tipo corante. Faça essa operação no produto do tipo base.");
                    if (item.EmTransito()) itemContract.MensagemErro = itemContract.MensagemErro.ConcatenarComQuebraLinhaDupla("Item " + itemContract.DescricaoProduto + " aguardando processo de transferência");

                    var numeroCarga = ItemFaturado.Repository.ObterNumeroCargaMontadaProduto(itemContract.Codigo);
                    // Several failures add up. An invoiced item that sits on load 12 gets both the
                    // "já entregue" and the "faz parte da carga 12" texts, joined with
                    // ConcatenarComQuebraLinhaDupla.
                    if (numeroCarga > 0) itemContract.MensagemErro = itemContract.MensagemErro.ConcatenarComQuebraLinhaDupla("Produto " + itemContract.DescricaoProduto + " faz parte da carga " + numeroCarga);

                    var numeroPedidoCompra = PedidoCompra.Repository.ObterNumeroPedidoCompraPorItem(itemContract.Codigo);
                    if (numeroPedidoCompra > 0) itemContract.MensagemErro = itemContract.MensagemErro.ConcatenarComQuebraLinhaDupla("O produto " + itemContract.CodigoProdutoExibicao + " não pode ser cancelado, pois está vinculado ao pedido de compra " + numeroPedidoCompra + ". Solicite ao setor de compras a retirada do vínculo.");

                    // The "já faturado" text is added only when nothing else failed, and the
                    // status still says not invoiced while ItemFoiFaturado is 1.
                    if (string.IsNullOrEmpty(itemContract.MensagemErro) && item.SituacaoFaturamento == SituacaoDeFaturamentoItemPedido.NaoFaturado && item.ItemFoiFaturado == 1)
                        itemContract.MensagemErro = itemContract.MensagemErro.ConcatenarComQuebraLinhaDupla("Produto " + itemContract.CodigoProdutoExibicao + " já faturado");
                }

                // An item is preselected only when it has no message at all; otherwise its legend
                // colour switches to the second value.
                itemContract.Selecionado = itemContract.MensagemErro == string.Empty;
                if (!itemContract.Selecionado)
                {
                    itemContract.CorLegenda = "#FF0000";
                }
            }
        }

        [TransactionAttribute(System.Data.IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public void InformarObservacaoItemCancelado(int codigoItem)
        {
            ItemPedido itemPedido = ItemPedido.Repository.Obter(codigoItem, true);
            // A note may not be entered on an item that has a colour code unless its product
            // component type is "B"; in every other case the method just returns.
            if (itemPedido.CodigoCor > 0 && itemPedido.Produto.TipoComponente != "B")
                throw new ObservacaoInformadaItemTipoCoranteException();
        }

        [TransactionAttribute(System.Data.IsolationLevel.ReadUncommitted, ReadOnly = true)]
        protected string ValidarCancelamento(int numeroPedido, int? codigoCliente, CancelarOrcamentoContract itensACancelar, bool gerarNotaCreditoCancelamentoPedido, out int oidCliente, out bool excluirVendaFinanceiroFaturado)
        {
            excluirVendaFinanceiroFaturado = false;
            string mensagemRetorno = string.Empty;
            // When no client code is supplied, oidCliente starts at 7. The order's own client
            // replaces it below if its code is above 7.
            oidCliente = !codigoCliente.HasValue ? 7 : codigoCliente.Value;

            var pedido = Pedido.Repository.Get(numeroPedido);
            int quantidadeItens = pedido.Itens.Count;

            if (gerarNotaCreditoCancelamentoPedido && (pedido.Situacao == SituacaoVenda.Faturado || pedido.Situacao == SituacaoVenda.FaturadoParcialmente))
            {
                var tipoOperacao = Parametro.Obter("TPO_GERACAO_NOTA_CREDITO_CANCELAMENTO_PEDIDO");
                // This repeats the rule from ObterPedido for the current call, and leaves the flag
                // untouched when credit notes are off or the order is not invoiced.
                _necessitaSelecionarCliente = !string.IsNullOrEmpty(tipoOperacao) && int.Parse(tipoOperacao) > 7 && (pedido.Cliente == null || pedido.Cliente?.Codigo <= 7) && pedido.TipoOperacao.HierarquiaNumero[0] == '2';
            }

            if (pedido.Cliente?.Codigo > 7)
                oidCliente = pedido.Cliente.Codigo;
            else
            {
                // With neither the order's client nor the supplied code above 7, cancellation
                // cannot go on if a client must be chosen.
                if (oidCliente <= 7 && _necessitaSelecionarCliente)
                    throw new DomainLayerException("Pedido sem cliente informado. <br>Infome o cliente para nota de crédito.");
            }

            // A partial cancellation is detected when the contract has fewer or more items than
            // the order. It is allowed only for a plain order whose status text is "Faturado".
            if (itensACancelar.Itens.Count != pedido.Itens.Count)
            {
                if (pedido.OrcamentoUnificado) throw new DomainLayerException("Não é permitido cancelamento parcial de Orçamento Unificado");
                if (pedido.OrcamentoTransferenciaAutomatica) throw new DomainLayerException("Não é permitido cancelamento parcial de Orçamento de Transferência Automática");

                if (pedido.DescricaoSituacao != "Faturado") throw new DomainLayerException("Não é permitido cancelamento parcial de pedido não faturado.");
            }

            // Either the general observation or a note on every item is required. With an empty
            // general observation, a single item whose note is null is enough to fail.
            if (string.IsNullOrEmpty(itensACancelar.Observacao) && itensACancelar.Itens.Any(i => i.ObservacaoItem == null)) throw new ObservacaoNaoInformadaException();

            // The flag also fails when the order's client has no CPF/CNPJ, except for orders in
            // the OrcamentoAprovadoComAlteracao state.
            if (_necessitaSelecionarCliente && ((oidCliente <= 7 || (pedido.Cliente?.Codigo > 7 && !pedido.PossuiCPFCNPJCliente)) && pedido.Situacao != SituacaoVenda.OrcamentoAprovadoComAlteracao)) throw new OrcamentoSemClienteCadastradoException();
            if (string.IsNullOrEmpty(itensACancelar.CodigoMotivo)) throw new MotivoCancelamentoObrigatorioException();

            // Receivables are examined only for fully invoiced orders when no credit note is
            // issued. An automatic reversal also needs a sale dated today and a cancellation that
            // covers every item.
            if (pedido.Situacao == SituacaoVenda.Faturado && !gerarNotaCreditoCancelamentoPedido)
            {
                if (pedido.Venda?.Data.Date == DateTime.Now.Date && pedido.Itens.Count == itensACancelar.Itens.Count)
                {
                    // The negated condition reduces to this: the call throws if any receivable has
                    // Situacao code 2346, or TipoVencimento code 1159 or 1160.
                    if (pedido.Venda.ContasReceber
                                      .Where(i => !(i.Situacao.Codigo != 2346 &&
                                              i.TipoVencimento.Codigo != 1159)
                                              || i.TipoVencimento.Codigo == 1160).Any())
                        throw new ContasAReceberNaoEmAbertoException();

                    if (pedido.Venda.ContasReceber
                                     .Where(i => i.BorderoAReceber.Codigo > 7)
                                     .Any())
                        throw new ContasAReceberBorderoException();

                    if (pedido.Venda.ContasReceber
                                     .Where(i => i.SituacaoPrevisao == SituacaoPrevisao.Consolidado)
                                     .Any())
                        throw new ContasAReceberConsolidadaException();

                    if (pedido.Venda.ContasReceber.Where(i => i.ValorPago > 0M).Any())
                        throw new ExisteContaAReceberPagaParcialmenteException();

                    if (PlanoContas.Repository.ExistePlanoDeContasForaPeriodoContabil(pedido.Venda.OidDocumentoOrigem))
                        throw new ExistePlanoDeContasForaPeriodoContabilException();

                    // Every receivable check passed, so Cancelar will delete the sale's invoiced
                    // financial records.
                    excluirVendaFinanceiroFaturado = true;
                    mensagemRetorno = mensagemRetorno.ConcatenarComQuebraLinhaDupla("Financeiro foi acertado automaticamente.");
                }
                else
                {
                    // For a sale from an earlier day or a partial cancellation, nothing is deleted
                    // and the user is only told to adjust the receivables manually.
                    mensagemRetorno = mensagemRetorno.ConcatenarComQuebraLinhaDupla("O Financeiro deverá ser acertado manualmente.");
                }


            }
            Pedido.Repository.Flush();
            ItemPedido.Repository.Flush();


            return mensagemRetorno;
        }

        [TransactionAttribute(System.Data.IsolationLevel.ReadUncommitted)]
        public RetornoCancelamentoOrcamentoContract CancelarOrcamento(int numeroPedido, CancelarOrcamentoContract itensACancelar, int? codigoCliente)
        {
            // Pending changes in the session are written out before validation reads the order
            // again.
            Pedido.Repository.Flush();
            ItemPedido.Repository.Flush();

            int oidCliente = 0;
            bool excluirVendaFinanceiroFaturado = false;
            bool gerarNotaCreditoCancelamentoPedido = Parametro.Igual("GERAR_NOTA_CREDITO_CANCELAMENTO_PEDIDO", "S");

            //validações
            string retorno = ValidarCancelamento(numeroPedido, codigoCliente, itensACancelar, gerarNotaCreditoCancelamentoPedido, out oidCliente, out excluirVendaFinanceiroFaturado);
            string retornoImpressao = string.Empty;
            bool imprimeComprovanteCredito = false;
            // Final validações

            int idPedidoCancelado = Cancelar(numeroPedido, itensACancelar, oidCliente, excluirVendaFinanceiroFaturado, gerarNotaCreditoCancelamentoPedido, out imprimeComprovanteCredito, out retornoImpressao);
            if (retornoImpressao != string.Empty)
                retorno = retorno.ConcatenarComQuebraLinhaDupla(retornoImpressao);

            // The success text always comes last. A same-day full cancellation, for example, gives
            // "Financeiro foi acertado automaticamente." followed by "Orcamento cancelado com
            // sucesso!".
            retorno = retorno.ConcatenarComQuebraLinhaDupla("Orcamento cancelado com sucesso!");

            var resultado = new RetornoCancelamentoOrcamentoContract
            {
                IdPedidoCancelado = idPedidoCancelado,
                Mensagem = retorno,
                ImprimeComprovanteCredito = imprimeComprovanteCredito

            };
            return resultado;
        }

        [TransactionAttribute(System.Data.IsolationLevel.ReadUncommitted)]
        protected int Cancelar(int numeroPedido, CancelarOrcamentoContract itensACancelar, int oidCliente, bool excluirVendaFinanceiroFaturado, bool gerarNotaCreditoCancelamentoPedido, out bool imprimeComprovanteCredito, out string mensagemRetorno)
        {
            Pedido.Repository.Flush();
            ItemPedido.Repository.Flush();

            Pedido pedido = Pedido.Repository.Get(numeroPedido);
            Pedido.Repository.Flush();
            ItemPedido.Repository.Flush();

            mensagemRetorno = string.Empty;
            string retorno = string.Empty;
            string numeroNotaCredito = string.Empty;
            bool sucessoDeduzir = false;
            // Both receivable totals are read before anything is changed below, and they are
            // passed on to DeduzirCrPrevisto and CalcularValorParcelaNotaCredito.
            double valorTotalProdutosACancelarContaReceberPrevisao = (double)Venda.Repository.ObterTotalContaReceberPeloNumeroPedido(numeroPedido, SituacaoPrevisao.Previsto, null);
            double valorTotalProdutosACancelarContaReceberConsolidado = (double)Venda.Repository.ObterTotalContaReceberPeloNumeroPedido(numeroPedido, SituacaoPrevisao.Consolidado, null);

            // Credit notes and the credit receipt apply only to a fully invoiced order whose
            // operation type hierarchy starts with "2".
            bool isVendaNFSaida = pedido.TipoOperacao.HierarquiaNumero.Substring(0, 1) == "2" && pedido.Situacao == SituacaoVenda.Faturado;
            bool precisaDeduzirItensCancelados = ValidarPrecisaDeduzirItemCanceladoDoContaReceberPrevisto(numeroPedido);

            // The non-short-circuit & evaluates the parameter lookup even when isVendaNFSaida is
            // false; the result is the same as with &&.
            imprimeComprovanteCredito = Parametro.Igual("IMPRIMIR_COMPROVANTE_CREDITO_CANCELAMENTO_ORCAMENTO", "S") & isVendaNFSaida;

            // The financial records are removed before the items and the order are cancelled, and
            // only when ValidarCancelamento allowed it.
            if (excluirVendaFinanceiroFaturado) pedido.ExcluirVendaFinanceiroFaturado();
            var quantidadeItensCancelados = pedido.CancelarItens(numeroPedido, itensACancelar, retorno);
            pedido.CancelarPedido();

            // The cancelled order is saved and flushed before the deduction and the credit note,
            // so both run against the cancelled state.
            pedido.SaveOrUpdate();
            pedido.Flush();

            // retorno stays empty unless a deduction ran. The Contains test keeps the same text
            // from being added twice.
            if (precisaDeduzirItensCancelados) sucessoDeduzir = pedido.DeduzirCrPrevisto(itensACancelar, valorTotalProdutosACancelarContaReceberPrevisao, valorTotalProdutosACancelarContaReceberConsolidado, out retorno);
            if (retorno != string.Empty && !mensagemRetorno.Contains(retorno)) mensagemRetorno = mensagemRetorno.ConcatenarComQuebraLinhaDupla(retorno);

            if (gerarNotaCreditoCancelamentoPedido && isVendaNFSaida)
            {
                // A credit note is issued only when the computed instalment is above zero. The
                // amount depends on whether the deduction succeeded.
                double valorParcelaNotaCredito = pedido.CalcularValorParcelaNotaCredito(itensACancelar, valorTotalProdutosACancelarContaReceberPrevisao, valorTotalProdutosACancelarContaReceberConsolidado, sucessoDeduzir);

                if (valorParcelaNotaCredito > 0)
                {

                    numeroNotaCredito = pedido.GerarNotaCredito(numeroPedido, itensACancelar, oidCliente, valorParcelaNotaCredito);

                    // retorno is reused here for the credit note message, which carries the number
                    // GerarNotaCredito returned.
                    retorno = $"Crédito de cancelamento número {numeroNotaCredito} gerado no financeiro! " ;

                    if (!mensagemRetorno.Contains(retorno)) mensagemRetorno = mensagemRetorno.ConcatenarComQuebraLinhaDupla(retorno);
                }
            }

            // With automatic card cash closing enabled, each card transaction the repository
            // returns for the order is marked inactive and saved one by one.
            if (Parametro.Igual("UTILIZA_FECHAMENTO_CAIXA_AUTOMATICO_CARTOES", "S"))
            {
                var transacoesCartao = TransacaoCartao.Repository.CancelarItemParcelaPedidoVenda(numeroPedido);
                foreach (var transacaoCartao in transacoesCartao)
                {
                    transacaoCartao.Ativa = 0;
                    transacaoCartao.SaveOrUpdate();
                    transacaoCartao.Flush();
                }
            }

            // CancelarOrcamento reports this value, returned by CancelarItens, as
            // IdPedidoCancelado.
            return quantidadeItensCancelados;
        }

        public ComprovanteCreditoCancelamentoContract ObterComprovanteOrcamentoCancelado(int idPedidoCancelado)
        {
            // This builds the contract that GerarPdfComprovanteCreditoCancelamento merges into the
            // template.
            var pedidoCancelado = PedidoCancelado.Repository.ObterPedidoCanceladoComprovanteCredito(idPedidoCancelado);

            return pedidoCancelado.Transform<ComprovanteCreditoCancelamentoContract>();
        }

        [TransactionAttribute(System.Data.IsolationLevel.ReadUncommitted)]
        public void GravarHistoricoPedidoImpressaoComprovanteCredito(int idPedidoCancelado)
        {
            // The history entry is taken from the order that the cancellation record points to.
            var pedidoCancelado = PedidoCancelado.Repository.Get(idPedidoCancelado);
            pedidoCancelado.Pedido.GerarHistoricoPedido(pedidoCancelado);
        }

        public bool NecessitaSelecionarCliente()
        {
            // The value reflects only what ObterPedido or ValidarCancelamento set earlier in this
            // instance; otherwise it is false.
            return _necessitaSelecionarCliente ;
        }

        public decimal ObterTotalContaReceberPeloNumeroPedido(int numeroPedido, SituacaoPrevisao? situacaoPrevisao, CodigosSituacaoDocumentoFinanceiro? situacao)
        {
            // The filters are passed through unchanged to the repository query, with no checks of
            // their own.
            var total = Venda.Repository.ObterTotalContaReceberPeloNumeroPedido(numeroPedido, situacaoPrevisao, situacao);
            return total;
        }

        protected bool ValidarPrecisaDeduzirItemCanceladoDoContaReceberPrevisto(int numeroPedido)
        {
            var precisaDeduzirItensCancelados = false;
            // No deduction is needed unless receivable confirmation at invoice issue is enabled.
            // After that, the repository decides for this order.
            if (Parametro.Igual("UTILIZA_CONFIRMACAO_CR_EMISSAO_NF", "S"))
                precisaDeduzirItensCancelados = Venda.Repository.ValidarPrecisaDeduzirItemCanceladoDoContaReceberPrevisto(numeroPedido);

            return precisaDeduzirItensCancelados;
        }

        public byte[] GerarPdfComprovanteCreditoCancelamento(int idPedidoCancelado, int numeroVia, string urlTemplate, GalraRo.Core.Security.Credentials.UserCredential usuario)
        {
            // The template is downloaded first, so a failed download throws before any data is
            // read or history written.
            var pathTemplate = PegarArquivoTemplate(urlTemplate);
            var comprovanteCreditoCancelamento = ObterComprovanteOrcamentoCancelado(idPedidoCancelado);
            var reportdData = new ReportData
            {
                Data = comprovanteCreditoCancelamento,
                Info = new ReportInfo { User = usuario?.Name, UsuarioLogado = usuario }
            };

            // Only printing the first copy records the order history. Reprints with any other copy
            // number leave it unchanged.
            if (numeroVia == 1) GravarHistoricoPedidoImpressaoComprovanteCredito(idPedidoCancelado);

            return ConverterArquivoParaPdf(reportdData, pathTemplate);
        }

        private byte[] ConverterArquivoParaPdf(ReportData reportData, string fileName)
        {
            // The receipt data is merged into the Word template at the temporary path, and the
            // result is returned as PDF bytes.
            WordDocument document = new WordDocument(reportData, fileName, null);
            byte[] fileBytes = document.SaveAsPdf();
            return fileBytes;
        }

        private string PegarArquivoTemplate(string urlTemplate)
        {
            string modeloSelecionado = null;
            HttpClient httpClient = HttpClientServiceCollectionSingleton.getClient();

            // The download blocks on .Result. A response that is not a success leaves stream null,
            // and the method then throws.
            HttpResponseMessage result = httpClient.GetAsync(urlTemplate).Result;
            byte[] stream = result != null && result.IsSuccessStatusCode ? result.Content.ReadAsByteArrayAsync().Result : null;

            if (stream != null)
            {
                // The template is saved to a new temporary file, and its path is what
                // ConverterArquivoParaPdf opens.
                modeloSelecionado = Path.GetTempFileName();
                File.WriteAllBytes(modeloSelecionado, stream);
            }

            if (string.IsNullOrEmpty(modeloSelecionado))
                throw new Exception("Falha ao obter o modelo selecionado");

            return modeloSelecionado;
        }

        #endregion



    }
}
