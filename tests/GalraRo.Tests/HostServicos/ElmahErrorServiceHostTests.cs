using System;
using GalraRo.Comum.Servicos;
using GalraRo.Domain.Orcamento.Contracts.Comum;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class ElmahErrorServiceHostTests
    {
        private readonly HostFixture _banco;

        public ElmahErrorServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void CriarWritesTheErrorUnderTheIdItReturnsAndRefusesAnErrorWithoutApplication()
        {
            var id = HostFixture.Chamar<IElmahErrorService>(s => s.Criar(new ElmahErrorContract
            {
                Aplicacao = "Orcamento3300", Servidor = "localhost", Tipo = "System.Exception", Origem = "teste", Mensagem = "falhou 3300",
                Detalhamento = "detalhe", Usuario = "teste", Status = 500, ValorDataHora = new DateTime(2026, 12, 1)
            }).ToString());

            Assert.Equal("Orcamento3300|falhou 3300|500", _banco.Executar("select application || '|' || message || '|' || statuscode from elmah_error where errorid = @p0", Guid.Parse(id)));
            Assert.Equal("ServiceLayerException: Aplicação não informada. Não pode ser vazio.",
                HostFixture.Chamar<IElmahErrorService>(s => s.Criar(new ElmahErrorContract { Servidor = "localhost" }).ToString()));
        }
    }
}
