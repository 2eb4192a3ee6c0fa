/*
 * Wraps remote payment-plan calls behind IPlanoPagamentoRepository. Each method opens a context
 * for the current user, creates a session instance of one named remote class, prepares it through
 * method calls and property sets, then reads the result. The three list methods share one
 * sequence: clear the filter, read an enum name, add a filter by code, fetch a page. The
 * simulation method sets plan, installment, grace and entry values on one session before asking it
 * for either the installment or the financed total.
 */
using System.Collections.Generic;
using System.Linq;
using GalraRo.Core;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Entities.FENIX.Financeiro.Parcelamento;
using GalraRo.Financeiro.Contratos.Parcelamento;
using GalraRo.Integracao.Fenix;
using GalraRo.Repositorios.Financeiro.Parcelamento;

namespace GalraRo.Financeiro.Repositorios {
    public class PlanoPagamentoRepositoryFenixWrapper : RepositoryBase, IPlanoPagamentoRepository {
        /// <summary>
        /// Remote class names passed to CreateSessionInstance, one per kind of session.
        /// </summary>
        private const string PlanoPagamentoClasse = "PlanoDePagamento";
        private const string ParcelaPlanoPagamentoClasse = "ParcelaPlano";
        private const string CarenciaParcelaClasse = "CarenciaParcela";
        private const string ControlePlanoDePagamentoClasse = "ControlePlanoDePagamento";

        public IList<PlanoPagamento> Listar() {
            using (var context = InvokeContext2.GetForCurrentUser()) {
                var session = context.CreateSessionInstance(PlanoPagamentoClasse)._();
                var page = context.CallInstanceMethodGetPageMessage<PlanoPagamento>(session, "BuscarLista")._();
                // Returns null, not an empty list, when the page or its Entities is null.
                return page?.Entities?.ToList();
            }
        }

        public IList<CarenciaParcelaPlanoPagamento> ListarCarencias(int codigoParcela) {
            using (var context = InvokeContext2.GetForCurrentUser()) {
                var session = context.CreateSessionInstance(CarenciaParcelaClasse)._();
                // Clears the session's filter before adding one, so only the installment-code
                // filter applies.
                context.CallInstanceMethod(session, "LimparFiltro")._();
                // The filter key is read from the remote object reached through "oEnum" rather
                // than fixed here, then paired with the code in AdicionarFiltro.
                var entidadeEnum = context.CallInstanceMethod<string>(session, "ENum_ParcelaPlano", chainExpression: "oEnum")._();
                context.CallInstanceMethod(session, "AdicionarFiltro", new object[] { entidadeEnum, codigoParcela })._();
                var page = context.CallInstanceMethodGetPageMessage<CarenciaParcelaPlanoPagamento>(session, "BuscarLista")._();
                return page?.Entities?.ToList();
            }
        }

        public IList<ParcelaPlanoPagamento> ListarParcelas(int codigoPlanoPagamento) {
            using (var context = InvokeContext2.GetForCurrentUser()) {
                var session = context.CreateSessionInstance(ParcelaPlanoPagamentoClasse)._();
                context.CallInstanceMethod(session, "LimparFiltro")._();
                // Same filter pattern as ListarCarencias, keyed by the payment-plan code.
                var entidadeEnum = context.CallInstanceMethod<string>(session, "ENum_PlanoDePagamento", chainExpression: "oEnum")._();
                context.CallInstanceMethod(session, "AdicionarFiltro", new object[] { entidadeEnum, codigoPlanoPagamento })._();
                var page = context.CallInstanceMethodGetPageMessage<ParcelaPlanoPagamento>(session, "BuscarLista")._();
                return page?.Entities?.ToList();
            }
        }

        public SimularFinanciamentoContract SimularFinanciamento(SimularFinanciamentoContract simularFinanciamento) {
            using (var context = InvokeContext2.GetForCurrentUser()) {
                var session = context.CreateSessionInstance(ControlePlanoDePagamentoClasse)._();
                // Plan, installment and grace codes are each set on their own sub-object, chosen
                // by the chain expression.
                context.CallInstanceMethod(session, "DefinirValor", new object[] { simularFinanciamento.CodigoPlanoPagamento }, chainExpression: "oPlanoDePagamento")._();
                context.CallInstanceMethod(session, "DefinirValor", new object[] { simularFinanciamento.CodigoParcela }, chainExpression: "oParcelaPlano")._();
                context.CallInstanceMethod(session, "DefinirValor", new object[] { simularFinanciamento.CodigoCarencia }, chainExpression: "oCarenciaParcela")._();

                // lPodeAlterar is set to true before DefinirValor on the same sub-object.
                context.SetProperty(session, "lPodeAlterar", true, chainExpression: "oTipoDeDocumentoEntrada")._();
                context.CallInstanceMethod(session, "DefinirValor", new object[] { 11056 }, chainExpression: "oTipoDeDocumentoEntrada")._();

                // The entry flag is true only for a positive entry; an entry of 0 sets it false
                // while nValorParcelaEntrada is still set to 0.
                context.SetProperty(session, "lTemEntrada", simularFinanciamento.ValorEntrada > 0)._();
                context.SetProperty(session, "nValorParcelaEntrada", simularFinanciamento.ValorEntrada)._();
                // A positive ValorFinanciado computes the installment from the total. Otherwise
                // the total is computed from ValorParcela: with ValorFinanciado 0 and ValorParcela
                // 500, 500 is passed and ValorFinanciado is overwritten.
                if (simularFinanciamento.ValorFinanciado > 0) {
                    context.SetProperty(session, "nValorTotal", simularFinanciamento.ValorFinanciado)._();
                    simularFinanciamento.ValorParcela = context.CallInstanceMethod<double>(session, "ObterValorParcelaFinanciamento")._();
                } else {
                    simularFinanciamento.ValorFinanciado = context.CallInstanceMethod<double>(session, "ObterValorTotalFinanciamento", new object[] { simularFinanciamento.ValorParcela })._();
                }
                // Returns the same contract instance that was passed in, now holding the computed
                // value.
                return simularFinanciamento;
            }
        }
    }
}
