/*
 * Maps BorderoAReceber to the BORDEROARECEBER table by its OID alone, with no other columns.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Financeiro;

namespace GalraRo.Financeiro.Repositorios.Mapeamentos  
{
    public class BorderoAReceberMap: ClassMap<BorderoAReceber> 
    {
        public BorderoAReceberMap() 
        {
            Table("BORDEROARECEBER");
            Id(m => m.Codigo, "OID");
        }
    }
}
