/*
 * Maps PontoRetiradaMercadoria rows, each a named address with a CNPJ, a type and an inactive
 * flag, linked to a branch, a city and a person only by plain id columns.
 */
using GalraRo.Entidades.Comum;
using GalraRo.Spring.Data.NHibernate;

namespace GalraRo.Dominio.Repositorios.Mapeamentos
{
    public class PontoRetiradaMercadoriaMap : FluentNHibernate.Mapping.ClassMap<PontoRetiradaMercadoria>
    {
        public PontoRetiradaMercadoriaMap()
        {
            Table("PontoRetiradaMercadoria");
            LazyLoad();
            DynamicUpdate();

            // The id is assigned, so the caller sets Id before saving. Related rows are never
            // loaded, since the Oid columns below have no references.
            Id(m => m.Id, "Id").GeneratedBy.Assigned();
            Map(m => m.Cnpj, "Cnpj");
            Map(m => m.Tipo, "Tipo");
            Map(m => m.OidFilial, "OidFilial");
            Map(m => m.OidCidade, "OidCidade");
            Map(m => m.OidPessoa, "OidPessoa");
            Map(m => m.Nome, "Nome");
            Map(m => m.Logradouro, "Logradouro");
            Map(m => m.Numero, "Numero");
            Map(m => m.Complemento, "Complemento");
            Map(m => m.Bairro, "Bairro");
            Map(m => m.Cep, "Cep");
            Map(m => m.Inativo, "Inativo");
        }
    }
}
