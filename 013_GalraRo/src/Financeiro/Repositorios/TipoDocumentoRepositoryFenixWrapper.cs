/*
 * Supplies document-type lists to the finance code by calling a remote "TipoDeDocumento" class
 * through a per-user invoke context. Each listing method opens a context, creates a session
 * instance of that class, invokes a named method on it and turns the returned page's entities into
 * a list. A null page or null entities yields null rather than an empty list. Each context is
 * disposed when its method ends, so no instance is shared between calls. Obter instead goes to the
 * item repository and returns an Item.
 */
using System.Collections.Generic;
using System.Linq;
using GalraRo.Core;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Financeiro;
using GalraRo.Integracao.Fenix;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Financeiro;
using GalraRo.Spring.Data;

namespace GalraRo.Financeiro.Repositorios
{
    public class TipoDocumentoRepositoryFenixWrapper : RepositoryBase, ITipoDocumentoRepository
    {
        /// <summary>
        /// Remote class name that every listing method creates its session instance from.
        /// </summary>
        const string TipoDocumentoClasse = @"TipoDeDocumento";

        public IList<TipoDocumento> Listar(int codigoFormaPagamento)
        {
            using (var fContext = InvokeContext2.GetForCurrentUser())
            {
                var instance = fContext.CreateSessionInstance(TipoDocumentoClasse)._();
                var pageMessage = fContext.CallInstanceMethodGetPageMessage<TipoDocumento>(instance, "BuscarLista")._();
                return pageMessage?.Entities?.ToList();
            }
        }

        public IList<TipoDocumento> ListarTiposDocumento(TipoParcela? tipoParcela)
        {
            using (var fContext = InvokeContext2.GetForCurrentUser())
            {
                var instance = fContext.CreateSessionInstance(TipoDocumentoClasse)._();
                // Reads a string from the instance through Enum_VistaPrazo and uses it below as
                // the first argument of each AdicionarFiltro call, paired with the VISTA or PRAZO
                // value.
                var tipoProp = fContext.CallInstanceMethod<string>(instance, "Enum_VistaPrazo", null, "oENum")._();
                
                // Clears any filter on the instance before one is added, so the search runs with
                // only the filter chosen here, or none.
                fContext.CallInstanceMethod(instance, "LimparFiltro");

                if (tipoParcela != null)
                {
                    // A TipoParcela value other than Vista or Prazo adds no filter, so all
                    // document types are returned, the same as null.
                    switch (tipoParcela)
                    {
                        case TipoParcela.Vista:
                            fContext.CallInstanceMethod(instance, "AdicionarFiltro", new object[] { tipoProp, "VISTA" });
                            break;
                        case TipoParcela.Prazo:
                            fContext.CallInstanceMethod(instance, "AdicionarFiltro", new object[] { tipoProp, "PRAZO" });
                            break;
                    }
                }

                // This must run after the filter steps, since the filter is held on the instance;
                // unlike Listar, it passes true to BuscarLista.
                var pageMessage = fContext.CallInstanceMethodGetPageMessage<TipoDocumento>(instance, "BuscarLista", new object[] { true })._();

                return pageMessage?.Entities?.ToList();
            }
        }

        public Item Obter(int codigoTipoDocumento)
        {
            // Looks the code up through the item repository rather than the remote class.
            return DomainBaseRepository<Item, IItemRepository>.Repository.Get(codigoTipoDocumento);
        }

        public IList<TipoDocumento> ListarPorFormaPagamento(int oidFormaDePagamento, bool somenteTransacaoCieloLio)
        {
            using (var fContext = InvokeContext2.GetForCurrentUser())
            {
                var instance = fContext.CreateSessionInstance(TipoDocumentoClasse)._();
                var pageMessage = fContext.CallInstanceMethodGetPageMessage<TipoDocumento>(instance, "BuscarListaPorFormaPagamento", new object[] { oidFormaDePagamento, somenteTransacaoCieloLio })._();
                return pageMessage?.Entities?.ToList();
            }
        }

        public IList<TipoDocumento> ListarPorFormaPagamentos(List<int> oidFormaDePagamento, bool somenteTransacaoCieloLio)
        {
            using (var fContext = InvokeContext2.GetForCurrentUser())
            {
                var instance = fContext.CreateSessionInstance(TipoDocumentoClasse)._();
                // Calls the same remote method as ListarPorFormaPagamento, but passes the whole
                // list as its first argument.
                var pageMessage = fContext.CallInstanceMethodGetPageMessage<TipoDocumento>(instance, "BuscarListaPorFormaPagamento", new object[] { oidFormaDePagamento, somenteTransacaoCieloLio })._();
                return pageMessage?.Entities?.ToList();
            }
        }
    }
}
