/*
 * Reads the delivery types from the remote "TIPODEENTREGA" class and lets callers fetch one by
 * code. Obter builds on Listar and picks the matching item, and both hand their work to
 * ApplicationCache.Cachear.
 */
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Integracao.Fenix;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Web.Cache;
using System.Collections.Generic;
using System.Linq;

namespace GalraRo.Venda.Repositorios.Orcamento
{
    public class TipoEntregaRepository : RepositoryBase, ITipoEntregaRepository
    {
        private const string TipoEntregaClasse = "TIPODEENTREGA";


        public IList<TipoEntrega> Listar() 
        {
            return ApplicationCache.Cachear(() =>
            {
                // The context is created and disposed on each run of this delegate, and ToList
                // runs before the using block closes it.
                using (var ctx = new InvokeContext(FenixSession.GetCurrent(true), TipoEntregaClasse, true))
                {
                    var listaEntidade = ctx.List<GalraRo.Entidades.Venda.Orcamento.TipoEntrega>((o, c) =>
                    {
                        // The cast to dynamic means BuscarLista is resolved only at run time, so a
                        // missing member fails when called, not at build time.
                        return (string)((dynamic)o).BuscarLista();
                    }
                        , 0, 0, true);

                    // A null reply gives null, not an empty list, so callers must check for null.
                    return listaEntidade != null ? listaEntidade.Entities.ToList() : null;
                }
            }); 
        }

        public TipoEntrega Obter(string codigoTipoEntrega)
        {
            return ApplicationCache.Cachear(codigoTipoEntrega,
                                            () =>
                                            {
                                                var tipos = Listar();
                                                // A null or empty list gives null. With duplicate
                                                // codes, FirstOrDefault returns the first match in
                                                // list order.
                                                return tipos != null && tipos.Any()
                                                           ? tipos.FirstOrDefault(t => t.Codigo == codigoTipoEntrega)
                                                           : null;
                                            });
        }
    }
}
