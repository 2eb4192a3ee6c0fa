/*
 * One test drives the quotation service on the host: it seeds a person and an ITEMAUTORIZADO row
 * with a password, starts a quotation and sets its customer. It then defines the authorised person
 * twice, first by password and then by code, reading it back after each. A last call on the same
 * quotation gives a wrong password.
 */
using GalraRo.Venda.Contratos.Orcamento.Autorizado;
using GalraRo.Venda.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // The authorised buyer of a quotation of the Fenix stand-in: one the customer authorised (ITEMAUTORIZADO), chosen by
    // password or by code, with its note; a wrong password gives the component's answer.
    [Collection(nameof(HostCollection))]
    public class AutorizadoOrcamentoHostTests
    {
        private readonly HostFixture _banco;

        public AutorizadoOrcamentoHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void DefinirAutorizadoTakesThePersonTheCustomerAuthorised()
        {
            _banco.Inserir("cliente_r", "oid, nome, razaosocial, identificador, cid", 29070, "Ana 29", "Ana 29", "29292929292", 45);
            _banco.Executar("insert into itemautorizado (oid, ritem, rpessoa, raprovadopor, rcanceladopor, senha) values (@p0, @p1, @p2, 0, 0, 's29')", 129070, OrcamentoNoHost.Cliente, 29070);
            var identificador = OrcamentoNoHost.Iniciar(_banco);

            // Both lookups resolve to the same person, so the two halves differ only in the note:
            // the second DefinirAutorizado replaces "Retira 29" with "Outra".
            Assert.Equal("Ana 29 Retira 29; Ana 29 Outra", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
            {
                // Set first because the authorisation row above hangs on this customer's code.
                s.AtualizaClienteOrcamento(id, OrcamentoNoHost.Cliente, false);
                s.DefinirAutorizado(new DefinirAutorizadoEntradaContract { IdentificadorOrcamento = id, Senha = "s29", Observacao = "Retira 29" });
                var autorizado = s.ObterAutorizado(id);
                s.DefinirAutorizado(new DefinirAutorizadoEntradaContract { IdentificadorOrcamento = id, CodigoAutorizado = 29070, Observacao = "Outra" });
                var porCodigo = s.ObterAutorizado(id);
                return $"{autorizado.Nome} {autorizado.Observacao}; {porCodigo.Nome} {porCodigo.Observacao}";
            }));
            // The expected text is an exception's type and message rather than a value of
            // VendaComAutorizado; TrimEnd drops trailing whitespace from what comes back.
            Assert.Equal("DomainLayerException: Senha do autorizado inválida.", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
                s.DefinirAutorizado(new DefinirAutorizadoEntradaContract { IdentificadorOrcamento = id, Senha = "x29" }).VendaComAutorizado.ToString()).TrimEnd());
        }
    }
}
