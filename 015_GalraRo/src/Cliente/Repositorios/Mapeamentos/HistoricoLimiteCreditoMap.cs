/*
 * Maps HistoricoLimiteCredito onto FICHADECREDITO with OID as the key. Columns hold the credit
 * date, the limits, the type and the observation. References to the user, the release password
 * record and the client are loaded lazily, each by its own select.
 */
using GalraRo.Data.NHibernate.Mapping.EnumMapper;
using GalraRo.Entidades.Cliente;
using FluentNHibernate.Mapping;
using GalraRo.Comum;

namespace GalraRo.Cliente.Repositorios.Mapeamentos
{
    public class HistoricoLimiteCreditoMap : ClassMap<Entidades.Cliente.HistoricoLimiteCredito>
    {
        public HistoricoLimiteCreditoMap()
        {
            Table("FICHADECREDITO");

            // DynamicUpdate limits each UPDATE to the columns that changed.
            DynamicUpdate();

            Id(m => m.Codigo, "OID");

            Map(m => m.Data, "LIMITEDATA");
            Map(m => m.Limite, "LIMITEDECREDITO");
            Map(m => m.LimiteMensal, "LIMITEMENSAL");
            // Tipo is converted to and from TIPODECREDITO by the custom TypeUserType<TipoCredito>
            // instead of NHibernate's default handling.
            Map(m => m.Tipo, "TIPODECREDITO").CustomType<TypeUserType<TipoCredito>>();
            Map(m => m.Observacao, "OBSERVACAO");

            References(m => m.Usuario, "RUSUARIO").LazyLoad().Fetch.Select();
            References(m => m.SenhaLiberacao, "USULIB").LazyLoad().Fetch.Select();
            // RPESSOA is the column behind the Cliente.Codigo filter in
            // HistoricoLimiteCreditoRepository.
            References(m => m.Cliente, "RPESSOA").LazyLoad().Fetch.Select();
        }
    }
}
