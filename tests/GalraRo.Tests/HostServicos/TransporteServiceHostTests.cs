/*
 * Checks ITransporteService.ListarConhecimentoTransportePorOrcamento. A bill of lading linked to
 * order 7952 through its item row comes back with its number, observation and load list. An order
 * with no bill throws.
 */
using System;
using System.Linq;
using GalraRo.Transporte.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class TransporteServiceHostTests
    {
        private readonly HostFixture _banco;

        public TransporteServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void ListarConhecimentoTransportePorOrcamentoGivesTheBillsOfTheOrderAndNoneIsAnError()
        {
            _banco.Executar("insert into conhecimentotransporte (numeroconhecimento, datacadastro, observacao) values (@p0, @p1, @p2)", 7951, new DateTime(2026, 12, 1), "CT 7951");
            // The item row ties bill 7951 to order 7952 and gives numerolista 12, which is read
            // back as Carga.
            _banco.Executar("insert into itemconhecimentotransporte (id, numeroconhecimento, numerolista, numped) values (@p0, @p1, @p2, @p3)", 7951, 7951, 12, 7952);

            // Order 7953 has no item row, so the call throws RegisterNotFoundException rather than
            // returning an empty list.
            Assert.Equal("RegisterNotFoundException: Registro não encontrado.", HostFixture.Chamar<ITransporteService>(s =>
                s.ListarConhecimentoTransportePorOrcamento(7953).Count.ToString()));
            Assert.Equal("7951:CT 7951:12", HostFixture.Chamar<ITransporteService>(s =>
                string.Join(",", s.ListarConhecimentoTransportePorOrcamento(7952).Select(c => c.Codigo + ":" + c.Observacao + ":" + c.Carga))));
        }
    }
}
