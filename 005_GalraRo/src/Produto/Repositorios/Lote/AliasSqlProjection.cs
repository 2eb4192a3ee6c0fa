using NHibernate;
using NHibernate.Criterion;
using NHibernate.SqlCommand;
using NHibernate.Type;

namespace GalraRo.Produto.Repositorios.Lote
{
    /// <summary>
    /// A SQL projection whose text names the columns of the given property projections as
    /// {alias0}, {alias1} ..., each replaced by that property's column in the query. The result
    /// column takes NHibernate's own alias; the alias given names it for the reader only.
    /// </summary>
    public class AliasSqlProjection : SimpleProjection
    {
        private readonly string sql;
        private readonly IType type;
        private readonly IProjection[] projections;

        public AliasSqlProjection(string sql, string alias, IType type, params IProjection[] projections)
        {
            this.sql = sql;
            this.type = type;
            this.projections = projections;
        }

        public override bool IsGrouped => false;

        public override bool IsAggregate => false;

        public override SqlString ToSqlString(ICriteria criteria, int position, ICriteriaQuery criteriaQuery)
        {
            var texto = sql;
            for (var i = 0; i < projections.Length; i++)
                texto = texto.Replace("{alias" + i + "}",
                    criteriaQuery.GetColumn(criteria, ((PropertyProjection)projections[i]).PropertyName));
            return new SqlString(texto + " as " + GetColumnAliases(position, criteria, criteriaQuery)[0]);
        }

        public override SqlString ToGroupSqlString(ICriteria criteria, ICriteriaQuery criteriaQuery)
        {
            throw new QueryException("AliasSqlProjection is not grouped");
        }

        public override IType[] GetTypes(ICriteria criteria, ICriteriaQuery criteriaQuery) => new[] { type };
    }
}
