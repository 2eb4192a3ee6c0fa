/*
 * Service operations for quotes and orders: credit approval, extra discounts, item bonus, branch
 * change, and listing loads awaiting conference. Quote operations load the quote through
 * _ObterOrcamentoPeloIdentificador, let the entity apply the change and map it back to a contract
 * with Transform. Order operations go through PedidoData.Repository. Both load-listing methods
 * read the same paged repository query and then record one integration control row per load, or
 * per load and order, so the later status update can find it by key.
 */
using Newtonsoft.Json;
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Core.Logging;
using GalraRo.Data;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts;
using GalraRo.Domain.Orcamento.Contracts.Integracao;
using GalraRo.Domain.Orcamento.Entities.Integracao;
using GalraRo.Entidades;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Seguranca;
using GalraRo.Entidades.Venda;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Integracao;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;
using Spring.Transaction.Interceptor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using GalraRo.Venda.Contratos;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Venda.Contratos.Orcamento.Cancelamento;
using PedidoData = GalraRo.Spring.Data.DomainBaseRepository<GalraRo.Entidades.Venda.Pedido, GalraRo.Repositorios.Venda.Orcamento.IPedidoRepository>;
using OrcamentoData = GalraRo.Spring.Data.DomainBase<GalraRo.Entidades.Venda.Orcamento.Orcamento, GalraRo.Repositorios.Venda.Orcamento.IOrcamentoRepository, GalraRo.Regras.Venda.Orcamento.IOrcamentoRules>;
using ControleIntegracaoData = GalraRo.Spring.Data.DomainBaseRepository<GalraRo.Domain.Orcamento.Entities.Integracao.ControleIntegracao, GalraRo.Repositorios.Integracao.IControleIntegracaoRepository>;

namespace GalraRo.Venda.Servicos
{
    /// <summary>
    /// Serviço de orçamento
    /// </summary>
    public partial class OrcamentoService : IOrcamentoService
    {

        /// <summary>
        /// Builds the validation result from the grouped inconsistencies; a null list gives all
        /// three flags false. Errors count if any ERRO group has at least one entry, whether
        /// authorized or not. Pending items and questions count only when their group still holds
        /// an entry whose Autorizado is false, so a fully authorized group does not block.
        /// </summary>
        private static ValidarOrcamentoContract RetornarInconsistencias(IList<TipoInconsistenciaContract> inconsistencias)
        {
            return new ValidarOrcamentoContract
            {
                Inconsistencias = inconsistencias,
                PossuiErros = inconsistencias != null && inconsistencias.Any(i => i.Tipo == TipoInconsistenciaOrcamento.ERRO.ToString() && (i.Inconsistencias != null && i.Inconsistencias.Any())),
                PossuiPendencias = inconsistencias != null && inconsistencias.Any(i => i.Tipo == TipoInconsistenciaOrcamento.PENDENCIA.ToString() && ((i.Inconsistencias != null && i.Inconsistencias.Any(a => !a.Autorizado)))),
                PossuiPerguntas = inconsistencias != null && inconsistencias.Any(i => i.Tipo == TipoInconsistenciaOrcamento.PERGUNTA.ToString() && ((i.Inconsistencias != null && i.Inconsistencias.Any(a => !a.Autorizado))))
            };
        }

        /// <summary>
        /// Spreads the order's value discount over its items in proportion to each line's gross
        /// value and sets the invoice price. Example: discount 10, item A price 20 qty 2 (40) and
        /// item B price 60 qty 1 (60), total 100. A gets 10/100*40 = 4, divided by 2 = 2, so
        /// PrecoNF 18; B gets 6 per unit, so PrecoNF 54.
        /// </summary>
        private void CalcularDescontoRateadoPrecoNF(Pedido pedido)
        {
            // Gross total used as the proportion base; all arithmetic is double, so rounding
            // happens explicitly below.
            double totalValor = pedido.Itens.Sum(x => x.Preco * x.Quantidade);
            double descontoTotal = 0;

            foreach (ItemPedido item in pedido.Itens)
            {
                // The line's share is rounded to 5 decimals, divided back to a per-unit discount
                // and rounded again, so the per-unit value keeps more precision than the final
                // price.
                double descontoItem = Math.Round((Math.Round(((pedido.ValorDesconto / totalValor) * (item.Preco * item.Quantidade)), 5) / item.Quantidade), 5); //(Total desconto / total valor bruto) * (preco * quantidade) / quantidade
                item.DescontoRateado = descontoItem;

                // Invoice price is rounded to 2 decimals, so the sum of (Preco - PrecoNF) *
                // Quantidade can differ by cents from ValorDesconto.
                item.PrecoNF = Math.Round(item.Preco - item.DescontoRateado.Value, 2);//preco - desconto rateado
                descontoTotal += (item.Preco - item.PrecoNF.Value) * item.Quantidade;
            }
        }




