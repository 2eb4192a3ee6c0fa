using System;
using GalraRo.Cliente.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class AtendimentoServiceHostTests
    {
        private readonly HostFixture _banco;

        public AtendimentoServiceHostTests(HostFixture banco) => _banco = banco;

        // Listar joins the seller, whose mapping's formulas are T-SQL (top 1): getting one contact is the reading that
        // runs on PostgreSQL, for a contact without client (ClienteMap's Contato formula reads PESSOA_R, which no mapping makes).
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
