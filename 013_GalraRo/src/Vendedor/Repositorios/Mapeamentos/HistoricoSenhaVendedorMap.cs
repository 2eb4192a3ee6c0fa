/*
 * Maps password-history rows in CONTROLESENHAVENDEDOR to HistoricoSenhaVendedor, each with a
 * database-generated identity key and a lazily loaded seller reference through CODVEND.
 */
using GalraRo.Core.DB;
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Vendedor;

namespace GalraRo.Vendedor.Repositorios.Mapeamentos
{
    public class HistoricoSenhaVendedorMap : ClassMap<HistoricoSenhaVendedor>
    {
        public HistoricoSenhaVendedorMap()
        {
            Table("CONTROLESENHAVENDEDOR");
            Id(m => m.Id, "Id").GeneratedBy.Identity();

            Map(m => m.SenhaVendedor, "SENHAVEN");
            Map(m => m.DataTroca, "DATATROCA");

            // The seller is loaded by a separate select on first access.
            References(m => m.Vendedor, "CODVEND").LazyLoad().Fetch.Select();
        }
    }
}