        /// <summary>
        /// Aprova o crediário do pedido
        /// </summary>
        /// <param name="numeroPedido"></param>
        [TransactionAttribute(System.Data.IsolationLevel.ReadUncommitted)]
        public SituacaoAprovacaoCreditoContract AprovarCrediario(int numeroPedido, AprovacaoCreditoContract aprovacao)
        {
            // Order numbers must be positive; zero or negative is rejected before any lookup.
            if (numeroPedido <= 0)
            {
                throw new ArgumentException("Número de pedido inválido.");
            }

            Pedido pedido = PedidoData.Repository.Get(numeroPedido);
            if (pedido == null)
            {
                throw new NullReferenceException(string.Format("Pedido [{0}] não foi localizado.", numeroPedido));
            }

            // Approval and the choice of which of the three release passwords apply are done by
            // the entity; the returned status is passed back unchanged.
            var retorno = pedido.AprovarCrediario(aprovacao.SenhaLiberacaoBloqueio, aprovacao.SenhaLiberacaoMaiorAtraso, aprovacao.SenhaLiberacaoLimite);

            // Flush writes the entity changes made by the approval within the transaction before
            // the result is returned.
            pedido.Flush();

            return retorno;
        }

        public DescontosAdicionaisContract ObterDescontosAdicionais(string identificadorOrcamento)
        {
            // The additional discounts are recomputed on the quote before mapping, so the contract
            // reflects current quote data rather than stored values.
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            orcamento.AtualizarDescontosAdicionais();

            return orcamento.Transform<DescontosAdicionaisContract>();
        }

        public ParcelasItensTotaisOrcamentoContract AplicarDescontosAdicionais(string identificadorOrcamento, DescontosAdicionaisContract descontos)
        {
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            // All five discount values from the contract are handed to the quote together; the
            // response includes installments, items and totals recalculated by the entity.
            orcamento.AplicarDescontosAdicionais(descontos.DescontoMaximoFormaPagamento, descontos.DescontoFretePorContaDestinatario,
                                                 descontos.DescontoPorFaixaValorVenda, descontos.DescontoAdicionalProdutoComOferta,
                                                 descontos.DescontoAdicionalProdutoSemOferta);

            return orcamento.Transform<ParcelasItensTotaisOrcamentoContract>();
        }

        public ItensTotaisOrcamentoContract DefinirPercentualBonificacaoItemOrcamento(string identificadorOrcamento, int identificador, double? percentualBonificacao)
        {
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            // An unknown item identifier makes the method return null instead of throwing; callers
            // must handle the null.
            ItemOrcamento item = orcamento.ObterItem(identificador);
            if (item == null)
            {
                return null;
            }

            // A null percentage is passed through as is to the item.
            item.DefinirPercentualBonificacao(percentualBonificacao);

            return orcamento.Transform<ItensTotaisOrcamentoContract>();
        }

