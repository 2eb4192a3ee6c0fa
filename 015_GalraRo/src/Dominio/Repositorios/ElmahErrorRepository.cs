/*
 * Gives ElmahError persistence only through the inherited RepositoryBase operations and the
 * IElmahErrorRepository contract, with no members of its own.
 */
using System.Linq.Expressions;
using NHibernate;
using GalraRo.Data;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data.NHibernate;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts.Integracao;
using System.Data.SqlClient;
using GalraRo.Comum.Contratos;

namespace GalraRo.Dominio.Repositorios
{
    public class ElmahErrorRepository : RepositoryBase<ElmahError>, IElmahErrorRepository
    {       
        #region Métodos ...
        #endregion
    }
}
