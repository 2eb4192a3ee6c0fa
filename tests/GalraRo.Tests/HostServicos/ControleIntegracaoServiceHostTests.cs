/*
 * Two tests on integration control records. Gravar, through the service, updates the existing
 * record for a key, adds a history entry, and refuses a contract without an integration oid. The
 * cleanup use case runs directly on a session opened from the host's session factory and deletes
 * old finished records while keeping pending or recent ones.
 */
using System;
using GalraRo.Application.Orcamento.CasosDeUso.ControleIntegracao;
using GalraRo.Domain.Orcamento.Contracts.Integracao;
using GalraRo.Integracao.Servicos;
using NHibernate;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class ControleIntegracaoServiceHostTests
    {
        private readonly HostFixture _banco;

        public ControleIntegracaoServiceHostTests(HostFixture banco) => _banco = banco;

        // VTEX 38729, CadastroProduto 38611; PendenteEnvio 38618 -> ProcessadoComSucesso 38620.
        [Fact]
        public void RecordsTheNewStatusOnTheControlOfTheKeyWithAHistoryEntry()
        {
            // A single pending control row, id 6131, exists for key 6131 and its related key 6132.
            _banco.Executar("insert into controleintegracao (id, oidintegracao, chaveprimaria, chaveprimariarelacionada, oidoperacao, dataoperacao, oidstatus, datastatus, idtipoerro, observacao) " +
                            "values (@p0, 38729, '6131', '6132', 38611, @p1, 38618, @p1, 0, 'pendente')", 6131, new DateTime(2026, 1, 5));

            // "True" is what Gravar returns for the new status.
            Assert.Equal("True", HostFixture.Chamar<IControleIntegracaoService>(s => s.Gravar(new ControleIntegracaoContract
            {
                OidIntegracao = 38729, OidOperacao = 38611, OidStatus = 38620, ChavePrimaria = "6131", ChavePrimariaRelacionada = "6132", Observacao = "integrado"
            }).ToString()));
            // The count of 1 shows that Gravar updated the existing row instead of adding one; the
            // history entries are matched by the seeded row's id, 6131.
            Assert.Equal("1:38620:integrado|38620:integrado", _banco.Executar(
                "select count(*) || ':' || max(c.oidstatus) || ':' || max(c.observacao) || '|' || (select string_agg(h.oidstatus || ':' || h.observacao, ',') " +
                "from controleintegracaohistorico h where h.idcontroleintegracao = @p0) from controleintegracao c where c.chaveprimaria = '6131'", 6131));
            // Without OidIntegracao, Gravar is refused with this message.
            Assert.Equal("ServiceLayerException: Oid tipo de integração não foi informado.", HostFixture.Chamar<IControleIntegracaoService>(s =>
                s.Gravar(new ControleIntegracaoContract { OidOperacao = 38611, OidStatus = 38620, ChavePrimaria = "6131" }).ToString()));
        }

        // ExcluirRegistrosControleIntegracaoDesnecessarios (an object of the container that no service operation calls,
        // so it runs here on the host's session factory): of the records older than the days, only the finished ones
        // (ProcessadoComSucesso 38620 ...) go; a pending one (38618) and a newer one stay.
        [Fact]
        public void ExcluirRegistrosDesnecessariosDeletesTheFinishedRecordsOlderThanTheDays()
        {
            // Rows dated 31 days ago are older than the 30-day limit and the one from 29 days ago
            // is not: 6141 is old and finished, 6142 old but pending, and 6143 recent.
            _banco.Executar("insert into controleintegracao (id, oidintegracao, chaveprimaria, oidoperacao, dataoperacao, oidstatus) values " +
                            "(@p0, 38729, '6141', 38611, @p1, 38620), (@p0 + 1, 38729, '6142', 38611, @p1, 38618), (@p0 + 2, 38729, '6143', 38611, @p2, 38620)",
                            6141, DateTime.Now.AddDays(-31), DateTime.Now.AddDays(-29));

            // The session is disposed by the using block; calling Resultado collects the use
            // case's outcome.
            using (var sessao = ((ISessionFactory)_banco.SessionFactoryObject.GetObject()).OpenSession())
                new ExcluirRegistrosControleIntegracaoDesnecessarios().Executar(new ExcluirRegistrosControleIntegracaoDesnecessariosInput { NumeroDeDias = 30 }, sessao).Resultado();

            // Only 6141 is gone.
            Assert.Equal("6142,6143", _banco.Executar("select string_agg(id::text, ',' order by id) from controleintegracao where id between @p0 and @p0 + 2", 6141));
        }
    }
}
