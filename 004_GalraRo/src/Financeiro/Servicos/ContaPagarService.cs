/*
 * Handles a per-call service through which an external anticipation integration advances payable
 * bills, lists invoices eligible for it and reverses advances. GerarAntecipacaoOrdemPagamento
 * passes each requested item to ValidarDadosAntecipacao, which only collects messages and log
 * rows. When an item has no messages, GerarAntecipacaoCapital copies the bill with the early due
 * date and marks the original as consolidated. It also records any discount, links both bills in a
 * consolidation act and, when the supplier changes, posts a balancing ledger movement.
 * EstornarAntecipacaoPagamentoIntegracaoAntecipa checks each reversal request and hands the
 * consolidation act to EstornarConsolidacao, which restores the original bill and deletes what the
 * advance created. In both flows every request item gets its own result, and an empty message list
 * is the signal to go on.
 */
namespace GalraRo.Financeiro.Servicos
{
    using global::Common.Logging;
    using Core;
    using Core.Enums;
    using Core.Exceptions;
    using Core.Extensions;
    using Domain.Orcamento.Contracts.Integracao;
    using Domain.Orcamento.Entities.Integracao;
    using Entidades.Comum;
    using Entidades.Compra;
    using Entidades.Contabilidade;
    using Entidades.Financeiro;
    using Financeiro.Contratos;
    using Integracao.Repositorios;
    using NHibernate;
    using NHibernate.Linq;
    using Regras.Comum;
    using GalraRo.Repositorios.Comum;
    using GalraRo.Repositorios.Compra;
    using GalraRo.Repositorios.Contabilidade;
    using GalraRo.Repositorios.Integracao;
    using GalraRo.Repositorios.Financeiro;
    using GalraRo.Repositorios.Fornecedor;
    using Spring.Data;
    using global::Spring.Transaction.Interceptor;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using TipoDePessoa = GalraRo.Comum.CategoriaPessoa;
    using TipoDeStatus = GalraRo.Comum.CodigosSituacaoDocumentoFinanceiro;
    using System.ServiceModel;
    using SituacaoPrevisao = GalraRo.Comum.SituacaoPrevisao;

