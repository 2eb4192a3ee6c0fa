/*
 * Lists every Modulo through the inherited NHibernate Session, ordered ascending by Descricao.
 */
using System.Collections.Generic;
using GalraRo.Data;
using GalraRo.Spring.Data.NHibernate;

using GalraRo.Repositorios.Seguranca;
using GalraRo.Entidades.Seguranca;

namespace GalraRo.Seguranca.Repositorios
{
    public class ModuloRepository : RepositoryBase<Modulo>, IModuloRepository
    {
        public IList<Modulo> Listar()
        {
            return Session.QueryOver<Modulo>().OrderBy(m => m.Descricao).Asc.List();
        }
    }
}
