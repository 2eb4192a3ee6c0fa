/*
 * Maps CADTEXTCAD rows to Servico, reading the full description as a concatenation of five text
 * columns.
 */
using FluentNHibernate.Mapping;

namespace GalraRo.Produto.Repositorios.Mapeamentos
{
    public class ServicoMap : ClassMap<GalraRo.Entidades.Produto.Servico>
    {
        public ServicoMap()
        {
            Table("CADTEXTCAD");

            Id(m => m.Codigo, "CODPRO");
            Map(m => m.Descricao, "DESCR");
            // Null parts count as empty: DESCR 'A', DESCTEXT2 'B' and the rest null give 'AB'.
            Map(m => m.DescricaoCompleta)
                .Formula("(DESCR + isnull(DESCTEXT2,'') + isnull(DESCTEXT3,'') + isnull(DESCTEXT4,'')) + isnull(DESCTEXT5,'')");
        }
    }
}
