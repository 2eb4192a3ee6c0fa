/*
 * Two implementations of the same payment-method repository contract fetch the full list of
 * payment methods from the Fenix integration layer. The first goes through a per-user session
 * instance, and the second through an invoke context built on the current Fenix session. In both,
 * Obter loads the whole list and filters it in memory by Codigo, so each lookup costs one full
 * listing call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Domain.Orcamento.Entities.FENIX.Financeiro.Parcelamento;
using GalraRo.Integracao.Fenix;
using GalraRo.Repositorios.Financeiro;

namespace GalraRo.Financeiro.Repositorios
{
    public class FormaPagamentoRepositoryFenixWrapper : RepositoryBase, IFormaPagamentoRepository
    {
        public bool FormaDePagarAvista(int oidFormaDePagar)
        {
            bool avista = false;

            return avista;
        }

        public IList<FormaPagamento> Listar()
        {
            using (InvokeContext2 session = InvokeContext2.GetForCurrentUser())
            {
                // Cria uma instância do Wrapper da classe.
                Guid formaPagamentoWrapper = session.CreateSessionInstance("FormaDePagamento")._();
                var retornoChamada = session.CallInstanceMethodGetPageMessage<FormaPagamento>(formaPagamentoWrapper, "BuscarLista")
                                            ._();
                // Null-conditional access returns null instead of throwing when the call result or
                // its Entities is null, so callers of Listar must handle a null list.
                return retornoChamada?.Entities?.ToList();
            }
        }

        public FormaPagamento Obter(int codigo)
        {
            var listaFormasPagamento = Listar();
            // Returns null both when Listar returns null and when no item matches; if several
            // items share the same Codigo, the first one in list order is returned.
            return listaFormasPagamento?.Where(i => i.Codigo == codigo).FirstOrDefault();
        }
    }

    public class FormaPagamentoRepository : RepositoryBase, IFormaPagamentoRepository
    {
        private const string FormaDePagamentoClasse = "FormaDePagamento";

        public bool FormaDePagarAvista(int oidFormaDePagar)
        {
            bool avista = false;

            return avista;
        }

        public IList<FormaPagamento> Listar()
        {
            // The invoke context is bound to the class name in FormaDePagamentoClasse. The lambda
            // receives the created object, calls BuscarLista on it dynamically and passes its
            // string result back to List.
            using (var invokeContext = new InvokeContext(FenixSession.GetCurrent(), FormaDePagamentoClasse))
            {
                var retornoChamada = invokeContext.List<FormaPagamento>((o, context) =>
                                                                            {
                                                                                dynamic formaDePagamento = o;

                                                                                return (string)formaDePagamento.BuscarLista();
                                                                            });

                return retornoChamada?.Entities?.ToList();
            }
        }

        public FormaPagamento Obter(int codigo)
        {
            var listaFormasPagamento = Listar();
            // Same lookup as the other implementation: a null list or no match gives null, and the
            // first duplicate wins.
            return listaFormasPagamento?.Where(i => i.Codigo == codigo).FirstOrDefault();
        }
    }
}
