/*
 * Maps OrdemCompra onto table ORDEMDECOMPRA, keyed by OID, with situation, branch and approved
 * value as plain columns and Item as a lazily loaded one-to-one association.
 */
using System.Linq;
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Compra;

namespace GalraRo.Compra.Repositorios.Mapeamentos
{
    /// <summary>
    /// Mapeamento da classe <see cref="OrdemCompra"/>.
    /// </summary>
    public class OrdemCompraMap : ClassMap<OrdemCompra>
    {
        /// <summary>
        /// Construtor
        /// </summary>
        public OrdemCompraMap()
        {
            Table("ORDEMDECOMPRA");

            DynamicUpdate();

            Id(m => m.Oid).Column("OID");
            Map(m => m.Situacao).Column("RSITUACAO");
            // HasOne with no key column pairs Item with this order by primary key, so both share
            // the same OID; Item is fetched by a separate SELECT on first access.
            HasOne(m => m.Item)
                .LazyLoad()
                .Fetch.Select();
            Map(m => m.Filial).Column("RFILIAL");
            Map(m => m.ValorAprovado).Column("VALORAPROVADO");
        }
    }
}