        private void TratarDescontos_CriarHcu(Entidades.Venda.Orcamento.Orcamento orcamento, CriarOrcamentoContract orcamentoContract)
        {

            // Both parameters are only logged here; neither affects the discount handling below.
            LogHelper.Performance<OrcamentoService>($"Importacao Pedido Rest - Parametro DESCONSIDERAR_VALIDACAO_PRECO_IMPORTACAO_PEDIDO_ECOMMERCE=\"{Parametro.Obter("DESCONSIDERAR_VALIDACAO_PRECO_IMPORTACAO_PEDIDO_ECOMMERCE")}\"", true);
            LogHelper.Performance<OrcamentoService>($"Importacao Pedido Rest - Parametro PRODUTO_COM_PRECOS_DIFERENTES_MESMO_ORCAMENTO=\"{Parametro.Obter("PRODUTO_COM_PRECOS_DIFERENTES_MESMO_ORCAMENTO")}\"", true);

            // A positive value discount with no positive accumulated discount is treated as an
            // accumulated discount when DESCONTO_ACUMULADO equals "S". Example: ValorDesconto 15,
            // ValorDescontoAcumulado null, parameter "S" sets the accumulated value to 15; with
            // any other parameter value the else branch sets ValorDesconto 15.
            if (orcamentoContract.ValorDesconto != null && orcamentoContract.ValorDesconto > 0 &&
                (orcamentoContract.ValorDescontoAcumulado == null || orcamentoContract.ValorDescontoAcumulado <= 0) &&
                Parametro.Igual("DESCONTO_ACUMULADO", "S", false))
            {
                orcamento.DefinirValorDescontoAcumulado(orcamentoContract.ValorDesconto);
            }
            else
            {
                // Each field is applied independently and only when present and non-zero, so zero
                // or null never clears a value already on the quote; negative values are applied.
                if (orcamentoContract.ValorDesconto != null && orcamentoContract.ValorDesconto != 0)
                    orcamento.DefinirValorDesconto(orcamentoContract.ValorDesconto);

                if (orcamentoContract.ValorDescontoAcumulado != null && orcamentoContract.ValorDescontoAcumulado != 0)
                    orcamento.DefinirValorDescontoAcumulado(orcamentoContract.ValorDescontoAcumulado);

                if (orcamentoContract.PercentualDesconto != null && orcamentoContract.PercentualDesconto != 0)
                    orcamento.DefinirPercentualDesconto(orcamentoContract.PercentualDesconto);

                if (orcamentoContract.PercentualDescontoAcumulado != null && orcamentoContract.PercentualDescontoAcumulado != 0)
                    orcamento.DefinirPercentualDescontoAcumulado(orcamentoContract.PercentualDescontoAcumulado);
            }
        }

        public void LiberarOrcamentoAoSair(string identificadorOrcamento)
        {
            // Loads the quote by its identifier and lets the entity perform the release when the
            // user leaves it.
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);

            orcamento.LiberarOrcamentoAoSair();
        }

        public bool DefinirPreVendas(string identificadorOrcamento, Int32[] idsPreVendas)
        {
            // The quote is loaded here through Orcamento.Obter rather than
            // _ObterOrcamentoPeloIdentificador, and the repository does the linking of the given
            // pre-sale ids.
            return OrcamentoData.Repository.DefinirPreVendas(Orcamento.Obter(identificadorOrcamento, true), idsPreVendas);
        }

