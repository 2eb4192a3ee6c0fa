/*
 * Covers two ITransportadoraService queries on rows inserted directly. The first finds the
 * carriers the route planner has yet to take. The second maps an e-commerce platform's carrier to
 * its ERP code, per branch.
 */
using System;
using System.Linq;
using GalraRo.Comum;
using GalraRo.Tests.Sql;
using GalraRo.Transporte.Contratos;
using GalraRo.Transporte.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class TransportadoraServiceHostTests
    {
        private readonly HostFixture _banco;

        public TransportadoraServiceHostTests(HostFixture banco) => _banco = banco;

        // For the route planner (Roteirizador 39733): the carriers created since the date that no control record holds
        // as sent (a status other than 38618, PendenteEnvio).
        [Fact]
        public void ObterTransportadorasListsTheNewCarriersThatTheRoutePlannerHasNotTakenYet()
        {
            // Two carriers are created after the filter date and one before it, so the date alone
            // leaves T7101 and T7102.
            foreach (var (codigo, criadoEm) in new[] { ("T7101", new DateTime(2026, 3, 2)), ("T7102", new DateTime(2026, 3, 2)), ("T7103", new DateTime(2026, 2, 27)) })
                _banco.Inserir("TABTRANFAT", ("CODTRAN", codigo), ("NOME", "Transp " + codigo), ("CRIADOEM", criadoEm));
            // This control record marks T7102 as already taken, so only T7101 should remain.
            _banco.Executar("insert into controleroteirizadortransportadora (id, codigotransportadora, oidstatus) values (@p0, 'T7102', 38620)", 7101);

            // StartsWith("T71") keeps out carriers from other tests in the same table.
            Assert.Equal("T7101:Transp T7101", HostFixture.Chamar<ITransportadoraService>(s => string.Join(",",
                s.ObterTransportadoras(new FiltrosPesquisaTransportadoraContract { OidIntegracao = (int)TipoIntegracaoSistema.Roteirizador, CriadoEm = new DateTime(2026, 3, 1) })
                    .Where(t => t.Codigo.StartsWith("T71")).Select(t => t.Codigo + ":" + t.Nome))));
        }

        [Fact]
        public void ObterMapeamentoTransportadoraECommercePrefersTheBranchMappingAndAnUnknownPlatformIsAnError()
        {
            // Both mappings are for integrator 38729: one for branch 7901 and one for branch 7.
            // The filter names branch 7901, so only T7901 is expected.
            _banco.Executar("insert into mapeamentointegrador (id, rintegrador, rdadoadicional, rfilial, valorintegrador, valorcorrespondente) " +
                            "values (@p0, 38729, 38805, @p1, @p2, @p3), (@p4, 38729, 38805, 7, @p5, @p6)", 7901, 7901, "Transp 7901", "T7901", 7902, "Geral 7902", "T7902");

            // Platform 1 has no definition, so the call throws; EndsWith checks only the message
            // that follows the exception type Chamar puts first.
            Assert.EndsWith(": Plataforma de integração ecommerce não definida para o OidPlataforma [1] informado.", HostFixture.Chamar<ITransportadoraService>(s =>
                s.ObterMapeamentoTransportadoraECommerce(new FiltrosMapeamentoTransportadoraECommerceaContract { OidPlataforma = 1 }).RowsCount.ToString()));
            Assert.Equal("T7901:Transp 7901", HostFixture.Chamar<ITransportadoraService>(s => string.Join(",",
                s.ObterMapeamentoTransportadoraECommerce(new FiltrosMapeamentoTransportadoraECommerceaContract { OidPlataforma = 38729, OidFilial = 7901 })
                    .Entities.Select(m => m.CodigoTransportadoraNoERP + ":" + m.NomeTransportadoraNoIntegrador))));
        }
    }
}
