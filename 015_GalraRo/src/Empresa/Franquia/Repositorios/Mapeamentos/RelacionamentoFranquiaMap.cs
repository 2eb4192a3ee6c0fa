/*
 * Maps RelacionamentoFranquia onto RELACIONAMENTOFRANQUIA, keyed by an identity ID, with the CM
 * and NCM codes.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Empresa.Franquia;

namespace GalraRo.Empresa.Franquia.Repositorios.Mapeamentos
{
    public class RelacionamentoFranquiaMap : ClassMap<RelacionamentoFranquia>
    {
        public RelacionamentoFranquiaMap()
        {
            Table("RELACIONAMENTOFRANQUIA");
            DynamicUpdate();
            // Enables the read-write second-level cache strategy for this entity, which takes
            // effect only when a second-level cache is configured.
            Cache.ReadWrite();
            Id(m => m.Codigo, "ID").GeneratedBy.Identity();
            Map(m => m.CodigoMensagem, "CM");
            Map(m => m.CodigoNCM, "NCM");
        }
    }
}
