/*
 * Maps PROMOCAO rows to Promocao, which owns its product entries, payment forms and authorized
 * items and reads the branches linked to it.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Empresa;

using GalraRo.Entidades.Produto.Preco;

namespace GalraRo.Produto.Repositorios.Mapeamentos.Preco
{
    public class PromocaoMap : ClassMap<Promocao>
    {
        public PromocaoMap()
        {
            Table("PROMOCAO");
            Id(m => m.Codigo, "OID").GeneratedBy.Assigned();

            Map(m => m.Inicio, "INICIO");
            Map(m => m.ClienteCadastrado, "CLIENTECADASTRADO");

            // Without a property reference, HasOne joins Item on the shared primary key.
            HasOne(m => m.Item).LazyLoad().Fetch.Select();
            Map(m => m.Termino, "TERMINO");

            // Child rows hold RPROMOCAO themselves, and with AllDeleteOrphan, removing a child
            // from the collection deletes its row on flush.
            HasMany(m => m.Produtos).KeyColumn("RPROMOCAO").Not.KeyNullable().Inverse().LazyLoad().Fetch.Select().Cascade.AllDeleteOrphan();
            HasMany(m => m.FormasPagamento).KeyColumn("RPROMOCAO").Not.KeyNullable().Inverse().LazyLoad().Fetch.Select().Cascade.AllDeleteOrphan();
            // Authorized items are matched by their RITEM against this promotion's id.
            HasMany(m => m.ItensAutorizados).KeyColumn("RITEM").Not.KeyNullable().Inverse().LazyLoad().Fetch.Select().Cascade.AllDeleteOrphan();
            HasManyToMany(m => m.Filiais).Table("ITEMAUTORIZADO").ParentKeyColumn("RITEM").ChildKeyColumn("RPESSOA").ReadOnly().LazyLoad().Fetch.Select().Cascade.None();                                         // Filiais que estão associadas a promoção
        }
    }
}
