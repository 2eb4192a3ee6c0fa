/*
 * Reads the charges and discounts of one document with native SQL. ENCARGO is joined to
 * TIPODEDOCUMENTO_R so each row also brings its treatment and parent type. The columns are then
 * copied by alias onto new Encargo objects, which the session does not track as entities.
 */
using System.Collections.Generic;
using GalraRo.Entidades.Financeiro;
using GalraRo.Repositorios.Financeiro;
using GalraRo.Spring.Data.NHibernate;
using NHibernate;
using NHibernate.Transform;

namespace GalraRo.Financeiro.Repositorios
{
    public class EncargoRepository : RepositoryBase<Encargo>, IEncargoRepository 
    {
        #region IEncargoRepository Members

        public IList<Encargo> ObterEncargoDescontoParaCalculo(int oidDocumento, int oidTipoEncargoDesconto = EntidadeBase.OID_MINIMO)
        {
            // Each column alias must match an Encargo property name for AliasToBean to fill it.
            // OID_MINIMO is concatenated into the text as a literal, while the document id is a
            // bound parameter.
            string query = "SELECT E.VALOR Valor, E.INCIDENCIA Incidencia, T.RTRATAMENTO OidTratamento, T.RSUPER OidTipoEncargoDesconto, E.RTIPO OidTipo" + "\r\n" +
                           "            FROM ENCARGO E (NOLOCK) " + "\r\n" +
                           "                JOIN TIPODEDOCUMENTO_R T (NOLOCK) ON T.OID = E.RTIPO" + "\r\n" +
                           "            WHERE E.OID > " + EntidadeBase.OID_MINIMO + " AND E.RITEM = :oidDocumento";
            // The filter text here and the parameter binding below are guarded by the same test.
            // Changing one without the other leaves a named parameter unbound or unused, and the
            // query fails.
            if (oidTipoEncargoDesconto > EntidadeBase.OID_MINIMO)
                query +=" AND T.RSUPER = :oidTipoEncargoDesconto ";

            ISQLQuery consulta = Session.CreateSQLQuery(query);
            consulta.SetInt32("oidDocumento",oidDocumento);

            if (oidTipoEncargoDesconto > EntidadeBase.OID_MINIMO)
                consulta.SetInt32("oidTipoEncargoDesconto", oidTipoEncargoDesconto);

            // The transformer copies each aliased column onto the same-named Encargo property.
            consulta.SetResultTransformer(Transformers.AliasToBean(typeof(Encargo)));
            var lista = consulta.List<Encargo>();

            return lista;
        }

        #endregion
    }

}
