/*
 * Exercises the common service on the running host: liveness, states, cities, postal code lookup,
 * districts, address classifications and mail delivery. Each test seeds its tables through the
 * shared fixture and compares the flattened result with an expected text, and refusals come back
 * from HostFixture.Chamar as exception type and message. The classification test also calls
 * IOrcamentoService to compare its narrower listing with the common one. The mail test starts a
 * local SMTP process, sends through the service, stops the process and then inspects the stored
 * messages.
 */
using System.Linq;
using GalraRo.Comum.Contratos;
using GalraRo.Entidades.Comum;
using GalraRo.Comum.Servicos;
using GalraRo.Venda.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class ComumServiceHostTests
    {
        private readonly HostFixture _banco;

        public ComumServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void HostAnswersEstouVivoAndListsTheStatesOfTheDatabase()
        {
            // The state's name lives in item and its abbreviation in provincia_r, both under oid
            // 35.
            _banco.Executar("insert into item (oid, nome) values (@p0, @p1)", 35, "São Paulo");
            _banco.Executar("insert into provincia_r (oid, sigla) values (@p0, @p1)", 35, "SP");

            Assert.Equal("True", HostFixture.Chamar<IComumService>(s => s.EstouVivo().ToString()));
            // The expected text assumes SP is the only state row present.
            Assert.Equal("SP", HostFixture.Chamar<IComumService>(s => string.Join(",", s.ListarEstados().Select(e => e.Sigla))));
        }

        // CidadeRepository lowercases the name it is given; the database compares it as SQL Server does, whatever the case.
        [Fact]
        public void ListarCidadesFindsACityByItsNameInAnotherCase()
        {
            // Item rows for the state and both cities, sharing oids with the provincia_r and
            // cidade_r rows below.
            _banco.Executar("insert into item (oid, nome) values (@p0, 'Pernambuco'), (@p1, 'Recife'), (@p2, 'Olinda')", 38840, 38841, 38842);
            _banco.Executar("insert into provincia_r (oid, sigla) values (@p0, 'PE')", 38840);
            _banco.Executar("insert into cidade_r (oid, nome, rprovincia) values (@p0, 'Recife', @p2), (@p1, 'Olinda', @p2)", 38841, 38842, 38840);

            // Lowercase "recife" finds the city stored as "Recife" in state 38840. Olinda, in the
            // same state, is filtered out by name.
            Assert.Equal("38841 Recife", HostFixture.Chamar<IComumService>(s => string.Join(",", s.ListarCidades(38840, "recife").Select(c => c.Codigo + " " + c.Nome))));
        }

        [Fact]
        public void ObterCepPorEnderecoRefusesAnEmptyAddress()
        {
            // An empty search contract is refused with a DomainLayerException. RowsCount is read
            // only to force the call.
            Assert.Equal("DomainLayerException: Não há informações suficientes para busca do CEP. Informe mais dados do endereço.",
                HostFixture.Chamar<IComumService>(s => s.ObterCepPorEndereco(new PesquisaCepContract()).RowsCount.ToString()));
        }
        // The Fenix component's address classes: a postal code's address (CEP, its city CIDADE_R), refused when the code is
        // not kept; the districts registered beforehand (BAIRRO) by the start of the name; the address classifications
        // (the categories beside Comercial, 1068), which the quotation's listing thins by its parameters.
        [Fact]
        public void GivesAPostalCodesAddressTheDistrictsByNameAndTheAddressClassifications()
        {
            // These three parameters are set to "S" before the postal code lookup and the two
            // classification listings below.
            _banco.Parametro(31041, "OBTER_ENDERECO_AUTOMATICAMENTE_PELO_CEP", "S");
            _banco.Parametro(31042, "BLOQ_END_COB_ORCAMENTO", "S");
            _banco.Parametro(31043, "UTILIZAR_ENDERECO_FATURAMENTO_ORC", "S");
            _banco.Executar("insert into cidade_r (oid, nome, rprovincia) values (31052, 'Porto Velho', 31051)");
            // The postal code is stored without punctuation, linked to city 31052 and carrying the
            // abbreviation RO.
            _banco.Inserir("cep", "cep, tipologradouro, logradouro, bairro, cidade, uf, rcidade", "31000001", "Rua", "das Flores", "Centro", "Porto Velho", "RO", 31052);
            // Two district names start with "Vila 31" in different case, while "Centro 31" does
            // not.
            _banco.Executar("insert into bairro (oid, nome) values (31061, 'Vila 31 Norte'), (31062, 'Centro 31'), (31063, 'vila 31 Sul')");
            // Address classifications are the categories under 31070; 1064, 1065 and 1068 are the
            // ones checked below.
            _banco.Executar("insert into categoria_r (oid, nome, rsuper) values (31070, 'Endereço', 7), (1064, 'Entrega', 31070), (1065, 'Cobrança', 31070), (1068, 'Comercial', 31070)");

            // "31.000-001", with its dot and dash, still finds the row stored as 31000001. City
            // and state come from city row 31052 and its province 31051, with RO as the
            // abbreviation.
            Assert.Equal("Rua das Flores|Centro|31052:Porto Velho|31051:RO", HostFixture.Chamar<IComumService>(s => s.ObterEnderecoPorCep("31.000-001") is var e
                ? $"{e.Logradouro}|{e.Bairro}|{e.Cidade.Codigo}:{e.Cidade.Nome}|{e.Estado.Codigo}:{e.Estado.Sigla}" : null));
            // A code with no row is refused. Reading Bairro only forces the call.
            Assert.Equal("DomainLayerException: Não foi possível localizar endereço para o CEP informado.", HostFixture.Chamar<IComumService>(s => s.ObterEnderecoPorCep("31000002").Bairro));
            // "VILA 31" matches both names that start that way, whatever their case, and leaves
            // out Centro 31.
            Assert.Equal("31061:Vila 31 Norte,31063:vila 31 Sul", HostFixture.Chamar<IComumService>(s => string.Join(",", s.ListarBairrosPreCadastrados("VILA 31").Select(b => b.Codigo + ":" + b.Nome))));
            // The common listing returns all three classifications.
            Assert.Equal("1064:Entrega,1065:Cobrança,1068:Comercial", HostFixture.Chamar<IComumService>(s => string.Join(",", s.ListarClassificacoesEndereco().Select(c => c.Codigo + ":" + c.Nome))));
            // The quotation service's listing leaves out 1065 Cobrança under the parameters set
            // above.
            Assert.Equal("1064,1068", HostFixture.Chamar<IOrcamentoService>(s => string.Join(",", s.ListarClassificacoesEndereco().Select(c => c.Codigo))));
        }

        // EnviarEmail through the mail stand-in (stubs/smtp) at the parameters' server, port, sender and login, over TLS
        // (38083): the subject, the recipients and copy, the body and the attachment arrive; a mail without a subject is
        // refused before it is sent.
        [Fact]
        public void EnviarEmailDeliversTheMailWithItsAttachmentAndRefusesOneWithoutSubject()
        {
            // The server, port, sender, login and protocol parameters the service reads when
            // sending.
            foreach (var (oid, nome, valor) in new[] { (40401, "EMAIL_ORC_SERVIDOR_SMTP", "localhost"), (40402, "PORTA_COMUNICACAO_ENVIO_EMAIL", "25025"),
                         (40403, "EMAIL_ORC_ENDERECO_REMETENTE", "orcamento40@galraro.example"), (40404, "EMAIL_USUARIO_REMETENTE", "orcamento40"),
                         (40405, "EMAIL_SENHA_REMETENTE", "senha40"), (40406, "EMAIL_ORC_PROTOCOLO_AUTENTICACAO", "38083") })
                _banco.Parametro(oid, nome, valor);

            // Starts the SMTP process with the same login the parameters give. pasta is the folder
            // where it stores what it receives.
            var smtp = ServidorEmail.Iniciar("orcamento40", "senha40", out var pasta);
            // The process is killed in finally, so it never outlives the test even when an
            // assertion inside fails.
            try
            {
                // EnviarEmail returns nothing, so the lambda returns an empty string. Any
                // exception would replace it with its type and message.
                Assert.Equal("", HostFixture.Chamar<IComumService>(s =>
                {
                    s.EnviarEmail(new EnviarEmailContract
                    {
                        Destinatarios = new[] { "ana40@galraro.example", "bia40@galraro.example" }, ListaCopia = new[] { "caio40@galraro.example" },
                        Assunto = "Orçamento 40407", Mensagem = "<p>Segue o orçamento 40407.</p>",
                        Anexos = new[] { new AnexoEmail { NomeArquivo = "orcamento40407.txt", Arquivo = System.Text.Encoding.UTF8.GetBytes("Orçamento 40407: 3 itens") } }
                    });
                    return "";
                }));
                // A mail without Assunto is refused. TrimEnd drops any whitespace after the
                // message.
                Assert.Equal("DomainLayerException: Informe o assunto", HostFixture.Chamar<IComumService>(s =>
                {
                    s.EnviarEmail(new EnviarEmailContract { Destinatarios = new[] { "ana40@galraro.example" }, Mensagem = "<p>Sem assunto</p>" });
                    return "";
                }).TrimEnd());
            }
            finally
            {
                if (!smtp.HasExited) smtp.Kill();
            }

            // Messages are read only after the process is stopped. Exactly one message means the
            // mail without a subject never reached the server.
            var mensagem = Assert.Single(ServidorEmail.Recebidas(pasta));
            // Per RFC 3848, ESMTPSA in the Received header marks a session over TLS with
            // authentication.
            Assert.Contains("with ESMTPSA", mensagem.Cabecalhos["received"]);
            // Both recipients arrive in To and the copy in Cc, and the subject keeps its accented
            // character.
            Assert.Equal("orcamento40@galraro.example|ana40@galraro.example, bia40@galraro.example|caio40@galraro.example|Orçamento 40407",
                string.Join("|", new[] { "from", "to", "cc", "subject" }.Select(c => mensagem.Cabecalhos[c])));
            Assert.Contains("<p>Segue o orçamento 40407.</p>", mensagem.Corpo);
            // The attachment decodes back to the UTF-8 text that was sent.
            Assert.Equal("Orçamento 40407: 3 itens", mensagem.Anexos["orcamento40407.txt"]);
        }
    }
}
