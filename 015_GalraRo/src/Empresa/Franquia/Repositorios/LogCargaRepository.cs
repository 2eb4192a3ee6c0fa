/*
 * Provides a repository for LogCarga that adds nothing beyond RepositoryBase.
 */
using GalraRo.Entidades.Empresa.Franquia;
using GalraRo.Repositorios.Empresa.Franquia;
using GalraRo.Spring.Data.NHibernate;

namespace GalraRo.Empresa.Franquia.Repositorios
{
    public class LogCargaRepository : RepositoryBase<LogCarga>, ILogCargaRepository
    {
       
    }
}
