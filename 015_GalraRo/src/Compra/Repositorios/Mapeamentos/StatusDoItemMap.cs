/*
 * Maps StatusDoItem to STATUSDOITEM as a flat row in which user, item and status are plain column
 * values rather than associations.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Compra;

namespace GalraRo.Compra.Repositorios.Mapeamentos
{
    /// <summary>
    /// Classe de mapeamento para a classe <see cref="StatusDoItem"/>
    /// </summary>
    public class StatusDoItemMap : ClassMap<StatusDoItem>
    {
        /// <summary>
        /// Construtor
        /// </summary>
        public StatusDoItemMap()
        {
            Table("STATUSDOITEM");
            DynamicUpdate();

            // Assigned means NHibernate generates no key, so the caller must set Oid before
            // saving.
            Id(m => m.Oid).GeneratedBy.Assigned().Column("OID");
            Map(m => m.Usuario).Column("RUSUARIO");
            Map(m => m.Observacao).Column("OBSERVACAO");
            Map(m => m.Mudanca).Column("MUDANCA");
            Map(m => m.Status).Column("RSTATUS");
            Map(m => m.Item).Column("RITEM");
        }
    }
}
