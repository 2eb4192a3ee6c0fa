/*
 * Maps Atividade to TBATIVICAD, with CODATIV as the key and DESCRICAO as the column that
 * AtividadeRepository searches by prefix.
 */
using GalraRo.Entidades.Cliente.Atendimento;
using FluentNHibernate.Mapping;

namespace GalraRo.Cliente.Repositorios.Mapeamentos.Atendimento
{
    public class AtividadeMap : ClassMap<Entidades.Cliente.Atendimento.Atividade>
    {
        public AtividadeMap()
        {
            
            Table("TBATIVICAD");
            Id(m => m.Codigo, "CODATIV");
            Map(m => m.Descricao, "DESCRICAO");            
        }
    }
}
