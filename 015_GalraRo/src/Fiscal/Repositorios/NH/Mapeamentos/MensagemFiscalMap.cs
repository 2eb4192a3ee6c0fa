/*
 * Maps MensagemFiscal onto TABMENSCAD with an assigned CM key and two enum-typed columns.
 */
using FluentNHibernate.Conventions.Helpers;
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Fiscal;
using GalraRo.Fiscal;

namespace GalraRo.Fiscal.Repositorios.NH.Mapeamentos
{
    using GalraRo.Data.NHibernate.Mapping.EnumMapper;
    public class MensagemFiscalMap : ClassMap<MensagemFiscal>
    {
        public MensagemFiscalMap()
        {
            Table("TABMENSCAD");

            Id(m => m.Codigo, "CM").GeneratedBy.Assigned();
            Map(m => m.Nome, "DISCRMENS");

            // TypeUserType over each enum decides how USOMENS and TIPO values are read and
            // written, in place of NHibernate's default enum handling.
            Map(m => m.Utilizacao, "USOMENS").CustomType<TypeUserType<UtilizacaoMensagemFiscal>>();
            Map(m => m.Tipo, "TIPO").CustomType<TypeUserType<TipoMensagemFiscal>>();
        }
    }
}