    /// <summary>
    /// PerCall gives every call a fresh instance, and AddressFilterMode.Any accepts messages
    /// whatever their To address. The class holds no fields, so all state lives in locals and in
    /// the repositories.
    /// </summary>
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class ContaPagarService : IContaPagarService
    {
        #region Members
        #endregion

        #region Methods

        /// <summary>
        /// Processes the items one at a time and returns one result per item, in input order. Each
        /// result starts with Success false. Invalid items are reported in their own result and do
        /// not stop the rest of the batch.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted)]
        public RetornoAntecipationPaymentOrderCapaContract GerarAntecipacaoOrdemPagamento(AntecipationPaymentOrderCapaContract antecipacaoFiltro)
        {
            // Only a missing request or an empty list makes the whole call fail. Problems with
            // single items are reported through their results instead.
            if (antecipacaoFiltro == null || antecipacaoFiltro.AntecipationPaymentOrders == null || antecipacaoFiltro.AntecipationPaymentOrders.Count == 0)
            {
                throw new DomainLayerException("Lista de antecipação não foi informada.");
            }

            // The two caches live for the whole batch and are keyed by buyer and supplier id.
            // Repeated ids then hit the repository once, so three items for buyer 120 cause a
            // single company lookup.
            Dictionary<int, bool> cacheEmpresas = new Dictionary<int, bool>();
            Dictionary<int, bool> cacheFornecedores = new Dictionary<int, bool>();

            RetornoAntecipationPaymentOrderCapaContract retorno = new RetornoAntecipationPaymentOrderCapaContract() { Antecipacoes = new List<RetornoAntecipationPaymentOrderListaContract>() };

            // Zero-based position of the item in the request. It is used only in the buyer error
            // text, for example "Posição: 0".
            int index = 0;
            foreach (AntecipationPaymentOrderListaContract antecipacao in antecipacaoFiltro.AntecipationPaymentOrders)
            {
                RetornoAntecipationPaymentOrderListaContract resultado = new RetornoAntecipationPaymentOrderListaContract()
                {
                    SupplierId = antecipacao.SupplierId,
                    PaymentInstallmentId = antecipacao.PaymentInstallmentId,
                    Success = false,
                    Messages = new List<MessageRetornoAntecipaContract>()
                };

                int oidFornecedor;
                ContaPagar contaPagar;
                // Validation does not throw on bad field values; it adds messages and log rows
                // instead. It always assigns both outputs, and contaPagar may come back null.
                ValidarDadosAntecipacao(cacheEmpresas, cacheFornecedores, index, antecipacao, resultado, out oidFornecedor, out contaPagar);

                //Antecipar
                if (resultado.Messages.Count == 0 && GerarAntecipacaoCapital(contaPagar, antecipacao, oidFornecedor, int.Parse(antecipacao.BuyerId)))
                {
                    // GerarAntecipacaoCapital either returns true or throws, so reaching this line
                    // means the advance was written.
                    resultado.AdicionarMensagem("1", "Antecipação realizada com sucesso");
                    resultado.Success = true;
                }

                // Failed items are added too, so the caller can match each result to its request
                // by position or by SupplierId and PaymentInstallmentId.
                retorno.Antecipacoes.Add(resultado);

                index++;
            }

            return retorno;
        }

        /// <summary>
        /// Runs every check in sequence with no early return, so one item can gather several
        /// messages. Each message is also written to LogAntecipacao under the bill oid, which is 0
        /// when PaymentInstallmentId did not parse. The caller reads only whether
        /// resultado.Messages ended up empty.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted)]
        private static void ValidarDadosAntecipacao(Dictionary<int, bool> cacheEmpresas, Dictionary<int, bool> cacheFornecedores, int index, AntecipationPaymentOrderListaContract antecipacao, RetornoAntecipationPaymentOrderListaContract resultado, out int oidFornecedor, out ContaPagar contaPagar)
        {
            int oidCapitalSourceId = 0, oidSupplierId = 0;

            // Capital is treated as own when CapitalSourceId is blank or parses to a number up to
            // 7. For example, "" and "5" give true, while "250" and "abc" give false; "abc" is
            // rejected further down.
            bool capitalProprio = string.IsNullOrEmpty(antecipacao.CapitalSourceId?.Trim()) || (int.TryParse(antecipacao.CapitalSourceId, out oidCapitalSourceId) && oidCapitalSourceId <= 7);

            int oid = 0;
            // The bill id must parse to an int greater than 7, so "7", "-3" and "x1" are rejected.
            // oid keeps the parsed value, or 0 when TryParse fails, and the log is written under
            // that value.
            if (string.IsNullOrWhiteSpace(antecipacao.PaymentInstallmentId) || string.IsNullOrEmpty(antecipacao.PaymentInstallmentId) || !int.TryParse(antecipacao.PaymentInstallmentId, out oid) || oid <= 7)
            {
                resultado.AdicionarMensagem("xxxx", $"Não foi possível converter \"PaymentInstallmentId\" [{antecipacao.PaymentInstallmentId}] para oid Conta a Pagar");
                DomainBaseRepository<LogAntecipacao, ILogAntecipacaoRepository>.Repository.GravarLog(oid, $"Não foi possível converter \"PaymentInstallmentId\" [{antecipacao.PaymentInstallmentId}] para oid Conta a Pagar", oidMovimento: 7, oidConta2: 7, oidCapital: 7, capitalProprio: capitalProprio, valor: antecipacao.DiscountAmount);
            }

            int oidBuyerId = 0;
            // Same rule for the buyer, which is the company that owes the bill. oidBuyerId is
            // later used as a cache key even when it failed to parse.
            if (string.IsNullOrWhiteSpace(antecipacao.BuyerId) || string.IsNullOrEmpty(antecipacao.BuyerId) || !int.TryParse(antecipacao.BuyerId, out oidBuyerId) || oidBuyerId <= 7)
            {
                resultado.AdicionarMensagem("xxxx", $"Posição: {index} - Não foi possível converter \"buyerId\" [{antecipacao.BuyerId}] para oidEmpresa");
                DomainBaseRepository<LogAntecipacao, ILogAntecipacaoRepository>.Repository.GravarLog(oid, $"Posição: {index} - Não foi possível converter \"buyerId\" [{antecipacao.BuyerId}] para oidEmpresa", oidMovimento: oidBuyerId, oidConta2: 7, oidCapital: 7, capitalProprio: capitalProprio, valor: antecipacao.DiscountAmount);
            }

            oidSupplierId = 0;
            // Same rule for the supplier of the original bill.
            if (string.IsNullOrWhiteSpace(antecipacao.SupplierId) || string.IsNullOrEmpty(antecipacao.SupplierId) || !int.TryParse(antecipacao.SupplierId, out oidSupplierId) || oidSupplierId <= 7)
            {
                resultado.AdicionarMensagem("xxxx", $"Não foi possível converter \"SupplierId\" [{antecipacao.SupplierId}] para oidFornecedor");
                DomainBaseRepository<LogAntecipacao, ILogAntecipacaoRepository>.Repository.GravarLog(oid, $"Não foi possível converter \"SupplierId\" [{antecipacao.SupplierId}] para oidFornecedor", oidMovimento: oidBuyerId, oidConta2: 7, oidCapital: 7, capitalProprio: capitalProprio, valor: antecipacao.DiscountAmount);
            }

            // A blank capital source is allowed. A filled one must be a number greater than 7 and
            // a person classified as a supplier.
            if (!string.IsNullOrEmpty(antecipacao.CapitalSourceId?.Trim()))
            {
                if (!int.TryParse(antecipacao.CapitalSourceId, out oidCapitalSourceId) || oidCapitalSourceId <= 7)
                {
                    resultado.AdicionarMensagem("xxxx", $"\"CapitalSourceId\" [{antecipacao.CapitalSourceId}] inválido, esperado vazio ou OID do fornecedor bancário");
                    DomainBaseRepository<LogAntecipacao, ILogAntecipacaoRepository>.Repository.GravarLog(oid, $"\"CapitalSourceId\" [{antecipacao.CapitalSourceId}] inválido, esperado vazio ou OID do fornecedor bancário", oidMovimento: oidBuyerId, oidConta2: oid, oidCapital: oidSupplierId, capitalProprio: capitalProprio, valor: antecipacao.DiscountAmount);
                }
                else
                {
                    Pessoa pessoaFornecedor = DomainBaseRepository<Pessoa, IPessoaRepository>.Repository.ObterPorClassificacao(oidCapitalSourceId, (int)TipoDePessoa.Fornecedor);
                    if (pessoaFornecedor == null)
                    {
                        resultado.AdicionarMensagem("xxxx", $"Não existe Fornecedor com ID [{oidCapitalSourceId}] (CapitalSourceId).");
                        DomainBaseRepository<LogAntecipacao, ILogAntecipacaoRepository>.Repository.GravarLog(oid, $"Não existe Fornecedor com ID [{oidCapitalSourceId}] (CapitalSourceId).", oidMovimento: oidBuyerId, oidConta2: oidSupplierId, oidCapital: 7, capitalProprio: capitalProprio, valor: antecipacao.DiscountAmount);
                    }
                }
            }

            // With own capital the advance stays with the bill's supplier; otherwise it goes to
            // the capital source. For example, SupplierId "300" with a blank CapitalSourceId gives
            // 300, and with CapitalSourceId "450" it gives 450.
            oidFornecedor = capitalProprio ? oidSupplierId : oidCapitalSourceId;

            bool exiteEmpresa;
            // Negative results are cached too, so an unknown buyer, or key 0 from an unparsable
            // id, is looked up only once per batch.
            if (!cacheEmpresas.TryGetValue(oidBuyerId, out exiteEmpresa))
            {
                exiteEmpresa = DomainBaseRepository<Pessoa, IPessoaRepository>.Repository.ObterPorClassificacao(oidBuyerId, (int)TipoDePessoa.Empresa) != null;

                cacheEmpresas.Add(oidBuyerId, exiteEmpresa);
            }

            if (!exiteEmpresa)
            {
                resultado.AdicionarMensagem("xxx", $"Não foi possível converter \"buyerId\" [{antecipacao.BuyerId}] para oidFilial valida.");
                DomainBaseRepository<LogAntecipacao, ILogAntecipacaoRepository>.Repository.GravarLog(oid, $"Não foi possível converter \"buyerId\" [{antecipacao.BuyerId}] para oidEmpresa valida.", oidMovimento: oidBuyerId, oidConta2: oidSupplierId, oidCapital: oidFornecedor, capitalProprio: capitalProprio, valor: antecipacao.DiscountAmount);
            }

            bool fornExiste;
            // The parameter is read only when the supplier is not cached and exists. If it does
            // not exist, fornExiste stays false from TryGetValue and nothing is cached. A cached
            // supplier reuses its earlier flag. For example, supplier 300 with parameter "S"
            // caches true, and with "N" it caches false.
            if (!cacheFornecedores.TryGetValue(oidSupplierId, out fornExiste) && DomainBaseNoRules<Entidades.Fornecedor.Fornecedor, IFornecedorRepository>.Repository.VerificarFornecedorExiste(oidSupplierId))
            {
                fornExiste = DomainBase<Parametro, IParametroRepository, IParametroRules>.Repository.ObterParametro("UTILIZA_INTEGRACAO_ANTECIPA", oidSupplierId) == "S";

                cacheFornecedores.Add(oidSupplierId, fornExiste);
            }

            // One failed condition produces two messages and two log rows, covering both a missing
            // supplier and the parameter being off.
            if (!fornExiste)
            {
                resultado.AdicionarMensagem("1", "Fornecedor não localizado/Encontrado no ERP");
                resultado.AdicionarMensagem("xxxx", "Fornecedor nao encontrado ou não está com o parametro \"Utiliza integração com Antecipa?\" ativado");
                DomainBaseRepository<LogAntecipacao, ILogAntecipacaoRepository>.Repository.GravarLog(oid, "Fornecedor não localizado/Encontrado no ERP", oidMovimento: oidBuyerId, oidConta2: oidSupplierId, oidCapital: oidFornecedor, capitalProprio: capitalProprio, valor: antecipacao.DiscountAmount);
                DomainBaseRepository<LogAntecipacao, ILogAntecipacaoRepository>.Repository.GravarLog(oid, "Fornecedor nao encontrado ou não está com o parametro \"Utiliza integração com Antecipa?\" ativado", oidMovimento: oidBuyerId, oidConta2: oidSupplierId, oidCapital: oidFornecedor, capitalProprio: capitalProprio, valor: antecipacao.DiscountAmount);
            }

            // DateTime.MinValue is the default of an unset date, so it is treated as a missing
            // EarlyDueDate.
            if (antecipacao.EarlyDueDate == DateTime.MinValue)
            {
                resultado.AdicionarMensagem("xxxx", "\"EarlyDueDate\" inválido");
                DomainBaseRepository<LogAntecipacao, ILogAntecipacaoRepository>.Repository.GravarLog(oid, "\"EarlyDueDate\" inválido", oidMovimento: oidBuyerId, oidConta2: oidSupplierId, oidCapital: oidFornecedor, capitalProprio: capitalProprio, valor: antecipacao.DiscountAmount);
            }

            // Compares dates only, ignoring time, so an early date equal to the original due date
            // is accepted.
            if (antecipacao.EarlyDueDate.Date > antecipacao.OriginalDueDate.Date)
            {
                resultado.AdicionarMensagem("xxxx", $"\"EarlyDueDate\" [{antecipacao.EarlyDueDate.Date.ToString("dd/MM/yyyy")}] é maior que \"OriginalDueDate\" [{antecipacao.OriginalDueDate.Date.ToString("dd/MM/yyyy")}]");
                DomainBaseRepository<LogAntecipacao, ILogAntecipacaoRepository>.Repository.GravarLog(oid, $"\"EarlyDueDate\" [{antecipacao.EarlyDueDate.Date.ToString("dd/MM/yyyy")}] é maior que \"OriginalDueDate\" [{antecipacao.OriginalDueDate.Date.ToString("dd/MM/yyyy")}]", oidMovimento: oidBuyerId, oidConta2: oidSupplierId, oidCapital: oidFornecedor, capitalProprio: capitalProprio, valor: antecipacao.DiscountAmount);
            }

            // This log row is written without a valor argument, unlike the others.
            if (oidCapitalSourceId > 7 && DomainBaseRepository<Pessoa, IPessoaRepository>.Repository.ObterPorClassificacao(oidCapitalSourceId, (int)TipoDePessoa.Fornecedor) == null)
            {
                resultado.AdicionarMensagem("xxxx", $"Não existe Fornecedor com ID [{oidCapitalSourceId}] (CapitalSourceId).");
                DomainBaseRepository<LogAntecipacao, ILogAntecipacaoRepository>.Repository.GravarLog(oid, $"Não existe Fornecedor com ID [{oidCapitalSourceId}] (CapitalSourceId).", oidMovimento: oidBuyerId, oidConta2: oidSupplierId, oidCapital: oidFornecedor, capitalProprio: capitalProprio);
            }

            // Loads the bill by the parsed oid. The checks below depend on it being found.
            contaPagar = DomainBaseRepository<ContaPagar, IContaPagarRepository>.Repository.Obter(oid, false);

            // The bill must exist, carry the requested oid and belong to the buyer through
            // Destinatario.Item.Escopo. Otherwise code "2" is added and every remaining bill check
            // is skipped.
            if (contaPagar == null || contaPagar.Oid != oid || contaPagar.Destinatario.Item.Escopo != oidBuyerId)
            {
                resultado.AdicionarMensagem("2", "Título não localizado no ERP");
                DomainBaseRepository<LogAntecipacao, ILogAntecipacaoRepository>.Repository.GravarLog(oid, "Título não localizado no ERP", oidMovimento: oidBuyerId, oidConta2: oidSupplierId, oidCapital: oidFornecedor, capitalProprio: capitalProprio, valor: antecipacao.DiscountAmount);
            }
            else
            {
                // Only the first matching reason in this chain is reported: paid gives "4",
                // cancelled gives "5", then a bill in a payment bordero, then an already
                // consolidated forecast, then anything not open and confirmed.
                if (contaPagar.CodigoSituacao == (int)TipoDeStatus.Pago)
                {
                    resultado.AdicionarMensagem("4", "Título está pago - Não pode ser antecipado");
                    DomainBaseRepository<LogAntecipacao, ILogAntecipacaoRepository>.Repository.GravarLog(oid, "Título está pago - Não pode ser antecipado", oidMovimento: oidBuyerId, oidConta2: contaPagar.CodigoFornecedor, oidCapital: oidFornecedor, capitalProprio: capitalProprio, valor: antecipacao.DiscountAmount);
                }
                else if (contaPagar.CodigoSituacao == (int)TipoDeStatus.Cancelado)
                {
                    resultado.AdicionarMensagem("5", "Título está Cancelado - Não pode ser antecipado");
                    DomainBaseRepository<LogAntecipacao, ILogAntecipacaoRepository>.Repository.GravarLog(oid, "Título está Cancelado - Não pode ser antecipado", oidMovimento: oidBuyerId, oidConta2: contaPagar.CodigoFornecedor, oidCapital: oidFornecedor, capitalProprio: capitalProprio, valor: antecipacao.DiscountAmount);
                }
                else if (contaPagar.OidGrupoDeBorderoAPagar > 7)
                {
                    resultado.AdicionarMensagem("3", "Título está em borderô de pagamento - Não pode ser antecipado");
                    DomainBaseRepository<LogAntecipacao, ILogAntecipacaoRepository>.Repository.GravarLog(oid, "Título está em borderô de pagamento - Não pode ser antecipado", oidMovimento: oidBuyerId, oidConta2: contaPagar.CodigoFornecedor, oidCapital: oidFornecedor, capitalProprio: capitalProprio, valor: antecipacao.DiscountAmount);
                }
                else if (contaPagar.CodigoSituacaoPrevisao == int.Parse(SituacaoPrevisao.Consolidado.GetItemValue()))
                {
                    resultado.AdicionarMensagem("xxx", $"Conta a Pagar com \"PaymentInstallmentId\" [{antecipacao.PaymentInstallmentId}] já está como Consolidado");
                    DomainBaseRepository<LogAntecipacao, ILogAntecipacaoRepository>.Repository.GravarLog(oid, $"Conta a Pagar com \"PaymentInstallmentId\" [{antecipacao.PaymentInstallmentId}] já está como Consolidado", oidMovimento: oidBuyerId, oidConta2: contaPagar.CodigoFornecedor, oidCapital: oidFornecedor, capitalProprio: capitalProprio, valor: antecipacao.DiscountAmount);
                }
                else if (!(contaPagar.CodigoSituacao == (int)TipoDeStatus.EmAberto && contaPagar.CodigoSituacaoPrevisao == int.Parse(SituacaoPrevisao.Confirmado.GetItemValue())) || contaPagar.OidGrupoDeBorderoAPagar > 7)
                {
                    resultado.AdicionarMensagem("xxxx", $"Conta a Pagar com \"PaymentInstallmentId\" [{antecipacao.PaymentInstallmentId}] não poderá ser Antecipado (não está Em aberto ou Não esta Confirmado ou Faz parte de um borderô)");
                    DomainBaseRepository<LogAntecipacao, ILogAntecipacaoRepository>.Repository.GravarLog(oid, $"Conta a Pagar com \"PaymentInstallmentId\" [{antecipacao.PaymentInstallmentId}] não poderá ser Antecipado (não está Em aberto ou Não esta Confirmado ou Faz parte de um borderô)", oidMovimento: oidBuyerId, oidConta2: contaPagar.CodigoFornecedor, oidCapital: oidFornecedor, capitalProprio: capitalProprio, valor: antecipacao.DiscountAmount);
                }

                // These comparisons run whatever the status chain found. The value must match
                // exactly as a decimal, so 1500.00 against 1499.99 is rejected.
                if (contaPagar.Valor != antecipacao.OriginalNetValue)
                {
                    resultado.AdicionarMensagem("xxxx", $"Valor do Conta a Pagar [{contaPagar.Valor}] com \"PaymentInstallmentId\" [{antecipacao.PaymentInstallmentId}] diferente do informado [{antecipacao.OriginalNetValue}]");
                    DomainBaseRepository<LogAntecipacao, ILogAntecipacaoRepository>.Repository.GravarLog(oid, $"Valor do Conta a Pagar [{contaPagar.Valor}] com \"PaymentInstallmentId\" [{antecipacao.PaymentInstallmentId}] diferente do informado [{antecipacao.OriginalNetValue}]", oidMovimento: oidBuyerId, oidConta2: contaPagar.CodigoFornecedor, oidCapital: oidFornecedor, capitalProprio: capitalProprio, valor: antecipacao.DiscountAmount);
                }

                // Due dates are compared by date only.
                if (contaPagar.DataVencimento.Date != antecipacao.OriginalDueDate.Date)
                {
                    resultado.AdicionarMensagem("xxxx", $"Vencimento do Conta a Pagar  [{contaPagar.DataVencimento.Date.ToString("dd/MM/yyyy")}] com \"PaymentInstallmentId\" [{antecipacao.PaymentInstallmentId}] diferente do informado [{antecipacao.OriginalDueDate.Date.ToString("dd/MM/yyyy")}]");
                    DomainBaseRepository<LogAntecipacao, ILogAntecipacaoRepository>.Repository.GravarLog(oid, $"Vencimento do Conta a Pagar  [{contaPagar.DataVencimento.Date.ToString("dd/MM/yyyy")}] com \"PaymentInstallmentId\" [{antecipacao.PaymentInstallmentId}] diferente do informado [{antecipacao.OriginalDueDate.Date.ToString("dd/MM/yyyy")}]", oidMovimento: oidBuyerId, oidConta2: contaPagar.CodigoFornecedor, oidCapital: oidFornecedor, capitalProprio: capitalProprio, valor: antecipacao.DiscountAmount);
                }

                // The bill's supplier must be the SupplierId from the request. Because
                // oidFornecedor may be the capital source, this check uses oidSupplierId.
                if (contaPagar.CodigoFornecedor != oidSupplierId)
                {
                    resultado.AdicionarMensagem("xxx", $"Oid do Fornecedor do Conta a Pagar  [{contaPagar.CodigoFornecedor}] com \"PaymentInstallmentId\" [{antecipacao.PaymentInstallmentId}] diferente do informado \"SupplierId\" [{antecipacao.SupplierId}]");
                    DomainBaseRepository<LogAntecipacao, ILogAntecipacaoRepository>.Repository.GravarLog(oid, $"Oid do Fornecedor do Conta a Pagar  [{contaPagar.CodigoFornecedor}] com \"PaymentInstallmentId\" [{antecipacao.PaymentInstallmentId}] diferente do informado \"SupplierId\" [{antecipacao.SupplierId}]", oidMovimento: oidBuyerId, oidConta2: contaPagar.CodigoFornecedor, oidCapital: oidFornecedor, capitalProprio: capitalProprio, valor: antecipacao.DiscountAmount);
                }

                // For third-party capital, the capital source needs bank name, branch and account,
                // read as text additives of oidFornecedor. A null or empty value for any of them
                // fails the check.
                if (!capitalProprio)
                {
                    string bankName = DomainBaseRepository<Aditivo, IAditivoRepository>.Repository.ObterValorTexto(oidFornecedor, 16985);
                    string bankBranch = DomainBaseRepository<Aditivo, IAditivoRepository>.Repository.ObterValorTexto(oidFornecedor, 16984);
                    string bankAccount = DomainBaseRepository<Aditivo, IAditivoRepository>.Repository.ObterValorTexto(oidFornecedor, 16983);

                    if (string.IsNullOrEmpty(bankName) || string.IsNullOrEmpty(bankBranch) || string.IsNullOrEmpty(bankAccount))
                    {
                        resultado.AdicionarMensagem("xxxx", $"CapitalSourceId\"  [{oidFornecedor}] não possui dados bancários");
                        DomainBaseRepository<LogAntecipacao, ILogAntecipacaoRepository>.Repository.GravarLog(oid, $"CapitalSourceId\"  [{oidFornecedor}] não possui dados bancários", oidMovimento: oidBuyerId, oidConta2: contaPagar.CodigoFornecedor, oidCapital: oidFornecedor, capitalProprio: capitalProprio, valor: antecipacao.DiscountAmount);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the advance step by step and flushes each entity right after saving it, so its
        /// generated oid can be used by the next step. It recomputes capitalProprio with the same
        /// rule as validation. It returns true whenever it finishes; failures surface as
        /// exceptions.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted)]
        private bool GerarAntecipacaoCapital(ContaPagar contaPagar, AntecipationPaymentOrderListaContract antecipacao, int oidFornecedor, int oidEmpresa)
        {
            int oidCapitalSourceId = 0;

            bool capitalProprio = string.IsNullOrEmpty(antecipacao.CapitalSourceId?.Trim()) || (int.TryParse(antecipacao.CapitalSourceId, out oidCapitalSourceId) && oidCapitalSourceId <= 7);

            // The copy starts from the original bill's data. Zeroing Oid lets it be stored as its
            // own record instead of overwriting the original.
            ContaPagar contaPagarNova = contaPagar.GerarNovoObjeto(contaPagar);
            contaPagarNova.Oid = 0;

            // Marks the new bill as one produced by this integration through its origin document
            // type.
            contaPagarNova.OidDocumentoOrigem = (int)TipoDocumentoFinanceiroIntegracaoAntecipa.ContasPagar;
            // The new bill is created in anticipated status. EstornarConsolidacao accepts open
            // or anticipated bills as the generated side of a reversal.
            contaPagarNova.CodigoSituacao = (int)TipoDeStatus.Antecipado;
            // The new bill falls due on the early date, and Programacao below uses the same date.
            contaPagarNova.DataVencimento = antecipacao.EarlyDueDate.Date;
            // Trailing spaces are trimmed from the barcode; a null barcode stays null.
            contaPagarNova.CodigoDeBarra = antecipacao.BarCode?.TrimEnd();

            // With third-party capital the new bill is payable to, and issued by, the capital
            // source. With own capital the supplier fields come from the copy.
            if (!capitalProprio)
            {
                contaPagarNova.CodigoFornecedor = oidFornecedor;
                contaPagarNova.CodigoEmitente = oidFornecedor;
            }
            // The representative always keeps the original supplier. The reversal later compares
            // it with the supplier from its request.
            contaPagarNova.CodigoRepresentante = contaPagar.CodigoFornecedor;
            // Emission and arrival use the database server's date. CriadoEm and AtualizadoEm below
            // use the application clock.
            contaPagarNova.DataEmissao = DomainBaseRepository<ContaPagar, IContaPagarRepository>.Repository.ObterDataHoraBancoDeDados().Date;
            contaPagarNova.DataChegada = contaPagarNova.DataEmissao;

            contaPagarNova.Programacao = antecipacao.EarlyDueDate.Date;

            contaPagarNova.CriadoEm = DateTime.Now;
            contaPagarNova.AtualizadoEm = DateTime.Now;

            contaPagarNova.SaveOrUpdate();
            // The flush makes contaPagarNova.Oid available before it is used as the discount's
            // item and as the destination of the consolidation act.
            contaPagarNova.Flush();

            // Stores the original's current forecast status in the status history before it is
            // overwritten. EstornarConsolidacao later reads the latest recorded status to restore
            // it, so this must run before the change below.
            DomainBaseRepository<StatusDoItem, IStatusDoItemRepository>.Repository.GravarNovoStatusDoItem(contaPagar.Oid, DomainBaseRepository<StatusDoItem, IStatusDoItemRepository>.Repository.ObterOidStatusSituacaoPrevisao(contaPagar.CodigoSituacaoPrevisao));

            // Consolidado marks the original as replaced. Validation uses it to refuse a second
            // advance, and EstornarConsolidacao uses it to find the original side of the act.
            contaPagar.CodigoSituacaoPrevisao = (int)SituacaoPrevisao.Consolidado;
            contaPagar.SaveOrUpdate();
            contaPagar.Flush();

            // Origin document oids up to 7 are skipped; otherwise the origin document's update
            // time is refreshed.
            if (contaPagar.OidDocumentoOrigem > 7)
            {
                DomainBaseRepository<Item, IItemRepository>.Repository.AtualizarAtualizadoEm(contaPagar.OidDocumentoOrigem);
            }

            // Registro do desconto caso seja maior que 0
            if (antecipacao.DiscountAmount > 0)
            {
                Encargo encargoNew = new Encargo()
                {
                    OidItem = contaPagarNova.Oid,
                    OidTipo = (int)TipoDeEncargo.Desconto,
                    Incidencia = null,
                    Valor = antecipacao.DiscountAmount
                };
                encargoNew.SaveOrUpdate();
                encargoNew.Flush();

                DomainBaseRepository<LogAntecipacao, ILogAntecipacaoRepository>.Repository.GravarLog(contaPagar.Oid, $"Gerado registro de desconto na tabela Encargos", oidMovimento: oidEmpresa, oidConta2: contaPagar.CodigoFornecedor, oidCapital: contaPagarNova.CodigoFornecedor, capitalProprio: capitalProprio, valor: antecipacao.DiscountAmount);
            }

            //Consolidação
            int oidAtoFinanceiro = CriarAtoFinanceiroConsolidacaoAntecipacao(contaPagar, contaPagarNova);

            // The log row is written only when the returned act code is greater than 7.
            if (oidAtoFinanceiro > 7)
                DomainBaseRepository<LogAntecipacao, ILogAntecipacaoRepository>.Repository.GravarLog(contaPagar.Oid, $"Criado ato financeiro [oid={oidAtoFinanceiro}]", oidMovimento: oidEmpresa, oidConta2: contaPagar.CodigoFornecedor, oidCapital: contaPagarNova.CodigoFornecedor, capitalProprio: capitalProprio, valor: antecipacao.DiscountAmount);

            //contabilidade
            if (contaPagar.CodigoFornecedor != contaPagarNova.CodigoFornecedor)
            {
                // The act code is passed so the movement can be found and removed later by
                // EstornarConsolidacao.
                int oidMovimento = CriarMovimentoContabilAntecipacao(contaPagar, contaPagarNova, antecipacao, oidAtoFinanceiro, capitalProprio);

                if (oidMovimento > 7)
                    DomainBaseRepository<LogAntecipacao, ILogAntecipacaoRepository>.Repository.GravarLog(contaPagar.Oid, $"Criado MovimentoContábil [oid={oidMovimento}]", oidMovimento: oidEmpresa, oidConta2: contaPagar.CodigoFornecedor, oidCapital: contaPagarNova.CodigoFornecedor, capitalProprio: capitalProprio, valor: antecipacao.DiscountAmount);
            }

            // Logged under the original bill, as are the other rows written by this method.
            DomainBaseRepository<LogAntecipacao, ILogAntecipacaoRepository>.Repository.GravarLog(contaPagar.Oid, "Antecipação realizada com sucesso", oidMovimento: oidEmpresa, oidConta2: contaPagar.CodigoFornecedor, oidCapital: contaPagarNova.CodigoFornecedor, capitalProprio: capitalProprio, valor: antecipacao.DiscountAmount);

            return true;
        }

        /// <summary>
        /// Moves the original bill's full value from the old supplier's ledger account to the new
        /// supplier's account in the same chart of accounts. It returns the movement oid, or 0 when
        /// the origin document is 7 or lower or no account is found.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted)]
        private int CriarMovimentoContabilAntecipacao(ContaPagar contaPagarAntiga, ContaPagar contaPagarNova, AntecipationPaymentOrderListaContract antecipacao, int oidAtoFinanceiro, bool capitalProprio)
        {
            int oidMovAntigo = 0;

            // This is the origin document oid of the original bill, not a ledger account. It is
            // used to find the facts already booked for that document.
            int oidContaAntiga = contaPagarAntiga.OidDocumentoOrigem;
            int oidFornecedorAntigo = contaPagarAntiga.CodigoFornecedor;
            int oidFornecedorNovo = contaPagarNova.CodigoFornecedor;

            int oidDestinatario = contaPagarAntiga.CodigoDestinatario;
            decimal valor = contaPagarAntiga.Valor;

            if (oidContaAntiga > 7)
            {
                // Finds the ledger account used for the old supplier in the facts of the origin
                // document. Its chart of accounts decides where the new movement is booked.
                ContaContabil contaContabilFornecedorAntigo = DomainBaseRepository<FatoContabil, IFatoContabilRepository>.Repository.ObterContaContabilApartirDaOrigem(oidContaAntiga, oidFornecedorAntigo);

                if (contaContabilFornecedorAntigo != null && contaContabilFornecedorAntigo.PlanoContas?.Oid > 7)
                {
                    // The history text is shared by the debit and credit facts and names the old
                    // supplier by its legal name.
                    string historico = $"Antecipação da Parcela [{contaPagarNova.CodigoItem}] - Nota Fiscal [{contaPagarNova.CodigoItem?.TrimEnd() + " / " + contaPagarNova.Serie?.TrimEnd()}] - do Fornecedor [{DomainBaseRepository<Pessoa, IPessoaRepository>.Repository.ObterRazaoSocial(oidFornecedorAntigo)}]";

                    int oidPlanoContas = contaContabilFornecedorAntigo.PlanoContas.Oid;

                    // OidAtoFinanceiro ties the movement to the consolidation, which is how
                    // ObterMovimentosPorAtoFinanceiro finds it during reversal. The flush makes
                    // movimento.Oid available for AtualizarNomeMovimento and for both facts.
                    Movimento movimento = new Movimento() { NomeExterno = "ANTECIPA", OidPlanoDeContas = oidPlanoContas, Data = DomainBaseRepository<Movimento, IMovimentoRepository>.Repository.ObterDataHoraBancoDeDados().Date, OidAtoFinanceiro = oidAtoFinanceiro };
                    movimento.SaveOrUpdate();
                    movimento.Flush();

                    DomainBaseRepository<Movimento, IMovimentoRepository>.Repository.AtualizarNomeMovimento(movimento);

                    oidMovAntigo = movimento.Oid;

                    // The debit, with Sinal 1, goes against the old supplier's account for the
                    // whole original value. Its branch is the original bill's recipient.
                    FatoContabil fatoDebito = new FatoContabil()
                    {
                        OidMovimento = movimento.Oid,
                        OidContaContabil = contaContabilFornecedorAntigo.Oid,
                        OidFilial = oidDestinatario,
                        Sinal = 1,
                        ZerarResultados = false,
                        Valor = valor,
                        Historico = historico
                    };
                    fatoDebito.SaveOrUpdate();
                    fatoDebito.Flush();

                    // The new supplier's account is resolved in the same chart as the old one, so
                    // both facts belong to one plan.
                    int oidContaFornecedorNovo = DomainBaseRepository<ContaAssociada, IContaAssociadaRepository>.Repository.ObterOidContaContabil(oidPlanoContas, oidFornecedorNovo);

                    // The credit, with Sinal -1, uses the same value and branch, so the movement
                    // balances. For a bill of 1500 the result is +1500 on the old account and
                    // -1500 on the new one.
                    FatoContabil fatoCredito = new FatoContabil()
                    {
                        OidMovimento = movimento.Oid,
                        OidContaContabil = oidContaFornecedorNovo,
                        OidFilial = oidDestinatario,
                        Sinal = -1,
                        ZerarResultados = false,
                        Valor = valor,
                        Historico = historico
                    };
                    fatoCredito.SaveOrUpdate();
                    fatoCredito.Flush();
                }
                else
                {
                    // Without an account the method writes only this log row and returns 0. The
                    // caller then skips its own movement log.
                    DomainBaseRepository<LogAntecipacao, ILogAntecipacaoRepository>.Repository.GravarLog(contaPagarAntiga.Oid, $"Não foi posível obter a conta contábil do fornecedor [{oidFornecedorAntigo}] a partir do docdeorigem [{oidContaAntiga}]", oidMovimento: int.Parse(antecipacao.BuyerId), oidConta2: contaPagarAntiga.CodigoFornecedor, oidCapital: contaPagarNova.CodigoFornecedor, capitalProprio: capitalProprio, valor: antecipacao.DiscountAmount);
                }
            }

            return oidMovAntigo;
        }

        /// <summary>
        /// Creates one consolidation act with one financial action for the original bill and one
        /// for the new bill. The act is flushed first so its Codigo can be set on both actions. The
        /// reversal later finds this act by the original bill and the PAGAR_Consolidacao type.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted)]
        private int CriarAtoFinanceiroConsolidacaoAntecipacao(ContaPagar origem, ContaPagar destino)
        {
            AtoFinanceiro atoFinanceiro = new AtoFinanceiro() { Tipo = TipoDeAtoFinanceiro.PAGAR_Consolidacao };
            atoFinanceiro.Salvar();
            atoFinanceiro.Flush();

            //Origem
            AcaoFinanceira acaoOrigem = new AcaoFinanceira();
            acaoOrigem.OidAtoFinanceiro = atoFinanceiro.Codigo;
            acaoOrigem.OidConta = origem.Oid;
            acaoOrigem.SaveOrUpdate();
            acaoOrigem.Flush();

            //Destino
            AcaoFinanceira acaoDestino = new AcaoFinanceira();
            acaoDestino.OidAtoFinanceiro = atoFinanceiro.Codigo;
            acaoDestino.OidConta = destino.Oid;
            acaoDestino.SaveOrUpdate();
            acaoDestino.Flush();

            return atoFinanceiro.Codigo;
        }

        /// <summary>
        /// Read-only listing of invoices for the integration. It throws DomainLayerException at the
        /// first failing rule and otherwise hands every filter to the repository query.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public IList<InvoiceCapaAntecipaContract> ListarInvoicesAntecipa(int idComprador, DateTime dataInicialAlteracao, DateTime dataFinalAlteracao, string cpfCnpjFornecedor = "", int idFornecedor = 0, int idDocumentoOrigemPagar = 0, int pagina = 1, int tamanhoPagina = 0)
        {
            // The page size is capped by configuration, and 0 means use the cap. With a cap of
            // 500, 0 becomes 500 and 600 throws.
            if (tamanhoPagina > FenixConfig.RestApiTamanhoMaximoPaginaWMS)
            {
                throw new DomainLayerException(string.Format("Tamanho da Página não pode ser maior que o máximo configurado [{0}].", FenixConfig.RestApiTamanhoMaximoPaginaWMS));
            }

            if (tamanhoPagina == 0)
            {
                tamanhoPagina = FenixConfig.RestApiTamanhoMaximoPaginaWMS;
            }

            // A buyer is required. Its id must be greater than 7 and belong to a person classified
            // as a company.
            if (idComprador <= 7)
            {
                throw new DomainLayerException("Informe o ID do Comprador (Empresa).");
            }

            if (DomainBaseRepository<Pessoa, IPessoaRepository>.Repository.ObterPorClassificacao(idComprador, (int)TipoDePessoa.Empresa) == null)
            {
                throw new DomainLayerException(string.Format("Não existe Comprador (Empresa) com ID {0}.", idComprador));
            }

            // The supplier filter is optional: ids of 7 or less skip the existence check and go to
            // the query as given.
            if (idFornecedor > 7 && DomainBaseRepository<Pessoa, IPessoaRepository>.Repository.ObterPorClassificacao(idFornecedor, (int)TipoDePessoa.Fornecedor) == null)
            {
                throw new DomainLayerException(string.Format("Não existe Fornecedor com ID {0}.", idFornecedor));
            }

            // An equal start and end date is accepted.
            if (dataFinalAlteracao < dataInicialAlteracao)
            {
                throw new DomainLayerException("Data final não pode ser menor que data inicial.");
            }

            // Removes dots, dashes and slashes, then requires exactly 11 or 14 characters, all
            // digits. "123.456.789-09" becomes "12345678909" and passes; a value containing a
            // space fails the digit test.
            if (!string.IsNullOrEmpty(cpfCnpjFornecedor?.Trim()))
            {
                string strCpfCnpjFornecedor = cpfCnpjFornecedor.Replace(".", "").Replace("-", "").Replace("/", "");

                if ((strCpfCnpjFornecedor.Trim().Length != 14 && strCpfCnpjFornecedor.Trim().Length != 11) || strCpfCnpjFornecedor != new string(strCpfCnpjFornecedor.Where(char.IsDigit).ToArray()))
                {
                    throw new DomainLayerException("CPF/CNPJ " + cpfCnpjFornecedor + " é inválido.");
                }

                // The lookup receives the value as the caller sent it, with its punctuation. The
                // person must also carry a supplier classification.
                Pessoa pessoaFornecedor = DomainBaseRepository<Pessoa, IPessoaRepository>.Repository.ObterPorCpfCnpj(cpfCnpjFornecedor);

                if (pessoaFornecedor == null || pessoaFornecedor.Classificacoes.Where(x => x.Categoria.Codigo == (int)TipoDePessoa.Fornecedor).ToList().Count() == 0)
                {
                    throw new DomainLayerException("Não existe Fornecedor com CPF/CNPJ " + cpfCnpjFornecedor + " cadastrado.");
                }

                // The query then filters by the document number stored on the person, trimmed,
                // rather than by the caller's input.
                cpfCnpjFornecedor = pessoaFornecedor.CpfCnpj.Trim();
            }

            // 0 means no document filter. Ids 1 to 9 are rejected without a lookup.
            if (idDocumentoOrigemPagar > 0 && idDocumentoOrigemPagar <= 9)
            {
                throw new DomainLayerException(string.Format("Não existe Documento a Pagar com ID {0}.", idDocumentoOrigemPagar));
            }

            if (idDocumentoOrigemPagar > 9)
            {
                // A larger id passes if the item has a Cobranca classification or a payable bill
                // with that id exists.
                IList<Classificacao> documentoOrigem = DomainBaseRepository<Classificacao, IClassificacaoRepository>.Repository.ObterPorItem(idDocumentoOrigemPagar).Where(x => x.Categoria.Codigo == (int)TipoDeDocumentoFinanceiro.Cobranca).ToList();

                if (documentoOrigem.Count() == 0 && DomainBaseRepository<ContaPagar, IContaPagarRepository>.Repository.Get(idDocumentoOrigemPagar) == null)
                {
                    throw new DomainLayerException(string.Format("Não existe Documento a Pagar com ID {0}.", idDocumentoOrigemPagar));
                }
            }

            var results = DomainBaseRepository<ContaPagar, IContaPagarRepository>.Repository.ListarInvoicesAntecipa(idComprador, dataInicialAlteracao, dataFinalAlteracao, cpfCnpjFornecedor, idFornecedor, idDocumentoOrigemPagar, pagina, tamanhoPagina);

            // When nothing is found the caller gets an empty list rather than the repository's
            // result object.
            if (results.HasEntities)
                return results.Entities;
            else
                return new List<InvoiceCapaAntecipaContract>();
        }

        /// <summary>
        /// Checks and reverses each payment on its own. Exceptions inside an item become messages
        /// on that item, so one failure does not stop the others. Every item's messages are also
        /// logged.
        /// </summary>
        public RetornoRevertAntecipationPaymentOrderCapaContract EstornarAntecipacaoPagamentoIntegracaoAntecipa(RevertAntecipationPaymentOrderCapaContract estornoAntecipacao)
        {
            RetornoRevertAntecipationPaymentOrderCapaContract response = new RetornoRevertAntecipationPaymentOrderCapaContract()
            {
                Pagamentos = new List<RetornoRevertAntecipationPaymentOrderListaContract>()
            };

            // Caches the integration flag per bill issuer for the whole batch.
            Dictionary<int, bool> cacheFornecedores = new Dictionary<int, bool>();

            foreach (RevertAntecipationPaymentOrderListaContract pagamento in estornoAntecipacao.Pagamentos)
            {
                RetornoRevertAntecipationPaymentOrderListaContract resultado = new RetornoRevertAntecipationPaymentOrderListaContract()
                {
                    OidContaPagar = pagamento.OidContaPagar,
                    OidFornecedor = pagamento.OidFornecedor,
                    Mensagem = new List<MessageRetornoAntecipaContract>()
                };

                // oidOrigemDoCapital starts at 0 so it stays 0 when the capital source is blank.
                // capitalProprioInt uses the same rule as the creation flow.
                int oidContaPagar, oidEmpresa, oidFornecedor, oidOrigemDoCapital = 0;
                bool capitalProprioInt = string.IsNullOrEmpty(pagamento.OidOrigemDoCapital?.Trim()) || (int.TryParse(pagamento.OidOrigemDoCapital, out oidOrigemDoCapital) && oidOrigemDoCapital <= 7);

                // A failed parse leaves the out value at 0 and adds an ErroCampos message, which
                // later blocks the reversal.
                if (!int.TryParse(pagamento.OidContaPagar, out oidContaPagar))
                    resultado.AdicionarMensagem(((short)TipoDeCodigoIntegracaoFenix.ErroCampos).ToString(), "O ID do Documento Pagar [" + pagamento.OidContaPagar + "] não é um número válido.");

                if (!int.TryParse(pagamento.OidEmpresa, out oidEmpresa))
                    resultado.AdicionarMensagem(((short)TipoDeCodigoIntegracaoFenix.ErroCampos).ToString(), "O ID do Comprador [" + pagamento.OidEmpresa + "] não é um número válido.");

                if (!int.TryParse(pagamento.OidFornecedor, out oidFornecedor))
                    resultado.AdicionarMensagem(((short)TipoDeCodigoIntegracaoFenix.ErroCampos).ToString(), "O ID do Fornecedor [" + pagamento.OidFornecedor + "] não é um número válido.");


                // A blank capital source is allowed; a filled one must be a number greater than 7.
                if (!string.IsNullOrEmpty(pagamento.OidOrigemDoCapital?.Trim()) && (!int.TryParse(pagamento.OidOrigemDoCapital, out oidOrigemDoCapital) || oidOrigemDoCapital <= 7))
                {
                    resultado.AdicionarMensagem(((short)TipoDeCodigoIntegracaoFenix.ErroCampos).ToString(), "O ID do \"CapitalSourceId\" [" + pagamento.OidOrigemDoCapital + "] não é um número válido");
                }

                //Todas as informações são válidas.
                try
                {
                    // Detailed checks run only when every id parsed. A throw below ends them for
                    // this item, and the catch turns it into an ErroCampos message.
                    if (resultado.Mensagem.Count() == 0)
                    {
                        // verifica se o campo oidOrigemDoCapita existe
                        if (oidOrigemDoCapital > 7 && DomainBaseRepository<Pessoa, IPessoaRepository>.Repository.ObterPorClassificacao(oidOrigemDoCapital, (int)TipoDePessoa.Fornecedor) == null)
                        {
                            resultado.AdicionarMensagem(((short)TipoDeCodigoIntegracaoFenix.ErroCampos).ToString(), $"Não existe Fornecedor com ID [{oidOrigemDoCapital}] (CapitalSourceId).");
                        }

                        //verificar se existe a conta a pagar e verifica se o valor original e valor líquido original estão batendo
                        ContaPagar contaPagarExiste = DomainBaseRepository<ContaPagar, IContaPagarRepository>.Repository.Obter(int.Parse(pagamento.OidContaPagar), true);

                        if (contaPagarExiste == null)
                            throw new Exception("Não foi encontrada nenhuma Conta a Pagar com ID [" + pagamento.OidContaPagar + "].");

                        if (contaPagarExiste.Destinatario.Item.Escopo != int.Parse(pagamento.OidEmpresa))
                            throw new Exception($"O Conta a Pagar é de outro comprador [{contaPagarExiste.Destinatario.Item.Escopo}].");

                        // A ValorLiquidoOriginal of 0 skips the value comparison, so any bill
                        // value passes.
                        if (contaPagarExiste.Valor != pagamento.ValorLiquidoOriginal && pagamento.ValorLiquidoOriginal != 0)
                            throw new Exception($"O Conta a Pagar possui valor líquido diferente [{contaPagarExiste.Valor}].");

                        // Due dates are compared by date only.
                        if (contaPagarExiste.DataVencimento.Date != pagamento.VencimentoOriginal.Date)
                            throw new Exception("O Conta a Pagar possui vencimento diferente [" + contaPagarExiste.DataVencimento.ToString("dd/MM/yyyy") + "].");

                        // A supplier mismatch is recorded and logged but does not stop the
                        // remaining checks.
                        if (contaPagarExiste.CodigoFornecedor != oidFornecedor)
                        {
                            resultado.AdicionarMensagem("xxxx", $"Oid do Fornecedor do Conta a Pagar  [{contaPagarExiste.CodigoFornecedor}] com \"PaymentInstallmentId\" [{pagamento.OidContaPagar}] diferente do informado \"SupplierId\" [{pagamento.OidFornecedor}]");
                            DomainBaseRepository<LogAntecipacao, ILogAntecipacaoRepository>.Repository.GravarLog(oidContaPagar, $"Oid do Fornecedor do Conta a Pagar  [{contaPagarExiste.CodigoFornecedor}] com \"PaymentInstallmentId\" [{pagamento.OidContaPagar}] diferente do informado \"SupplierId\" [{pagamento.OidFornecedor}]", oidMovimento: oidEmpresa, oidConta2: contaPagarExiste.CodigoFornecedor, oidCapital: oidFornecedor, capitalProprio: capitalProprioInt);
                        }

                        //Verificar se o fornecedor utiliza integração com Antecipa
                        bool fornExiste;
                        // The flag is read for the bill's issuer, uppercased and trimmed, so " s "
                        // counts as enabled. Both true and false are cached.
                        if (!cacheFornecedores.TryGetValue(contaPagarExiste.CodigoEmitente, out fornExiste))
                        {
                            fornExiste = DomainBase<Parametro, IParametroRepository, IParametroRules>.Repository.ObterParametro("UTILIZA_INTEGRACAO_ANTECIPA", contaPagarExiste.CodigoEmitente).ToUpper().Trim() == "S";

                            cacheFornecedores.Add(contaPagarExiste.CodigoEmitente, fornExiste);
                        }
                        if (!fornExiste)
                            throw new Exception("O Fornecedor não utiliza integração com Antecipa.");

                        // For third-party capital, the bill created by the advance must carry the
                        // requested supplier as representative and the capital source as supplier.
                        // GerarAntecipacaoCapital filled those fields the same way.
                        if (!capitalProprioInt)
                        {
                            InvoicePagamentoAntecipaContract dadosAntecipa = DomainBaseRepository<ContaPagar, IContaPagarRepository>.Repository.ObterContaPagarCriadoAntecipacao(oidContaPagar);

                            if (dadosAntecipa.OidRepresentante != oidFornecedor)
                            {
                                resultado.AdicionarMensagem("xxxx", $"Oid do Representante do Conta a Pagar [{dadosAntecipa.OidRepresentante}] da antecipação do \"PaymentInstallmentId\" [{pagamento.OidContaPagar}] é diferente do informado \"SupplierId\" [{oidFornecedor}]");
                                DomainBaseRepository<LogAntecipacao, ILogAntecipacaoRepository>.Repository.GravarLog(oidContaPagar, $"Oid do Representante do Conta a Pagar [{dadosAntecipa.OidRepresentante}] da antecipação do \"PaymentInstallmentId\" [{pagamento.OidContaPagar}] é diferente do informado \"SupplierId\" [{oidFornecedor}]", oidMovimento: oidEmpresa, oidConta2: contaPagarExiste.CodigoFornecedor, oidCapital: oidOrigemDoCapital, capitalProprio: capitalProprioInt);
                            }

                            if (dadosAntecipa.OidFornecedor != oidOrigemDoCapital)
                            {
                                resultado.AdicionarMensagem("xxxx", $"Oid do Fornecedor do Conta a Pagar [{dadosAntecipa.OidFornecedor}] da antecipação do \"PaymentInstallmentId\" [{pagamento.OidContaPagar}] é diferente do informado \"CapitalSourceId\" [{oidOrigemDoCapital}]");
                                DomainBaseRepository<LogAntecipacao, ILogAntecipacaoRepository>.Repository.GravarLog(oidContaPagar, $"Oid do Fornecedor do Conta a Pagar [{dadosAntecipa.OidFornecedor}] da antecipação do \"PaymentInstallmentId\" [{pagamento.OidContaPagar}] é diferente do informado \"CapitalSourceId\" [{oidOrigemDoCapital}]", oidMovimento: oidEmpresa, oidConta2: contaPagarExiste.CodigoFornecedor, oidCapital: oidOrigemDoCapital, capitalProprio: capitalProprioInt);
                            }
                        }
                    }
                }
                catch (Exception err)
                {
                    // Left cuts the description to 1000 characters.
                    resultado.Mensagem.Add(new MessageRetornoAntecipaContract()
                    {
                        Codigo = ((short)TipoDeCodigoIntegracaoFenix.ErroCampos).ToString(),
                        Descricao = ("Ocorreu erro ao tentar estornar antecipação: " + err.Message).Left(1000)
                    });
                }

                // The result is added before the reversal runs. Because the list holds the same
                // object, a later Sucesso flag or extra message still appears in the response.
                response.Pagamentos.Add(resultado);

                try
                {
                    // The reversal runs only when no check added a message.
                    if (resultado.Mensagem.Count() == 0)
                    {
                        // Finds the consolidation acts that reference this bill, and the first one
                        // found is reversed.
                        IList<AtoFinanceiro> atoFinanceiro = DomainBaseRepository<AtoFinanceiro, IAtoFinanceiroRepository>.Repository.ObterPorContaPagar(int.Parse(pagamento.OidContaPagar), (int)TipoDeAtoFinanceiro.PAGAR_Consolidacao);

                        if (atoFinanceiro == null || atoFinanceiro.Count() == 0)
                            throw new Exception("Consolidação do conta a pagar não foi encontrada.");

                        // EstornarConsolidacao throws DomainLayerException for any blocking
                        // condition. That reaches the catch below as an ErroGeral message, and the
                        // item keeps Sucesso false.
                        EstornarConsolidacao(atoFinanceiro.First().Codigo);

                        resultado.Sucesso = true;
                        resultado.AdicionarMensagem(((short)TipoDeCodigoIntegracaoFenix.Sincronizado).ToString(), "Estorno de Antecipação realizado com sucesso.");
                    }
                }
                catch (Exception err)
                {
                    resultado.Mensagem.Add(new MessageRetornoAntecipaContract()
                    {
                        Codigo = ((short)TipoDeCodigoIntegracaoFenix.ErroGeral).ToString(),
                        Descricao = ("Ocorreu erro ao tentar estornar antecipação: " + err.Message).Left(1000)
                    });
                }
                finally
                {
                    // Runs after success or failure. Each message, including the success one, is
                    // logged with the error prefix replaced by different wording. Nothing is
                    // logged when the bill id did not parse, because oidContaPagar is then 0.
                    if (oidContaPagar > 0)
                    {
                        foreach (MessageRetornoAntecipaContract msg in resultado.Mensagem)
                        {
                            string mensagem = msg.Descricao.Replace("Ocorreu erro ao tentar estornar antecipação:", "Não pode ser realizado o estorno da antecipação.Ocorrência: ");
                            DomainBaseRepository<LogAntecipacao, ILogAntecipacaoRepository>.Repository.GravarLog(oidContaPagar, mensagem, oidMovimento: oidEmpresa, oidConta2: oidFornecedor);
                        }
                    }
                }
            }

            return response;
        }

        /// <summary>
        /// Checks every blocking condition before writing anything. It then creates a reversal act,
        /// restores the original bills and deletes the generated bills and ledger movements. It
        /// throws DomainLayerException when the act is missing or any rule fails.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted)]
        private void EstornarConsolidacao(int oidConsolidacao)
        {
            AtoFinanceiro atoFinanceiro = DomainBaseRepository<AtoFinanceiro, IAtoFinanceiroRepository>.Repository.Get(oidConsolidacao);
            if (atoFinanceiro == null)
                throw new DomainLayerException($"Consolidação não foi encontrada [{oidConsolidacao}].");

            List<ContaPagar> contasAEstornar = new List<ContaPagar>();
            List<ContaPagar> contasGeradasAEstornar = new List<ContaPagar>();

            foreach (AcaoFinanceira acao in atoFinanceiro.AcaoFinanceira)
            {
                // A bill marked Consolidado is the original side of the act. If its oid is greater
                // than the act's code, it counts as consolidated later and the reversal is
                // refused; for example, act 5000 and bill 5100.
                if (acao.ContaPagar.CodigoSituacaoPrevisao == (int)SituacaoPrevisao.Consolidado)
                {
                    if (acao.ContaPagar.Oid > atoFinanceiro.Codigo)
                    {
                        throw new DomainLayerException("Consolidação " + atoFinanceiro.Item.Nome + " não pode ser estornada porque conta a pagar " + acao.ContaPagar.Numero + " já foi consolidado depois.");
                    }

                    contasAEstornar.Add(DomainBaseRepository<ContaPagar, IContaPagarRepository>.Repository.Get(acao.ContaPagar.Oid));
                }
                else
                {
                    // Any other bill is the generated side. It must also have no bordero and no
                    // payment above 0, or the reversal is refused.
                    if (acao.ContaPagar.CodigoSituacao != (int)TipoDeStatus.EmAberto && !(acao.ContaPagar.CodigoSituacao == (int)TipoDeStatus.Antecipado))
                    {
                        throw new DomainLayerException("Consolidação " + atoFinanceiro.Item.Nome + " não pode ser estornada porque conta a pagar " + acao.ContaPagar.Numero + " não está mais em aberto.");
                    }

                    if (acao.ContaPagar.OidGrupoDeBorderoAPagar > 7)
                    {
                        throw new DomainLayerException("Consolidação " + atoFinanceiro.Item.Nome + " não pode ser estornada porque conta a pagar " + acao.ContaPagar.Numero + " pertence a um borderô.");
                    }

                    if (acao.ContaPagar.ValorPago > 0)
                    {
                        throw new DomainLayerException("Consolidação " + atoFinanceiro.Item.Nome + " não pode ser estornada porque conta a pagar " + acao.ContaPagar.Numero + " já possui pagamento.");
                    }
                    // Each bill is reloaded through the repository so the later writes and deletes
                    // work on a loaded entity.
                    contasGeradasAEstornar.Add(DomainBaseRepository<ContaPagar, IContaPagarRepository>.Repository.Get(acao.ContaPagar.Oid));
                }
            }

            // Every ledger movement tied to the act must be dated inside its chart's open period.
            // Otherwise the reversal is refused before any change.
            IList<Movimento> movimentos = DomainBaseRepository<Movimento, IMovimentoRepository>.Repository.ObterMovimentosPorAtoFinanceiro(atoFinanceiro.Codigo);

            foreach (Movimento movimento in movimentos)
            {
                PlanoContas planoContas = DomainBaseRepository<PlanoContas, IPlanoContasRepository>.Repository.Get(movimento.OidPlanoDeContas);

                DateTime dataAtual = DomainBaseRepository<PlanoContas, IPlanoContasRepository>.Repository.ObterDataHoraBancoDeDados().Date;

                if (movimento.Data < planoContas.PeriodoInicial || movimento.Data > planoContas.PeriodoFinal)
                {
                    throw new DomainLayerException("Consolidação " + atoFinanceiro.Item.Nome + " não pode ser estornada porque a contabilidade já está encerrada no período.");
                }
            }

            // The reversal act is saved first so its Codigo can be set on the actions created
            // below.
            AtoFinanceiro atoFinanceiroEstorno = new AtoFinanceiro() { Tipo = TipoDeAtoFinanceiro.PAGAR_Estorno, AcaoFinanceira = new List<AcaoFinanceira>() };
            atoFinanceiroEstorno.Salvar();

            foreach (ContaPagar contaPagar in contasAEstornar)
            {
                AcaoFinanceira acaoOrigemEstorno = new AcaoFinanceira();
                acaoOrigemEstorno.OidAtoFinanceiro = atoFinanceiroEstorno.Codigo;
                acaoOrigemEstorno.OidConta = contaPagar.Oid;
                acaoOrigemEstorno.SaveOrUpdate();

                // Restores the forecast status recorded in the status history.
                // GerarAntecipacaoCapital wrote that record just before setting Consolidado. A
                // result of 0 or Consolidado falls back to Confirmado, and SituacaoPrevisao is
                // kept in step with the code.
                int oldSituacaoPrevisao = contaPagar.CodigoSituacaoPrevisao;
                contaPagar.CodigoSituacaoPrevisao = DomainBaseRepository<StatusDoItem, IStatusDoItemRepository>.Repository.ObterCodigoUltimaSituacaoPrevisao(contaPagar.Oid);
                if (contaPagar.CodigoSituacaoPrevisao == 0 || contaPagar.CodigoSituacaoPrevisao == (int)SituacaoPrevisao.Consolidado) //isto não deve acontecer
                    contaPagar.CodigoSituacaoPrevisao = (int)SituacaoPrevisao.Confirmado;
                contaPagar.SituacaoPrevisao = (SituacaoPrevisao)contaPagar.CodigoSituacaoPrevisao;
                contaPagar.SaveOrUpdate();

                // A status history row is written only when the forecast status actually changed.
                if (oldSituacaoPrevisao != contaPagar.CodigoSituacaoPrevisao)
                {
                    DomainBaseRepository<StatusDoItem, IStatusDoItemRepository>.Repository.GravarNovoStatusDoItem(contaPagar.Oid, DomainBaseRepository<StatusDoItem, IStatusDoItemRepository>.Repository.ObterOidStatusSituacaoPrevisao(contaPagar.CodigoSituacaoPrevisao));
                }
            }

            // Links the original consolidation act to its reversal.
            atoFinanceiro.OidEstorno = atoFinanceiroEstorno.Codigo;

            // The actions of the generated bills are removed from the act and the act is saved
            // before the bills themselves are deleted. The actions of the original bills stay on
            // the act.
            foreach (ContaPagar contaPagar in contasGeradasAEstornar)
            {
                AcaoFinanceira acao = atoFinanceiro.AcaoFinanceira.Where(x => x.OidConta == contaPagar.Codigo).FirstOrDefault();
                acao.Delete();
            }

            atoFinanceiro.Salvar();

            foreach (ContaPagar contaPagar in contasGeradasAEstornar)
            {
                contaPagar.Delete();
            }

            // Movements are deleted last, after every bill change has been made.
            foreach (Movimento movimento in movimentos)
            {
                movimento.Delete();
            }
        }

        #endregion
    }
}
