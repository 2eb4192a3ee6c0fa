/*
 * Maps Comunicacao to COMUNICACAO: a value in VALOR, a TipoComunicacao in RTIPO, and lazily loaded
 * links to an Item and an Endereco.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Comum;

namespace GalraRo.Dominio.Repositorios.Mapeamentos
{
    public class ComunicacaoMap : ClassMap<Comunicacao>
    {
        public ComunicacaoMap()
        {
            Table("COMUNICACAO");
            DynamicUpdate();

            Id(m => m.Codigo, "OID").GeneratedBy.Assigned();

            Map(m => m.Valor, "VALOR");
            // RTIPO is read and written through the custom TypeUserType for TipoComunicacao rather
            // than NHibernate's default enum handling.
            Map(m => m.Tipo, "RTIPO")
                .CustomType<Data.NHibernate.Mapping.EnumMapper.TypeUserType<GalraRo.Comum.TipoComunicacao>>();

            References(m => m.Item, "RITEM")
                .LazyLoad().Fetch.Select();

            References(m => m.Endereco, "RENDERECO")
                .LazyLoad().Fetch.Select();
        }
    }
}
