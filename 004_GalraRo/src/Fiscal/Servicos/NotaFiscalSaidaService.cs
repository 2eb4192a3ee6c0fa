/*
 * Answers per-call WCF queries about outgoing invoices, loading entities through the static
 * DomainBaseRepository accessors and turning them into contracts with Transform or TransformList.
 * Most methods run in read-only ReadUncommitted transactions, and each handles a missing invoice
 * in its own way: an exception, an empty list or a null result. ObterNotasAutorizadasPelaSefaz is
 * the only path that writes. When an integration id is given and the page has entities, it saves a
 * ControleIntegracao for each order number that has no control for the fixed operation value yet.
 * Filters and results are serialized to JSON and logged at each step through
 * LogHelper.Performance.
 */
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Core.Logging;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Entities.Integracao;
using GalraRo.Entidades.Fiscal.NotaFiscal.Saida;
using GalraRo.Entidades.Financeiro;
using GalraRo.Entidades.Produto.Lote;
using GalraRo.Fiscal.Contratos.NotaFiscal.Saida;
using GalraRo.Integracao.Contratos;
using GalraRo.Repositorios.Fiscal.NotaFiscal.Saida;
using GalraRo.Repositorios.Integracao;
using GalraRo.Repositorios.Produto.Lote;
using GalraRo.Spring.Data;
using Newtonsoft.Json;
using Spring.Transaction.Interceptor;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using Entity = GalraRo.Entidades.Transporte;

