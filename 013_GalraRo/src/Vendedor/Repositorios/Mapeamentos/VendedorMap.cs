/*
 * Maps sellers to VENDEDOCAD with dynamic updates and lazy references to the person and the
 * manager. It also maps three lazily loaded collections: password history, communications and
 * related clients. Missing related rows are ignored rather than raising errors.
 */
using GalraRo.Core.DB;
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Vendedor;

namespace GalraRo.Vendedor.Repositorios.Mapeamentos
{
    public class VendedorMap : ClassMap<Entidades.Vendedor.Vendedor>
    {
        public VendedorMap()
        {
            Table("VENDEDOCAD");
            DynamicUpdate();
            Id(m => m.Codigo, "CODVEND").Length(5);
            Map(m => m.Nome, "NOME");
            Map(m => m.SenhaVendedor, "SENHAVEN");
            // RPESSOA is also the Pessoa foreign key, so this property is read-only to avoid
            // writing the column twice; the collections join on it.
            Map(m => m.CodigoPessoa, "RPESSOA").Not.Update().Not.Insert();
            Map(m => m.Codger, "CODGER");

            References(m => m.Pessoa, "RPESSOA").NotFound.Ignore().LazyLoad().Fetch.Select();

            References(m => m.Gerente, "CODGER").NotFound.Ignore().LazyLoad().Fetch.Select();

            HasMany(m => m.HistoricoSenha)
                .KeyColumn("CODVEND")
                .NotFound.Ignore()
                .LazyLoad()
                .Fetch.Select()
                .Cascade.AllDeleteOrphan();

            HasMany(m => m.Comunicacoes)
                .KeyColumn("RITEM")
                .PropertyRef("CodigoPessoa")
                .LazyLoad()
                .NotFound.Ignore()
                .Fetch.Select()
                .Cascade.AllDeleteOrphan();

            HasManyToMany(m => m.ClientesRelacionados)
                .Table("ADITIVO")
                .ParentKeyColumn("NVALOR")
                .PropertyRef("CodigoPessoa")
                .ChildKeyColumn("RITEM")
                .Where(string.Format("RDEFINICAO  = {0} AND NVALOR > 7", 20202))
                .LazyLoad()
                .NotFound.Ignore()
                .Fetch.Select()
                .Cascade.AllDeleteOrphan();
        }
    }
}
