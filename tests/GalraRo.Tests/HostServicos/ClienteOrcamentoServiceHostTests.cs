/*
 * Three tests on a quotation's customer, built on OrcamentoNoHost: Iniciar gives a new quotation's
 * identifier, Salvo the number of a saved one, and Cliente the customer code. The first reads the
 * customer before and after it is set, along with a parameter kept for that customer. The second
 * lists the customer's open quotations before and after the saved one's situation is set to '3'.
 * The third turns on customer validation and reads the question raised about open orders.
 * Parameters written to the shared database are reset so that they do not leak into other tests.
 */
using System;
using System.Linq;
using GalraRo.Core.Exceptions;
using GalraRo.Core.Exceptions.CustomExceptions;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Venda.Servicos;
using Newtonsoft.Json;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // The customer of a quotation of the Fenix stand-in, read from CLIENTE_R when the quotation takes it, and the
    // customer's open quotations among those saved (PEDICLICAD).
    [Collection(nameof(HostCollection))]
    public class ClienteOrcamentoServiceHostTests
    {
        private readonly HostFixture _banco;

        public ClienteOrcamentoServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void GivesTheQuotationsCustomerAndTheCustomersOwnParameter()
        {
            var identificador = OrcamentoNoHost.Iniciar(_banco);

            // Before a customer is set, the result or its name is null, and either gives "none".
            Assert.Equal("none", OrcamentoNoHost.Chamar<IClienteOrcamentoService>(identificador, (id, s) => s.ObterClienteOrcamento(id)?.Nome ?? "none"));

            // The result is turned into a string only to fit Chamar's function and is dropped; the
            // call is made for its side effect on the quotation.
            OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) => s.AtualizaClienteOrcamento(id, OrcamentoNoHost.Cliente, false).CodigoCliente.ToString());
            // The parameter is stored for this customer alone with "S", which the permission below
            // reads back as True.
            OrcamentoNoHost.Parametro(_banco, "PERMITE_INFORMAR_LINHA_PEDIDO_COMPRA_ORCAMENTO", OrcamentoNoHost.Cliente, "S");

            // Code, name and CPF/CNPJ are those of the customer OrcamentoNoHost seeds.
            Assert.Equal("1600 Caio 16 16161616161, True", OrcamentoNoHost.Chamar<IClienteOrcamentoService>(identificador, (id, s) =>
            {
                var cliente = s.ObterClienteOrcamento(id);
                return $"{cliente.Codigo} {cliente.Nome} {cliente.CpfCnpj}, {s.ObterPermissaoInformarLinhaPedidoCompra(id)}";
            }));
        }

        [Fact]
        public void ConsultarOrcamentosEmAbertoListsTheCustomersSavedQuotationUntilItIsCancelled()
        {
            var numero = OrcamentoNoHost.Salvo(_banco);

            Assert.Equal("True: F16 V16 Vera 16 12.5", OrcamentoNoHost.Chamar<IClienteOrcamentoService>(numero.ToString(), (n, s) =>
            {
                // Today is used at both ends of the range because Salvo saves the quotation today;
                // one page of 50 is enough to hold it.
                var abertos = s.ConsultarOrcamentosEmAberto(new PesquisaOrcamentoAbertoContract
                {
                    Codigo = OrcamentoNoHost.Cliente, CodigoFilial = "F16", DataInicial = DateTime.Today, DataFinal = DateTime.Today, NumeroPagina = 1, TamanhoPagina = 50
                }).Entities;
                // Single fails if the saved quotation is missing or listed twice.
                var aberto = abertos.Single(o => o.NumeroPedido == int.Parse(n));
                return $"{aberto.DataPedido == DateTime.Today}: {aberto.Filial} {aberto.CodigoVendedor} {aberto.NomeVendedor} {aberto.ValorPedido}";
            }));

            // Cancelled, it is no longer open (with no other open one left, the list is the program's "not found").
            _banco.Executar("update pediclicad set sitven = '3' where numped = @p0", numero);
            // An empty match and RegisterNotFoundException both end as "False".
            Assert.Equal("False", OrcamentoNoHost.Chamar<IClienteOrcamentoService>(numero.ToString(), (n, s) =>
            {
                try
                {
                    return s.ConsultarOrcamentosEmAberto(new PesquisaOrcamentoAbertoContract
                    {
                        Codigo = OrcamentoNoHost.Cliente, CodigoFilial = "F16", DataInicial = DateTime.Today, DataFinal = DateTime.Today, NumeroPagina = 1, TamanhoPagina = 50
                    }).Entities.Any(o => o.NumeroPedido == int.Parse(n)).ToString();
                }
                catch (RegisterNotFoundException)
                {
                    return "False";
                }
            }));
        }

        // With ORCAMENTO_VERIFICA_CLIENTE, a quotation's customer set with validation asks whether to go on when the customer
        // has open orders (ListarPedidosEmAberto), as a saved quotation is: the question's data list them.
        [Fact]
        public void AtualizaClienteOrcamentoWithValidationAsksAboutTheCustomersOpenOrders()
        {
            var numero = OrcamentoNoHost.Salvo(_banco);
            // The three parameters get fixed oids so they can be overwritten later.
            _banco.Parametro(16080, "ORCAMENTO_VERIFICA_CLIENTE", "S");
            _banco.Parametro(16081, "BLOQUEIA_CONSULTA_VENDAS_ORCAMENTO", "N");
            _banco.Parametro(16082, "VENDEDOR_RELACIONADO_GRAVACAO_ORCAMENTO", "N");
            string resposta;
            // The finally block turns the check off even when the call throws, so tests sharing
            // the collection do not see it switched on.
            try
            {
                resposta = OrcamentoNoHost.Chamar<IOrcamentoService>(OrcamentoNoHost.Iniciar(_banco), (id, s) =>
                {
                    try
                    {
                        return s.AtualizaClienteOrcamento(id, OrcamentoNoHost.Cliente, true).CodigoCliente.ToString();
                    }
                    catch (ValidacaoClienteOrcamentoException e)
                    {
                        // The exception's DomainData is serialised, so the assertions can match
                        // its JSON text.
                        return JsonConvert.SerializeObject(e.DomainData);
                    }
                });
            }
            finally
            {
                _banco.Parametro(16080, "ORCAMENTO_VERIFICA_CLIENTE", "N");
            }

            Assert.StartsWith("{\"existeOrcamentosEmAberto\":{", resposta);
            // The entry lists the saved quotation's seller, number and value.
            Assert.Contains($"\"NomeVendedor\":\"Vera 16\",\"Numero\":{numero},\"Valor\":12.5,", resposta);
        }
    }
}