namespace GalraRo.Fiscal.Servicos
{
    /// <summary>
    /// Serviço para Nota fiscal saída
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, AddressFilterMode = AddressFilterMode.Any)]
    public partial class NotaFiscalSaidaService : INotaFiscalSaidaService
    {
        /// <summary>
        /// Lista contas a receber
        /// </summary>
        /// <param name="codigoNotaFiscal"></param>
        /// <returns></returns>
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public IList<ContaReceberNotaFiscalSaidaContract> ListarContasReceber(int codigoNotaFiscal)
        {
            var notaFiscal = DomainBaseRepository<NotaFiscalSaida, INotaFiscalSaidaRepository>.Repository.Get(codigoNotaFiscal);
            // A missing invoice is an error here, while ListarItens and ObterEntrega return null
            // for the same case.
            if (notaFiscal == null) throw new DomainLayerException($"Nota fiscal com o código {codigoNotaFiscal} não encontrada");

            // The list always exists, so a caller gets an empty list and never null when the
            // invoice has no receivables.
            List<ContaReceberNotaFiscalSaidaContract> contas = new List<ContaReceberNotaFiscalSaidaContract>();

            // The three sources are appended in a fixed order: invoice receivables, then sale
            // receivables, then sale cash entries. For example, 2 invoice receivables, 1 sale
            // receivable and 0 cash entries give 3 contracts in that order.
            if (notaFiscal.ContasReceber != null && notaFiscal.ContasReceber.Any())
                contas.AddRange(notaFiscal.ContasReceber.TransformList<ContaReceberNotaFiscalSaidaContract>());

            // Venda may be null, and the null-conditional skips both sale sources in that case.
            if (notaFiscal.Venda?.ContasReceber != null && notaFiscal.Venda.ContasReceber.Any())
                contas.AddRange(notaFiscal.Venda.ContasReceber.TransformList<ContaReceberNotaFiscalSaidaContract>());

            if (notaFiscal.Venda?.LancamentosCaixa != null && notaFiscal.Venda.LancamentosCaixa.Any())
                contas.AddRange(notaFiscal.Venda.LancamentosCaixa.TransformList<ContaReceberNotaFiscalSaidaContract>());
            return contas;
        }

        /// <summary>
        /// Lista históricos de expedição
        /// </summary>
        /// <param name="codigoNotaFiscal"></param>
        /// <returns></returns>
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public IList<HistoricoExpedicaoNotaFiscalSaidaContract> ListarHistoricoExpedicao(int codigoNotaFiscal)
        {
            var notaFiscal = DomainBaseRepository<NotaFiscalSaida, INotaFiscalSaidaRepository>.Repository.Get(codigoNotaFiscal);
            // A missing invoice and an invoice with an empty history both raise the same not-found
            // exception.
            if (notaFiscal?.HistoricoExpedicoes == null || !notaFiscal.HistoricoExpedicoes.Any()) throw new RegisterNotFoundException();

            return notaFiscal.HistoricoExpedicoes.TransformList<HistoricoExpedicaoNotaFiscalSaidaContract>();
        }

        /// <summary>
        /// Lista itens
        /// </summary>
        /// <param name="codigoNotaFiscal"></param>
        /// <returns></returns>
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public IList<ItemNotaFiscalSaidaContract> ListarItens(int codigoNotaFiscal)
        {
            var notaFiscal = DomainBaseRepository<NotaFiscalSaida, INotaFiscalSaidaRepository>.Repository.Get(codigoNotaFiscal);
            // Returns null when either the invoice or its item collection is null.
            return notaFiscal?.Itens?.TransformList<ItemNotaFiscalSaidaContract>();
        }

        /// <summary>
        /// Lista lotes
        /// </summary>
        /// <param name="codigoNotaFiscal"></param>
        /// <returns></returns>
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public IList<LoteItemNotaFiscalSaidaContract> ListarLotes(int codigoNotaFiscal)
        {
            // Batches are read by invoice code through the batch repository, not through the
            // invoice entity.
            IList<SaidaLoteProduto> item = DomainBaseRepository<SaidaLoteProduto, ISaidaLoteProdutoRepository>.Repository.ListarPorNotaFiscal(codigoNotaFiscal);
            return item?.TransformList<LoteItemNotaFiscalSaidaContract>();
        }

        /// <summary>
        /// Lista notas fiscais do pedido
        /// </summary>
        /// <param name="numeroPedido"></param>
        /// <returns></returns>
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public IList<NotaFiscalSaidaContract> ListarNotasFiscaisPedido(int numeroPedido)
        {
            var notas = DomainBaseRepository<NotaFiscalSaida, INotaFiscalSaidaRepository>.Repository.ListarPorPedido(numeroPedido);
            // Null from the repository passes through as null.
            return notas?.TransformList<NotaFiscalSaidaContract>();
        }

        /// <summary>
        /// Obtém entrega
        /// </summary>
        /// <param name="codigoNotaFiscal"></param>
        /// <returns></returns>
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public EntregaNotaFiscalSaidaContract ObterEntrega(int codigoNotaFiscal)
        {
            var nota = DomainBaseRepository<NotaFiscalSaida, INotaFiscalSaidaRepository>.Repository.Get(codigoNotaFiscal);
            return nota?.Transform<EntregaNotaFiscalSaidaContract>();
        }

        /// <summary>
        /// Unlike the other queries, this method runs in a read-write transaction. The control
        /// writes made by the private method run inside it.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted)]
        public PageMessage<NotaFiscalSaidaIntegracaoContract> ObterNotasAutorizadasPelaSefaz(FiltrosDocumentoSaidaContract filtros)
        {
            LogHelper.Performance<NotaFiscalSaidaService>($"Ficha:402563 INICIO - ObterNotasAutorizadasPelaSefaz ==> filtros {JsonConvert.SerializeObject(filtros)}", true);

            // The repository already returns the contract page, so no Transform is needed here.
            var result = DomainBaseRepository<NotaFiscalSaida, INotaFiscalSaidaRepository>.Repository
                .ObterNotasAutorizadasPelaSefazParaIntegracao(filtros);

            // The result is checked for null around logging and in the condition below.
            if (result != null)
                LogHelper.Performance<NotaFiscalSaidaService>($"Ficha:402563 1 - ObterNotasAutorizadasPelaSefaz ==> filtros {JsonConvert.SerializeObject(result)}", true);

            // Control records are written only when the caller passes an integration id and the
            // page holds at least one entity. Otherwise the query only reads and logs.
            if (filtros.OidIntegracao.HasValue
                && result?.HasEntities == true
                && result.Entities.Count() > 0)
            {
                LogHelper.Performance<NotaFiscalSaidaService>($"Ficha:402563 2 - Antes _GravarControleIntegracaoNotasAutorizadasPelaSefaz", true);
                // The writes run before the result is returned, inside this method's read-write
                // transaction.
                _GravarControleIntegracaoNotasAutorizadasPelaSefaz(filtros.OidIntegracao.Value, result.Entities);
                LogHelper.Performance<NotaFiscalSaidaService>($"Ficha:402563 3 - Apos _GravarControleIntegracaoNotasAutorizadasPelaSefaz", true);
            }

            // The page is logged a second time after the control records are written.
            if (result != null)
                LogHelper.Performance<NotaFiscalSaidaService>($"Ficha:402563-wms-ObterNotasAutorizadasPelaSefaz ==> {JsonConvert.SerializeObject(result)}", true);


            LogHelper.Performance<NotaFiscalSaidaService>($"Ficha:402563-wms- 4  FIM ObterNotasAutorizadasPelaSefaz", true);
            return result;
        }

        [Transaction(IsolationLevel.ReadUncommitted)]
        private void _GravarControleIntegracaoNotasAutorizadasPelaSefaz(int oidIntegracao, IList<NotaFiscalSaidaIntegracaoContract> notas)
        {
            // Each order number is turned into the same string form that is stored later in
            // ChavePrimaria, so the lookup keys match the saved keys.
            var chaves = notas.Select(x => x.NumeroOrdem.ToString()).ToArray();
            // The existing controls are loaded once for all keys before the loop, which avoids one
            // query per invoice.
            var controles = DomainBaseRepository<ControleIntegracao, IControleIntegracaoRepository>.Repository.ObterListaPorChavePrimaria(oidIntegracao, chaves, true);

            foreach (var nota in notas)
            {
                // A new control is skipped only when a control already exists with the same key
                // and the fixed operation value. For example, with order numbers 10 and 11 and an
                // existing control for "10" under that operation, only "11" gets a new record.
                if (controles.FirstOrDefault(x => x.ChavePrimaria == nota.NumeroOrdem.ToString() && x.OidOperacao == 38656) == null)
                {
                    // Each new control starts with fixed operation and status values, no error
                    // type and an empty note. It links the order number to the invoice number.
                    var controle = new ControleIntegracao()
                    {
                        OidIntegracao = oidIntegracao,
                        OidOperacao = 38656,
                        OidStatus = 38618,
                        ChavePrimaria = nota.NumeroOrdem.ToString(),
                        ChavePrimariaRelacionada = nota.NumeroNota,
                        DataOperacao = DateTime.Now,
                        DataStatus = DateTime.Now,
                        IdTipoErro = 0,
                        Observacao = string.Empty
                    };
                    // Called before SaveOrUpdate, so whatever it adds to the control is present
                    // when the control is persisted.
                    controle.AdicionarHistorico();
                    controle.SaveOrUpdate();
                }
            }
        }

        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public PageMessage<NotaFiscalSaidaIntegracaoContract> ObterNotasCanceladasPelaSefaz(FiltrosDocumentoSaidaContract filtros)
        {
            // Converts the repository page to the contract page. Unlike the authorized-invoice
            // query, it writes no control records and keeps a read-only transaction.
            var result = DomainBaseRepository<NotaFiscalSaida, INotaFiscalSaidaRepository>.Repository
                .ObterNotasCanceladasPelaSefaz(filtros, true)
                .Transform<PageMessage<NotaFiscalSaidaIntegracaoContract>>();

            return result;
        }

        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public PageMessage<NotaFiscalSaidaIntegracaoContract> ObterNotasAguardandoConferencia(int numeroPagina, int tamanhoPagina, int? oidIntegracao, DateTime? dataInicial, DateTime? dataFinal)
        {
            var notas = DomainBaseRepository<NotaFiscalSaida, INotaFiscalSaidaRepository>.Repository
                .ObterNotasAguardandoConferencia(numeroPagina, tamanhoPagina, oidIntegracao, dataInicial, dataFinal, true);

            // The repository page may be null. In that case the result is null and is logged as a
            // serialized null.
            var result = notas?.Transform<PageMessage<NotaFiscalSaidaIntegracaoContract>>();
            LogHelper.Performance<NotaFiscalSaidaService>($"Ficha:402563-wms-ObterNotasAguardandoConferencia ==> {JsonConvert.SerializeObject(result)}", true);
            return result;
        }
    }
}
