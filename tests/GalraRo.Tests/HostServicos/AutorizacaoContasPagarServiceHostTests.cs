using System;
using System.Linq;
using GalraRo.Financeiro.Servicos.Spec;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class AutorizacaoContasPagarServiceHostTests
    {
        private readonly HostFixture _banco;

        public AutorizacaoContasPagarServiceHostTests(HostFixture banco) => _banco = banco;

        // The follow-ups of purchase note 5801, newest first.
        [Fact]
        public void ListsTheFollowUpsOfANoteAndRequiresTheObservationOfANewOne()
        {
            _banco.Executar("insert into acompanhamento (oid, data, observacao, rtipo, rusuario, ritem) values (@p0, @p2, 'visto 5801', 0, 1, @p1), (@p0 + 1, @p3, 'alerta 5801', 0, 1, @p1)",
                5801, 5801, new DateTime(2026, 4, 1), new DateTime(2026, 4, 2));

            Assert.Equal("2: alerta 5801,visto 5801", HostFixture.Chamar<IAutorizacaoContasPagarService>(s =>
            {
                var pagina = s.ConsultarAcompanhamentoNota(5801, 1, 10);
                return pagina.RowsCount + ": " + string.Join(",", pagina.Entities.Select(a => a.Observacao));
            }));
            Assert.Equal("DomainLayerException: O campo \"Observação\" é obrigatório.", HostFixture.Chamar<IAutorizacaoContasPagarService>(s =>
                s.InserirAcompanhamento(5801, "").RowsCount.ToString()));
        }
    }
}
