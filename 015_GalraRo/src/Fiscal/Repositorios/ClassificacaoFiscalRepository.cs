/*
 * Runs read-only NHibernate QueryOver searches over fiscal classifications and franchise
 * relationships. Listar builds a query one optional filter at a time and hands it to the paging
 * extension. BuscarCodigoMensagem projects one message code out of the franchise relationship
 * table.
 */
using System.Linq;
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Empresa.Franquia;
using GalraRo.Entidades.Fiscal;
using GalraRo.Fiscal.Contratos;
using GalraRo.Repositorios.Fiscal;
using GalraRo.Spring.Data.NHibernate;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Linq;

namespace GalraRo.Fiscal.Repositorios
{
    public class ClassificacaoFiscalRepository : RepositoryBase<ClassificacaoFiscal>, IClassificacaoFiscalRepository
    {
        public PageMessage<ClassificacaoFiscal> Listar(FiltrosListarClassificacoesFiscaisContract filtros)
        {
            // Where adds its condition to this same query object, so each optional filter below
            // can be applied without reassigning the result.
            var query = Session.QueryOver<ClassificacaoFiscal>();

            // A null or empty filter adds no condition, so empty filters list every classification
            // page by page.
            if (!string.IsNullOrEmpty(filtros.Codigo))
                query.Where(q => q.Codigo == filtros.Codigo);

            if (!string.IsNullOrEmpty(filtros.Descricao))
                query.WhereRestrictionOn(q => q.Descricao).IsInsensitiveLike(filtros.Descricao, MatchMode.Anywhere);

            if (!string.IsNullOrEmpty(filtros.CodigoNCM))
                query.Where(q => q.CodigoExibicao == filtros.CodigoNCM);

            return query.Page<ClassificacaoFiscal>(new PageMessage {ActualPage = filtros.NumeroPagina, PageSize = filtros.TamanhoPagina});
        }

        public string BuscarCodigoMensagem(string codigoNCM)
        {
            // The alias stays null and only names the root entity inside the expressions; it is
            // never read as a value.
            RelacionamentoFranquia relacionamentoFranquia = null;

            var query = Session.QueryOver<RelacionamentoFranquia>(() => relacionamentoFranquia);

            // With a null or empty code no filter is added, so the result comes from whichever
            // relationship row the database returns first.
            if (!string.IsNullOrEmpty(codigoNCM))
                query.Where(q => q.CodigoNCM == codigoNCM);

            query.Select(Projections.Property(() => relacionamentoFranquia.CodigoMensagem));

            // Take(1) limits the query to one row, so SingleOrDefault returns null when nothing
            // matches instead of throwing on several rows.
            return query.Take(1).SingleOrDefault<string>();
        }
    }
}
