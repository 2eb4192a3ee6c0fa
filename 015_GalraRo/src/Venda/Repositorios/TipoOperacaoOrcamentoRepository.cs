/*
 * Lists operation types that accept entries, ordered by hierarchy mask. Extra filters are added
 * when their inputs or system parameters call for them: a case-insensitive hierarchy prefix, a
 * branch link when RESTRINGE_TPO_ORCAMENTO is "S", and a correlated subquery on integration values
 * when the sales-system parameter is "S". Duplicate roots from the joins are removed before the
 * list is returned.
 */
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data.NHibernate;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalraRo.Venda.Repositorios
{
    public class TipoOperacaoOrcamentoRepository : RepositoryBase<TipoOperacaoOrcamento>, ITipoOperacaoOrcamentoRepository
    {
        /// <summary>
        /// An empty hierarquia skips the prefix filter, and a null oidFilial skips the branch
        /// filter whatever the parameter says.
        /// </summary>
        public IList<TipoOperacaoOrcamento> Listar(string hierarquia, int? oidFilial = null)
        {
            TipoOperacaoOrcamento tipoOperacaoAlias = null;
            FilialOrcamento filialAlias = null;

            var query =
                Session.QueryOver(() => tipoOperacaoAlias)
                .Where(() => tipoOperacaoAlias.AceitaLancamento);

            if (!string.IsNullOrEmpty(hierarquia))
                query.WhereRestrictionOn(() => tipoOperacaoAlias.HierarquiaNumero).IsInsensitiveLike(hierarquia, MatchMode.Start);

            if (Parametro.Igual("RESTRINGE_TPO_ORCAMENTO", "S", false)
                && oidFilial.HasValue)
                query.JoinAlias(() => tipoOperacaoAlias.Filiais, () => filialAlias)
                       .Where(() => filialAlias.Oid == oidFilial);

            #region Transação com saída para o Sistema de Vendas

            // The parameter name ends with a space, which the database ignores when it compares the name.
            if (Parametro.Igual("VALIDAR_TPO_UTILIZADO_SISTEMA_VENDAS_NO_ORCAMENTO ", "S", false))
            {
                // These separate aliases let the subquery refer to its own rows while still
                // correlating to the outer tipoOperacaoAlias.
                TipoOperacaoOrcamento tipoOperacaoAliasSub = null;
                TipoOperacaoHierarquia tipoOperacaoDescendenteAlias = null;
                TipoOperacao tipoOperacaoAscendenteAlias = null;
                TipoOperacaoInterferencia tipoOperacaoInterferenciaAlias = null;

                // A type is kept only if the subquery yields "S". The subquery goes from the type
                // to its descendant hierarchy rows, then to each ascending type and its
                // interferences for integration 29420. It takes the uppercased Valor of the row
                // with the lowest Nivel, so "s" also passes. With no row the subquery yields null
                // and the type is dropped.
                query.WithSubquery
                        .WhereValue("S")
                        .Eq(QueryOver.Of(() => tipoOperacaoAliasSub)
                            .JoinAlias(() => tipoOperacaoAliasSub.TiposOperacaoDescendentes, () => tipoOperacaoDescendenteAlias)
                            .JoinAlias(() => tipoOperacaoDescendenteAlias.TipoOperacaoAscendente, () => tipoOperacaoAscendenteAlias)
                            .JoinAlias(() => tipoOperacaoAscendenteAlias.Interferencias, () => tipoOperacaoInterferenciaAlias)

                            .Where(() => tipoOperacaoAliasSub.Oid == tipoOperacaoAlias.Oid)
                            .Where(() => tipoOperacaoInterferenciaAlias.Integracao.Oid == 29420)

                            .Select(Projections.SqlFunction("upper", NHibernateUtil.String,
                                Projections.Property(() => tipoOperacaoInterferenciaAlias.Valor))
                            )
                            .OrderBy(() => tipoOperacaoDescendenteAlias.Nivel).Asc
                            .Take(1)
                        );
            }

            #endregion Transação com saída para o Sistema de Vendas


            // The distinct transformer removes duplicate root entities in memory after the SQL has
            // run.
            return
                query
                .OrderBy(() => tipoOperacaoAlias.HierarquiaMascara).Asc
                .TransformUsing(new DistinctRootEntityResultTransformer())
                .List();
        }


    }
}
