/*
 * Maps ParametroECommerce to PARAMETRO_ECOMMERCE: one parameter definition per row, tied to a
 * platform through RPLATAFORMA, with a database-generated ID.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Comum;

namespace GalraRo.Dominio.Repositorios.Mapeamentos
{
    public class ParametroECommerceMap : ClassMap<ParametroECommerce>
    {
        public ParametroECommerceMap()
        {
            Table("PARAMETRO_ECOMMERCE");
            DynamicUpdate();

            Id(m => m.Id, "ID").GeneratedBy.Identity();

            // All eight data columns are declared not-null, so NHibernate rejects a null in any of
            // them when saving.
            Map(m => m.OidPlataforma, "RPLATAFORMA").Not.Nullable();
            Map(m => m.NomeParametro, "NOME").Not.Nullable();
            Map(m => m.NomeInternoParametro, "NOMEINTERNO").Not.Nullable();
            Map(m => m.Tipo, "TIPO").Not.Nullable();
            Map(m => m.OidListaObjetos, "RLISTADEOBJETOS").Not.Nullable();
            Map(m => m.InformacaoMU, "INFORMACAOMU").Not.Nullable();
            Map(m => m.Ilimitado, "ILIMITADO").Not.Nullable();
            Map(m => m.Geral, "GERAL").Not.Nullable();
        }
    }
}
