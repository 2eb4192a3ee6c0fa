using System;
using System.Linq;
using GalraRo.Cliente.Contratos.Atendimento;
using GalraRo.Cliente.Servicos;
using GalraRo.Comum.Contratos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class AtendimentoServiceHostTests
    {
        private readonly HostFixture _banco;

        public AtendimentoServiceHostTests(HostFixture banco) => _banco = banco;

        // Listar joins each contact's client (ClienteMap's formulas: COMUNICACAO.RTIPO compared with numbers, PESSOA_R) and
        // seller (VendedorMap's formulas: SELECT TOP 1) and pages the client's contacts, the latest first.
        [Fact]
        public void ListarGivesTheContactsOfAClientWithTheirSellerLatestFirst()
        {
            _banco.Executar("insert into cliente_r (oid, nome) values (@p0, 'Cliente 867'), (@p1, 'Cliente 8679')", 86701, 86709);
            _banco.Inserir("vendedocad", "codvend, nome", "V867", "Vendedor 867");
            _banco.Executar("insert into tbativicad (codativ, descricao) values ('8671', 'Visita 867')");
            _banco.Executar("insert into histatecad (id, codclie, codvend, codativ, dtativ, texto, lido) values (@p0, @p3, 'V867', '8671', @p5, 'primeira', true), " +
                            "(@p1, @p3, null, null, @p6, 'segunda', false), (@p2, @p4, 'V867', '8671', @p6, 'outro cliente', false)",
                86702, 86703, 86704, 86701, 86709, new DateTime(2026, 1, 5), new DateTime(2026, 1, 7));

            Assert.Equal("2: 86703 Cliente 867 - - segunda,86702 Cliente 867 Vendedor 867 Visita 867 primeira", HostFixture.Chamar<IAtendimentoService>(s =>
                s.Listar(new FiltrosListarAtendimentoContract { CodigoCliente = 86701, Ordenacao = OrdenacaoAtendimento.PorData, NumeroPagina = 1, TamanhoPagina = 10 }) is var r
                    ? r.RowsCount + ": " + string.Join(",", r.Entities.Select(a => $"{a.Codigo} {a.Cliente} {a.Vendedor ?? "-"} {a.Atividade ?? "-"} {a.Texto}"))
                    : null));
        }

        // Obter gives one contact with the names of its activity and reason.
        [Fact]
        public void GivesAContactWithTheNamesOfItsActivityClientAndReason()
        {
            _banco.Executar("insert into tbativicad (codativ, descricao) values (@p0, 'Visita')", "6171");
            _banco.Executar("insert into motivoscad (motivo, nome) values (@p0, 'Preço')", "6173");
            _banco.Executar("insert into histatecad (id, contato, dtativ, lido, telefone, texto, codativ, motivo) values (@p0, 'Ana', @p1, true, '1133334444', 'retornar', @p2, @p3)",
                6174, new DateTime(2026, 1, 5), "6171", "6173");

            Assert.Equal("Visita/Preço/Ana/1133334444/retornar/True", HostFixture.Chamar<IAtendimentoService>(s =>
                s.Obter(6174) is var a ? $"{a.Atividade}/{a.Motivo}/{a.Contato}/{a.Telefone}/{a.Texto}/{a.Lido}" : null));
            Assert.Equal("DomainLayerException: Atendimento 6179 não encontrado", HostFixture.Chamar<IAtendimentoService>(s => s.Obter(6179).Texto));
        }
    }
}
