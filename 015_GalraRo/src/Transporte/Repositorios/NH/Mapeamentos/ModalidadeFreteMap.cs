/*
 * Maps freight modalities (ModalidadeFrete) to MODALIDADEFRETE with a database identity key,
 * storing an internal code, a SEFAZ code and a description as plain columns.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Transporte;

namespace GalraRo.Transporte.Repositorios.NH.Mapeamentos
{
    public class ModalidadeFreteMap : ClassMap<ModalidadeFrete>
    {
        public ModalidadeFreteMap()
        {
            Table("MODALIDADEFRETE");
            DynamicUpdate();

            Id(m => m.Id, "ID").GeneratedBy.Identity();
            Map(m => m.Codigo, "CODIGO");
            Map(m => m.CodigoSefaz, "CODIGOSEFAZ");
            Map(m => m.Descricao, "DESCRICAO");
        }
    }
}