        /// <summary>
        /// Obtem os pedidos para troca de filiais
        /// </summary>
        /// <param name="numeroPedido">Numero do pedido</param>
        /// <returns>Pedido</returns>
        [TransactionAttribute(System.Data.IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public OrcamentoTrocarFilialContract ObterPedidoParaTrocaFilial(Int32 numeroPedido)
        {
            // A missing order returns null rather than throwing, unlike AprovarCrediario.
            Pedido pedido = PedidoData.Repository.Get(numeroPedido);
            if (pedido == null)
                return null;
            OrcamentoTrocarFilialContract retorno = pedido.Transform<OrcamentoTrocarFilialContract>();
            return retorno;
        }

        public bool TrocarFilial(int numeroPedido, String codigoNovaFilial, int oidFilialOriginal, string senhaAutorizacao)
        {
            // The password requirement is read for the original branch, not the new one; only an
            // empty string counts as missing here.
            if (Parametro.Obter("SOLICITAR_SENHA_TROCA_FILIAL_ORCAMENTO", oidFilialOriginal) == "S" && senhaAutorizacao == string.Empty)
                throw new DomainLayerException("Necessário informar as senha para permissão da troca de filial");

            // The branch change itself, including any use of the password, is done by the
            // repository and its boolean result is returned as is.
            bool retorno = PedidoData.Repository.TrocarFilial(numeroPedido, codigoNovaFilial, senhaAutorizacao);
            return retorno;
        }
        #region Cargas aguardando conferencia WMS

        public PageMessage<CargaIntegracaoContract> ObterCargasAguardandoConferencia(int numeroPagina, int tamanhoPagina, int? oidIntegracao, DateTime? dataInicial, DateTime? dataFinal, DateTime? dataInicialMontagemCarga, DateTime? dataFinalMontagemCarga)
        {
            // The id must be a defined TipoIntegracaoSistema value; null is allowed and skips the
            // check.
            if (oidIntegracao.HasValue && !Enum.IsDefined(typeof(TipoIntegracaoSistema), oidIntegracao))
                throw new ServiceLayerException("Oid do tipo de integração inválido");

            PageMessage<CargaIntegracaoContract> retorno = PedidoData.Repository.ObterCargasAguardandoConferencia(numeroPagina, tamanhoPagina, oidIntegracao, dataInicial, dataFinal, dataInicialMontagemCarga, dataFinalMontagemCarga);

            // With a null id the lifted comparison is false, so no control rows are written; the
            // rows are written only after the page has been read.
            if (oidIntegracao > 0)
            {
                GravarControleIntegracaoCargasAguardandoConferencia(retorno.Entities, oidIntegracao.Value);
            }

            return retorno;
        }

        /// <summary>
        /// Same query as ObterCargasAguardandoConferencia, but within each load the items with
        /// identical product, load, order, delivery type, order flag and pickup branch are merged
        /// into one line.
        /// </summary>
        public PageMessage<CargaIntegracaoProdutoAgrupadoContract> ObterCargasAguardandoConferenciaAgrupandoProdutos(int numeroPagina, int tamanhoPagina
            , int? oidIntegracao
            , DateTime? dataInicial, DateTime? dataFinal
            , DateTime? dataInicialMontagemCarga, DateTime? dataFinalMontagemCarga)
        {
            if (oidIntegracao.HasValue && !Enum.IsDefined(typeof(TipoIntegracaoSistema), oidIntegracao))
                throw new ServiceLayerException("Oid do tipo de integração inválido");

            // Paging metadata for the response is copied from this result, so row counts refer to
            // loads, not to merged items.
            PageMessage<CargaIntegracaoContract> resultado = PedidoData.Repository.ObterCargasAguardandoConferencia(numeroPagina, tamanhoPagina, oidIntegracao, dataInicial, dataFinal, dataInicialMontagemCarga, dataFinalMontagemCarga);
            List<CargaIntegracaoProdutoAgrupadoContract> retorno = new List<CargaIntegracaoProdutoAgrupadoContract>();

            CargaIntegracaoProdutoAgrupadoContract carga;
            List<ItemCargaIntegracaoProdutoAgrupadoContract> itensProduto;
            int indiceItemApagar;

            if (resultado.HasEntities && resultado.Entities.Count() > 0)
            {
                //percorre cada carga retornada
                foreach (CargaIntegracaoContract ci in resultado.Entities)
                {
                    // Each load is mapped into the grouped contract type; merging and removals
                    // below work on this mapped load's item list.
                    carga = ci.Transform<CargaIntegracaoProdutoAgrupadoContract>();

                    // em cada carga, agrupa os itens que tem mesmo produto, numero da carga, pedido, tipo entrega, encomenda e filial retirada
                    var itensAgrupar = (from x in carga.Itens
                                        group x by new { CodigoProduto = x.CodigoProduto, NumeroCarga = x.NumeroCarga, NumeroPedido = x.NumeroPedido, TipoEntrega = x.TipoEntrega, Encomenda = x.Encomenda, CodigoFilialRetirada = x.FilialRetirada.Codigo } into y
                                        where y.Count() > 1
                                        select y).ToList();

                    /* acumula os itens de cada produto
                     * incrementa quantidade, preço, peso total e add lote do item, apagando o item que foi acumulado */
                    foreach (var produto in itensAgrupar)
                    {
                        // Items of the group are fetched again from the current item list and
                        // sorted by order then order item, so the first in that order becomes the
                        // line that receives the totals.
                        itensProduto = (from x in carga.Itens
                                        where (x.CodigoProduto == produto.Key.CodigoProduto
                                            && x.NumeroCarga == produto.Key.NumeroCarga
                                            && x.NumeroPedido == produto.Key.NumeroPedido
                                            && x.TipoEntrega == produto.Key.TipoEntrega
                                            && x.Encomenda == produto.Key.Encomenda
                                            && x.FilialRetirada.Codigo == produto.Key.CodigoFilialRetirada)
                                        select x).OrderBy(x => x.NumeroPedido).ThenBy(x => x.ItemPedido).ToList();

                        foreach (ItemCargaIntegracaoProdutoAgrupadoContract item in itensProduto)
                        {
                            // Items with the same CodigoItem as the first are skipped, so they are
                            // neither summed nor removed. Example: quantities 1 and 2 with prices
                            // 10 and 20 become one line with quantity 3 and price 30; Preco is
                            // summed, not averaged.
                            if (item.CodigoItem != itensProduto[0].CodigoItem)
                            {
                                itensProduto[0].Quantidade += item.Quantidade;
                                itensProduto[0].Preco += item.Preco;
                                itensProduto[0].Peso += item.Peso;
                                foreach (LoteItemIntegracaoContract lote in item.Lotes)
                                {
                                    itensProduto[0].Lotes.Add(lote);
                                }

                                // The merged item is removed from the load by CodigoItem;
                                // iterating the separate itensProduto list keeps this removal from
                                // disturbing the loop.
                                indiceItemApagar = carga.Itens.FindIndex(x => x.CodigoItem == item.CodigoItem);
                                if (indiceItemApagar > -1)
                                    carga.Itens.RemoveAt(indiceItemApagar);
                            }

                        }
                    }

                    retorno.Add(carga);
                }
            }

            // Built for every call, so an empty query result gives an empty list with the original
            // paging data.
            PageMessage<CargaIntegracaoProdutoAgrupadoContract> response = new PageMessage<CargaIntegracaoProdutoAgrupadoContract>(
                                                                        resultado.StartIndex,
                                                                        resultado.PageSize,
                                                                        resultado.RowsCount,
                                                                        retorno,
                                                                        resultado.ActualPage);

            if (oidIntegracao > 0)
            {
                // Control rows are recorded from the ungrouped query result, so the keys depend
                // only on load and order numbers, not on the merging.
                GravarControleIntegracaoCargasAguardandoConferencia(resultado.Entities, oidIntegracao.Value);
            }

            return response;
        }

        [TransactionAttribute(System.Data.IsolationLevel.ReadUncommitted)]
        private void GravarControleIntegracaoCargasAguardandoConferencia(IList<CargaIntegracaoContract> cargas, int oidIntegracao)
        {
            foreach (CargaIntegracaoContract carga in cargas)
            {
                List<int> pedidos;

                //Logo, somente quando for JetEntrega (aguardando conferencia por pedido) passar o controle com o numero do pedido
                if (oidIntegracao == (int)TipoIntegracaoSistema.WmsDelage)
                    pedidos = carga.Itens.GroupBy(x => x.NumeroPedido).Select(x => x.Key).ToList();
                else
                {
                    pedidos = new List<int>();
                    pedidos.Add(0);
                }

                //Gravar a integração com a chave de carga e número do pedido
                foreach (int n in pedidos)
                {
                    // The 0 placeholder becomes an empty related key, so non-order rows are looked
                    // up and saved with ChavePrimariaRelacionada empty.
                    string numeroPedido = n > 0 ? n.ToString() : string.Empty;

                    // The contract serves as the lookup key and as the source of values;
                    // IdTipoErro is not set here, so the default of its type is written.
                    ControleIntegracaoContract controleIntegracao = new ControleIntegracaoContract
                    {
                        OidIntegracao = oidIntegracao,
                        OidOperacao = (int)OperacaoIntegracaoSistema.ConferenciaPedidoVenda,
                        OidStatus = (int)SituacaoIntegracaoSistema.PendenteEnvio,
                        ChavePrimaria = carga.NumeroCarga.ToString(),
                        ChavePrimariaRelacionada = numeroPedido,
                        Observacao = string.Empty
                    };

                    // An existing row with the same key is reused, so repeated calls for the same
                    // page update status instead of adding duplicates.
                    ControleIntegracao controle = ControleIntegracaoData.Repository.ObterPelaChave(controleIntegracao);

                    if (controle == null)
                    {
                        // Only new rows get identity fields and DataOperacao; an existing row
                        // keeps its original operation date.
                        controle = new ControleIntegracao();
                        controle.OidIntegracao = controleIntegracao.OidIntegracao;
                        controle.ChavePrimaria = controleIntegracao.ChavePrimaria;
                        controle.ChavePrimariaRelacionada = controleIntegracao.ChavePrimariaRelacionada;
                        controle.OidOperacao = controleIntegracao.OidOperacao;
                        controle.DataOperacao = DateTime.Now;
                    }

                    //Grava só o status e não retorna nada, será atualizado na volta a chave primaria
                    controle.OidStatus = controleIntegracao.OidStatus;
                    controle.IdTipoErro = controleIntegracao.IdTipoErro;
                    controle.Observacao = controleIntegracao.Observacao;
                    // The status date is reset on every call, so re-listing a load marks it
                    // pending again with a fresh timestamp.
                    controle.DataStatus = DateTime.Now;

                    // Each row is saved individually inside the loop and the saved entity is
                    // logged as JSON.
                    controle.SaveOrUpdate();
                    LogHelper.Performance<OrcamentoService>("Ficha 402122 ==>GravarControleIntegracaoCargasAguardandoConferencia - controleIntegracao =" + JsonConvert.SerializeObject(controle), true);


                }
            }
        }

        #endregion

    }
}
