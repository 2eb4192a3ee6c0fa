/*
 * Carrier repository. A single carrier is looked up by code with QueryOver. Carriers for
 * integration are listed with raw SQL that gains an AND clause only for each filter field that is
 * set. Each result row is projected straight into a TransportadoraContract by column alias.
 */
using System.Collections.Generic;
using GalraRo.Domain.Orcamento.Entities.Transporte;
using GalraRo.Repositorios.Transporte;
using GalraRo.Spring.Data.NHibernate;
using NHibernate;
using GalraRo.Venda.Contratos.Orcamento.Transporte;
using GalraRo.Transporte.Contratos;
using System;
using NHibernate.Transform;
using System.Linq;
using System.Linq.Expressions;

namespace GalraRo.Transporte.Repositorios
{
    public class TransportadoraNHRepository : RepositoryBase<TransportadoraNH>, ITransportadoraNHRepository
    {
        public TransportadoraNH ObterPorCodigo(string codigoTransportadora)
        {
            TransportadoraNH transportadora = null;
            // Take(1) limits the query to one row, so SingleOrDefault returns null when nothing
            // matches and does not throw when a code is repeated.
            return Session.QueryOver(() => transportadora)
                            .Where(() => transportadora.Codigo == codigoTransportadora)
                            .Take(1)
                            .SingleOrDefault();
        }

        public IList<TransportadoraContract> ObterTransportadorasIntegracao(FiltrosPesquisaTransportadoraContract filtro)
        {
            // WHERE 1 = 1 lets each optional filter be appended as an AND clause without checking
            // whether it is the first.
            string querySql = "SELECT codtran Codigo, nome Nome FROM TABTRANFAT (NOLOCK) WHERE 1 = 1";

            if (!string.IsNullOrEmpty(filtro.CodigoTransportadora))
                querySql += " AND codtran = :codigoTransportadora";

            if (filtro.CriadoEm != null)
                querySql += string.Format(" AND CriadoEm >= '{0:yyyy-MM-dd'T'HH:mm:ss}'", Convert.ToDateTime(filtro.CriadoEm));


            if (filtro.OidIntegracao != null)
                querySql += " AND codtran NOT IN (SELECT CodigoTransportadora FROM ControleRoteirizadorTransportadora (NOLOCK) WHERE OidStatus <> 38618)";

            var query = Session.CreateSQLQuery(querySql);
            // The parameter is bound only when its clause was appended, matching the condition
            // used when building the SQL.
            if (!string.IsNullOrEmpty(filtro.CodigoTransportadora))
                query.SetString("codigoTransportadora", filtro.CodigoTransportadora);
            // AliasToBean fills TransportadoraContract properties by matching the column aliases
            // Codigo and Nome to their names.
            query.SetResultTransformer(Transformers.AliasToBean(typeof(TransportadoraContract)));

            var list = query.List<TransportadoraContract>();
            return list;
        }
    }
}
