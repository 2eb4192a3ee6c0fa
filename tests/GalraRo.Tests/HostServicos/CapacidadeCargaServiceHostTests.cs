using System;
using GalraRo.Application.Orcamento.Interfaces.CapacidadeCarga;
using GalraRo.Integracao.Contratos;
using GalraRo.Tests.Sql;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // VerificarDisponibilidadeCapacidadeDeCarga reads the route's capacity (CAPACIDADECARGA, CAPACIDADECARGA_ROTA) and
    // counts the route's orders delivered from the branch that day (PEDICLICAD, ITEMCLICAD), with the given T-SQL.
    [Collection(nameof(HostCollection))]
    public class CapacidadeCargaServiceHostTests
    {
        private readonly HostFixture _banco;

        public CapacidadeCargaServiceHostTests(HostFixture banco) => _banco = banco;

        // Capacity 1 with 1 of fitting in: one open order fills it, so the date needs a password (a cancelled order
        // does not count).
        [Fact]
        public void VerificarDisponibilidadeAsksForAPasswordWhenTheRouteIsFullButCanStillFitIn()
        {
            var data = new DateTime(2026, 12, 14);
            _banco.Executar("insert into capacidadecarga (id, filial, data, capacidade, encaixe) values (@p0, '41', @p1, 1, 1); " +
                            "insert into capacidadecarga_rota (rcapacidadecarga, codrote) values (@p0, 'R41')", 4101, data);
            foreach (var (pedido, situacao) in new[] { (4101, "I"), (4102, "3") })
            {
                _banco.Inserir("PEDICLICAD", ("NUMPED", pedido), ("SITVEN", situacao), ("CODROTE", "R41"));
                _banco.Inserir("ITEMCLICAD", ("ITEM", pedido), ("NUMPED", pedido), ("TIPOENTR", "F"), ("FILIAL", "41"), ("FILIALRETIRADA", "  "),
                    ("FILIALTRANSFERENCIA", "  "), ("FATURAMENTODIRETO", 0), ("DTPREVENT", data), ("SITFAT", "0"));
            }

            Assert.Equal("cadastro True, resposta False, senha True, bloqueia False", HostFixture.Chamar<ICapacidadeCargaService>(s =>
            {
                var c = s.VerificarDisponibilidadeCapacidadeDeCarga(new VerificarDisponibilidadeContract { Filial = "41", Rota = "R41", DataPrevisao = new DateTime(2026, 12, 14) });
                return $"cadastro {c.FilialDataComCadastroCapacidade}, resposta {c.Resposta}, senha {c.PedirSenhaLiberarDisponibilidade}, bloqueia {c.BloquearDataPrevista}";
            }));
            Assert.Contains("Parâmetro (Filial) não informado.", HostFixture.Chamar<ICapacidadeCargaService>(s =>
                s.VerificarDisponibilidadeCapacidadeDeCarga(new VerificarDisponibilidadeContract { Rota = "R41", DataPrevisao = new DateTime(2026, 12, 14) }).Resposta.ToString()));
        }
    }
}
