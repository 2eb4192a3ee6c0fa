using System;
using GalraRo.Domain.Orcamento.Contracts.Integracao;
using GalraRo.Integracao.Servicos;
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
            _banco.Executar("insert into controleintegracao (id, oidintegracao, chaveprimaria, chaveprimariarelacionada, oidoperacao, dataoperacao, oidstatus, datastatus, idtipoerro, observacao) " +
                            "values (@p0, 38729, '6131', '6132', 38611, @p1, 38618, @p1, 0, 'pendente')", 6131, new DateTime(2026, 1, 5));

            Assert.Equal("True", HostFixture.Chamar<IControleIntegracaoService>(s => s.Gravar(new ControleIntegracaoContract
            {
                OidIntegracao = 38729, OidOperacao = 38611, OidStatus = 38620, ChavePrimaria = "6131", ChavePrimariaRelacionada = "6132", Observacao = "integrado"
            }).ToString()));
            Assert.Equal("1:38620:integrado|38620:integrado", _banco.Executar(
                "select count(*) || ':' || max(c.oidstatus) || ':' || max(c.observacao) || '|' || (select string_agg(h.oidstatus || ':' || h.observacao, ',') " +
                "from controleintegracaohistorico h where h.idcontroleintegracao = @p0) from controleintegracao c where c.chaveprimaria = '6131'", 6131));
            Assert.Equal("ServiceLayerException: Oid tipo de integração não foi informado.", HostFixture.Chamar<IControleIntegracaoService>(s =>
                s.Gravar(new ControleIntegracaoContract { OidOperacao = 38611, OidStatus = 38620, ChavePrimaria = "6131" }).ToString()));
        }
    }
}
