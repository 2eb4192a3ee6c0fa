/*
 * Maps each password-history entry to a CONTROLESENHAVENDEDOR row holding the vendor password, the
 * change date and the owning vendor's code.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Vendedor;
namespace GalraRo.Vendedor.Repositorios.Mapeamentos
{
    public class HistoricoSenhaVendedorMap : ClassMap<HistoricoSenhaVendedor>
    {
        public HistoricoSenhaVendedorMap()
        {
            #region Tabela e Chave Primária
                Table("CONTROLESENHAVENDEDOR");
                // The database generates Id on insert.
                Id(m => m.Id, "Id").GeneratedBy.Identity();
            #endregion

            #region Propriedades
            Map(m => m.SenhaVendedor,"SENHAVEN");
            Map(m => m.DataTroca, "DATATROCA");
            #endregion

            #region Propriedades de Relacionamento
                // The vendor loads lazily, with a separate select, on first access. Through
                // CODVEND this links back to VendedorMap's HistoricoSenha collection.
                References(m => m.Vendedor, "CODVEND").LazyLoad().Fetch.Select();
            #endregion
        }
    }
}
