/*
 * Maps PlataformaECommerce to PLATAFORMA_ECOMMERCE with a database-generated OID. It holds scalar
 * settings and foreign-key ids, two branch codes computed by SQL formulas, and a MercadosECommerce
 * collection. The formulas and the collection are filled as part of loading a platform, so callers
 * reading them trigger no later query.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Comum;

namespace GalraRo.Dominio.Repositorios.Mapeamentos
{
    public class PlataformaECommerceMap : ClassMap<PlataformaECommerce>
    {
        public PlataformaECommerceMap()
        {
            Table("PLATAFORMA_ECOMMERCE");
            DynamicUpdate();

            Id(m => m.Oid, "OID").GeneratedBy.Identity();

            Map(m => m.IntegraProdutos, "INTEGRAPRODUTOS").Nullable();
            Map(m => m.ChaveReferenciaProduto, "CHAVEREFERENCIAPRODUTO").Nullable();
            Map(m => m.CancelaPedidoIntegrador, "CANCELAPEDIDOS").Nullable();
            Map(m => m.OidSegmentoCliente, "RSEGMENTOCLIENTE").Nullable();
            Map(m => m.Desativado, "DESATIVADO").Nullable();
            Map(m => m.OidTpO, "RTPO").Nullable();
            Map(m => m.OidFilial, "RFILIAL").Nullable();
            Map(m => m.CodigoVendedor, "CODVEND").Nullable();
            Map(m => m.OidClassificacaoCliente, "RCLASSIFICACAOCLIENTE").Nullable();
            Map(m => m.RegraAtualizacaoPreco, "REGRAATUALIZACAOPRECO");
            Map(m => m.OidAreaDeVenda, "RAREADEVENDA");
            Map(m => m.RegraConfirmacaoEntrega, "OPCAOCONFIRMACAOENTREGA");
            Map(m => m.OidFilialRetirada, "RFILIALRETIRADA");
            Map(m => m.OidFilialTransferencia, "RFILIALTRANSFERENCIA");
            Map(m => m.TipoFaturamento, "TIPOFATURAMENTO");

            // The formula runs as a subquery inside the SELECT. For example, with RFILIALRETIRADA
            // = 5 it returns FILIAL from the FILIALCAD row whose OID is 5, or null if none exists.
            // Not.Insert keeps it out of INSERT. A changed OidFilialRetirada shows the new code
            // only after the entity is reloaded.
            Map(m => m.CodigoFilialRetirada)
                .Formula("(ISNULL((SELECT  top 1 F.FILIAL FROM FILIALCAD F WHERE F.OID = RFILIALRETIRADA),NULL))")
                .Not.Insert()
                .Not.LazyLoad();

            // Same lookup keyed by RFILIALTRANSFERENCIA; when no branch matches, the ISNULL
            // fallback is NULL, so the property stays null.
            Map(m => m.CodigoFilialTransferencia)
                .Formula("(ISNULL((SELECT  top 1 F.FILIAL FROM FILIALCAD F WHERE F.OID = RFILIALTRANSFERENCIA),NULL))")
                .Not.Insert()
                .Not.LazyLoad();

            // The markets are the rows whose RPLATAFORMA equals this OID. They are loaded together
            // with the platform rather than on first access.
            HasMany(m => m.MercadosECommerce)
             .KeyColumn("RPLATAFORMA")
             .Not.LazyLoad();
        }
    }
}
