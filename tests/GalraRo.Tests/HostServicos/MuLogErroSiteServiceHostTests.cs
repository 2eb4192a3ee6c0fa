/*
 * Checks that saving an e-commerce error log writes a dated MULOGERROSITE row, and that an object
 * the service does not know is refused.
 */
using GalraRo.Comum.Servicos;
using GalraRo.Domain.Orcamento.Contracts.Comum;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class MuLogErroSiteServiceHostTests
    {
        private readonly HostFixture _banco;

        public MuLogErroSiteServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void SalvarWritesTheErrorLogOfThePlatformAndRefusesAnUnknownObject()
        {
            Assert.Equal("MU Log Erro E-Commerce Gravado com Sucesso!", HostFixture.Chamar<IMuLogErroSiteService>(s => s.Salvar(new MuLogErroSiteContract
                { OidPlataforma = 39215, Objeto = "SKU", Codigo = "C3500", Operacao = "A", Estacao = "EST3500", MensagemErro = "timeout 3500" }).Data));
            // COMANDO must be stored as empty text rather than null, because in PostgreSQL a null
            // in a || concatenation makes the whole result null.
            Assert.Equal("SKU|A|39215|timeout 3500|", _banco.Executar("select objeto || '|' || operacao || '|' || rplataforma || '|' || msgerro || '|' || comando from mulogerrosite where codigo = @p0 and data is not null", "C3500"));
            // CAMISA is not a known integration object, so Salvar returns an error result whose
            // message names it.
            Assert.Equal("Objeto de integração ecommerce não definida para o Objeto [CAMISA] informado.", HostFixture.Chamar<IMuLogErroSiteService>(s => s.Salvar(new MuLogErroSiteContract
                { OidPlataforma = 39215, Objeto = "CAMISA", Codigo = "C3501", Operacao = "A", Estacao = "EST3500", MensagemErro = "x" }).Error.UserMessage));
        }
    }
}
