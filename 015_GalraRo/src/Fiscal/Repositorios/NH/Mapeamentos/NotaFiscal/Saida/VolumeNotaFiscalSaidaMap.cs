/*
 * Maps each CARVOLUFAT row to a volume of an outgoing note, with quantity and weights, linked to
 * its note through NUMORD.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Fiscal.NotaFiscal.Saida;

namespace GalraRo.Fiscal.Repositorios.NH.Mapeamentos.NotaFiscal.Saida
{
   
    public class VolumeNotaFiscalSaidaMap : ClassMap<VolumeNotaFiscalSaida>
    {
        public VolumeNotaFiscalSaidaMap()
        {
            base.Table("CARVOLUFAT");

            base.Id(m => m.Codigo, "ITEM");

            base.Map(m => m.Quantidade, "QUANTID");

            base.Map(m => m.PesoBruto, "PESOBRUTO");

            base.Map(m => m.PesoLiquido, "PESOLIQU");

            // NUMORD is written from this reference, and the note is loaded by a separate select
            // when first accessed.
            base.References(m => m.NotaFiscal, "NUMORD")
                .LazyLoad()
                .Fetch.Select();
        }
    }
}
