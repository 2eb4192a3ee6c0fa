/*
 * Finds the company a user belongs to by joining EmpresaCad, FilialCad and Utilizacao on the
 * user's id, wrapping the query in ApplicationCache.Cachear keyed by that id.
 */
using GalraRo.Spring.Data.NHibernate;
using GalraRo.Repositorios.Empresa;
using GalraRo.Entidades.Empresa;
using NHibernate;
using GalraRo.Web.Cache;
using NHibernate.Transform;

namespace GalraRo.Empresa.Repositorios
{
    public class EmpresaRepository : RepositoryBase<GalraRo.Entidades.Empresa.Empresa>, IEmpresaRepository
    {
        public GalraRo.Entidades.Empresa.Empresa ObterEmpresaUsuario(int oidUsuario)
        {
            return ApplicationCache.Cachear(oidUsuario, () =>
            {
                Entidades.Empresa.Empresa empresa = null;

                // DISTINCT collapses the rows produced when the user is linked to several branches
                // of one company; RazSoc is aliased so AliasToBean fills RazaoSocial.
                var sql = @"SELECT DISTINCT 
	                        E.Oid, E.Nome, E.Codigo, E.RazSoc as RazaoSocial
                        FROM 
	                        EmpresaCad E  (NOLOCK)
	                        JOIN FilialCad F (NOLOCK) ON F.OIDempresa=E.OID
	                        JOIN Utilizacao U (NOLOCK) ON U.rUtilizado=F.OID AND U.rUnidade = 10449
                        WHERE 
	                        U.rItem = :oidUsuario";

                IQuery q = Session.CreateSQLQuery(sql);
                q.SetInt64("oidUsuario", oidUsuario);
                q.SetResultTransformer(Transformers.AliasToBean<GalraRo.Entidades.Empresa.Empresa>());

                // Returns null when the user has no link; if links reach two companies, two rows
                // remain and NHibernate throws.
                empresa = q.UniqueResult<GalraRo.Entidades.Empresa.Empresa>();

                return empresa;
            });
        }
    }
}
