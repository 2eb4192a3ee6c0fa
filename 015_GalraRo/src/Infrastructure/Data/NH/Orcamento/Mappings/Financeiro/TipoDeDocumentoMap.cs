using FluentNHibernate.Mapping;
using GalraRo.Entidades.Comum;
using GalraRo.Domain.Orcamento.Entities.NH.Financeiro;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Mappings.Financeiro
{
    /// <summary>
    /// Classe que faz o mapeamento de uma entidade do tipo
    /// <see cref="TipoDeDocumento"/> com o banco.
    /// </summary>
    public class TipoDeDocumentoMap : SubclassMap<TipoDeDocumento>
    {
        /// <summary>
        /// Inicializa a classe de mapeamento de uma entidade do
        /// tipo <see cref="TipoDeDocumento"/>.
        /// </summary>
        public TipoDeDocumentoMap()
        {
            this.Table("TIPODEDOCUMENTO");

            this.DynamicUpdate();
            this.LazyLoad();

            KeyColumn("OID");

            // RFONTEDOVALOR is mapped both as a plain id and as a reference. The reference is
            // ReadOnly, so only this property writes the column.
            Map(x => x.OidFonteDoValor).Column("RFONTEDOVALOR").Not.Nullable();
            Map(x => x.OidTratamento).Column("RTRATAMENTO").Not.Nullable();
            Map(x => x.CampoObrigatorio).Column("CAMPOOBRIGATORIO");

            // NotFound.Ignore gives null instead of an exception when the referenced row is
            // missing.
            References(m => m.FontePagadora, "RFONTEDOVALOR").LazyLoad()
                .ReadOnly().Cascade.None().NotFound.Ignore().Fetch.Select();

            // RTRATAMENTO is handled the same way: written only through OidTratamento, and the
            // reference is read-only.
            References(m => m.Tratamento, "RTRATAMENTO").LazyLoad()
                .ReadOnly().Cascade.None().NotFound.Ignore().Fetch.Select();
        }
    }
}
