/*
 * Provides the company's delivery types: Listar builds the full list from a Fenix session instance
 * of TIPODEENTREGA inside a delegate given to ApplicationCache.Cachear, and Obter looks one up by
 * code inside its own keyed Cachear call, reusing Listar.
 */
using System.Collections.Generic;
using System.Linq;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Integracao.Fenix;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Web.Cache;

namespace GalraRo.Venda.Repositorios.Orcamento
{
    
    public class TipoEntregaRepositoryFenixWrapper : RepositoryBase, ITipoEntregaRepository
    {
        #region Metodos ITipoEntregaRepository
        
        public IList<TipoEntrega> Listar()
        {
            // The list is produced by the delegate, so a fresh Fenix call happens only when
            // ApplicationCache.Cachear runs it.
            return ApplicationCache.Cachear(() =>
            {
                using (InvokeContext2 ctx = InvokeContext2.GetForCurrentUser())
                {
                    var obj = ctx.CreateSessionInstance("TIPODEENTREGA", true, true, true)._(true, true);
                    // todos os tipos de entregas para a empresa
                    var best = ctx.CallInstanceMethodGetPageMessage<TipoEntrega>(obj, "BuscarLista")._(true, true);

                    // Gives null both when no page comes back and when the page has no entities.
                    return best == null ? null : best.Entities?.ToList();
                }
            });
        }

        /// <summary>
        /// Scans the list for the first exact, case-sensitive match on Codigo; a null or empty
        /// list, or no match, gives null, and the code is also the cache key.
        /// </summary>
        public TipoEntrega Obter(string codigoTipoEntrega)
        {
            return ApplicationCache.Cachear(codigoTipoEntrega, () =>
            {
                IList<TipoEntrega> listaTipoEntrega = Listar();

                return (listaTipoEntrega != null && listaTipoEntrega.Any()) ?
                            listaTipoEntrega.FirstOrDefault(t => t.Codigo == codigoTipoEntrega) 
                            : null;
            });
        }

        #endregion
    }
}
