/*
 * Loads the Carga rows for one sales area that are still within their DataLimite and marked to be
 * sent, as a single list built with QueryOver on the repository session.
 */
using GalraRo.Core;
using GalraRo.Entidades.Empresa.Franquia;
using GalraRo.Repositorios.Empresa.Franquia;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Spring.Data.NHibernate;

namespace GalraRo.Empresa.Franquia.Repositorios
{
    public class CargaRepository : RepositoryBase<Carga>, ICargaRepository
    {
        public IList<Carga> ListarValidas(int codigoAreaVenda)
        {
            return Session.QueryOver<Carga>()
                .Where(q => q.DataLimite >= System.DateTime.Now.GetWithoutTime())
                .Where(q => q.AreaVenda.Codigo == codigoAreaVenda)
                .WhereRestrictionOn(q => q.Enviar).IsNotNull
                .Where(q => q.Enviar == true)
                .List();
        }
    }
}
