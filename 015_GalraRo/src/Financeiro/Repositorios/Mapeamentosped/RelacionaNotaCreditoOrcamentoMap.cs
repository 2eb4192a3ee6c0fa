/*
 * Maps RelacionaNotaCreditoOrcamento to its table column by column, with lazy loading, dynamic
 * updates and a read-write second-level cache.
 */
using GalraRo.Entidades.Financeiro;
using FluentNHibernate.Mapping;

namespace GalraRo.Financeiro.Repositorios.Mapeamentosped
{
    public class RelacionaNotaCreditoOrcamentoMap : ClassMap<RelacionaNotaCreditoOrcamento>
    {
        public RelacionaNotaCreditoOrcamentoMap()
        {
            Table("RelacionaNotaCreditoOrcamento");
            DynamicUpdate();
            // Read-write caching keeps cached entries in step with updates made through
            // NHibernate. Changes made directly in the database are not seen until the entry
            // leaves the cache.
            Cache.ReadWrite();
            LazyLoad();
            Id(m => m.Id,"Id");
            Map(m => m.ValorCredito, "ValorCredito");
            Map(m => m.Data, "Data");
            Map(m => m.DataImpressao, "DataImpressao");
            Map(m => m.NumeroVias, "NVias");
            Map(m => m.CodigoVendedor, "CodVend");
            Map(m => m.OidNotaCredito, "rOidNotaCredito");
            Map(m => m.NumPed, "NUMPED");
            Map(m => m.DescontoMaximo, "DESCMAXIMO");
        }
    }
}
