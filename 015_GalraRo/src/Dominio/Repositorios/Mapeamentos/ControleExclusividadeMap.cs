/*
 * Maps ControleExclusividade to CONTROLEEXCLUSIVIDADE. Each row is identified by a table name plus
 * a row OID and records the document, application session, station, start time and user.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Comum;

namespace GalraRo.Dominio.Repositorios.Mapeamentos
{
    public class ControleExclusividadeMap : ClassMap<ControleExclusividade>
    {
        public ControleExclusividadeMap()
        {
            Table("CONTROLEEXCLUSIVIDADE");
            // A lookup by key needs both OIDTABELA and NOMETABELA set, and NHibernate compares
            // composite keys through the entity's Equals and GetHashCode.
            CompositeId()
                    .KeyProperty(m => m.OidTabela, "OIDTABELA")
                    .KeyProperty(m => m.NomeTabela, "NOMETABELA");

            Map(m => m.Documento, "DOCUMENTO");
            Map(m => m.SessaoAplicativo, "rSessaoAplicativo");
            Map(m => m.NomeEstacao, "NOMEESTACAO");
            Map(m => m.DtInicio, "DTINICIO");

            References(m => m.Usuario, "rUSUARIO")
                 .LazyLoad().Fetch.Select();
        }
    }
}
