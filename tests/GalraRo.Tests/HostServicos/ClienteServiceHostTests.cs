/*
 * Runs the customer service end to end against the hosted program. Each test seeds rows straight
 * into the database through the shared fixture's Executar and Parametro, then calls
 * IClienteService through HostFixture.Chamar and compares one joined string. Chamar takes a lambda
 * that turns the service's answer into text. The expected texts show that a thrown exception comes
 * back as its type name and message rather than failing the test. Flattening results with
 * string.Join lets a single Assert.Equal check values, order and count at once, and the Salvar
 * tests read back with ObterCliente, so both methods must agree on where contact data is kept.
 */
using System;
using System.Linq;
using GalraRo.Cliente.Contratos;
using GalraRo.Cliente.Servicos;
using GalraRo.Domain.Orcamento.Contracts.Cliente;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    /// <summary>
    /// Being in the HostCollection xUnit collection, the class gets the same HostFixture instance
    /// as the other host test classes and does not run in parallel with them. Rows one test seeds
    /// may still be present for the next, and the seeded oids do not overlap between tests.
    /// </summary>
    [Collection(nameof(HostCollection))]
    public class ClienteServiceHostTests
    {
        /// <summary>
        /// xUnit injects this fixture. It is used only to seed rows, while the service calls go
        /// through the static HostFixture.Chamar.
        /// </summary>
        private readonly HostFixture _banco;

        public ClienteServiceHostTests(HostFixture banco) => _banco = banco;

        // The client's credit limit history is read from the database by the program itself.
        [Fact]
        public void ListsTheCreditLimitHistoryOfAClientNewestFirst()
        {
            // This row's name is what the history shows as the user of both limit rows (rusuario
            // 6182).
            _banco.Executar("insert into item (oid, nome) values (@p0, 'Gerente 6182')", 6182);
            // The second limit row's usulib "6184" matches this codsen and shows as its
            // SenhaLiberacao "Diretor". The first row's null usulib shows as an empty field.
            _banco.Executar("insert into senhvencad (codsen, nomeaut) values (@p0, 'Diretor')", "6184");
            // Two limit rows for customer 6183 (rpessoa): 6181 at 1000 with type '1', and the
            // later-dated 6185 at 1500 with type '2'. The expected text shows type '1' described
            // as Normal and '2' as Bloqueado.
            _banco.Executar("insert into fichadecredito (oid, limitedata, limitedecredito, limitemensal, tipodecredito, observacao, rusuario, usulib, rpessoa) values " +
                            "(@p0, @p1, 1000, 200, '1', 'abertura', @p2, null, @p3), (@p4, @p5, 1500, 300, '2', 'atraso', @p2, @p6, @p3)",
                6181, new DateTime(2026, 1, 5), 6182, 6183, 6185, new DateTime(2026, 2, 5), "6184");

            // Newest first puts 6185 before 6181 even though it was inserted second. The trailing
            // colon of the 6181 entry is its empty release password.
            Assert.Equal("6185:1500:Bloqueado:atraso:Gerente 6182:Diretor,6181:1000:Normal:abertura:Gerente 6182:", HostFixture.Chamar<IClienteService>(s => string.Join(",",
                s.ListarHistoricoLimiteCredito(new ListarHistoricoLimiteCreditoContract { CodigoCliente = 6183, NumeroPagina = 1, TamanhoPagina = 10 }).Entities
                    .Select(h => $"{h.Codigo}:{h.Limite}:{h.DescricaoTipo}:{h.Observacao}:{h.Usuario}:{h.SenhaLiberacao}"))));
            // A simplified registration with only a name is refused with a ServiceLayerException
            // over Cpf/Cnpj. ToString would be reached only if the call did not throw.
            Assert.Equal("ServiceLayerException: O campo Cpf/Cnpj é obrigatório.", HostFixture.Chamar<IClienteService>(s =>
                s.CadastroSimplificado(new CadastroClienteSimplificadoContract { Nome = "Sem documento" }).ToString()));
        }

        // The Fenix component's customer classes: the search (CLIENTE_R with its first address's city) and the
        // customer with its addresses; the customer's credit notes (CONTAARECEBER as ObterCreditosRelatorio takes them).
        [Fact]
        public void PesquisarClientesAndObterClienteReadTheCustomerWithItsAddressesAndCredits()
        {
            // Sets, by oid, name and value, the parameters that the search, the load and the
            // credit reads consult.
            foreach (var (oid, nome, valor) in new[] { (9231, "PADRAO_INCLUSAO_DE_TELEFONE_DE_CLIENTE", "0"), (9232, "BLOQ_END_COB_ORCAMENTO", "N"),
                         (9233, "ENDERECO_TELEFONE_SEGMENTO_OBRIGATORIOS_CADASTRO_DE_CLIENTE", "N"), (9234, "PADRAO_INCLUSAO_DE_EMAIL_DE_CLIENTE", "0"),
                         (9235, "EXIGIR_SENHA_CONSULTA_CREDITO_ORCAMENTO", "N") })
                _banco.Parametro(oid, nome, valor);
            // Both customers' names contain "Q9230" and share a city code. Only 9236 carries the
            // CPF the search filters on.
            _banco.Executar("insert into cliente_r (oid, nome, identificador, cid) values (@p0, 'Marta Q9230', '111.444.777-35', 45), (@p1, 'Mário Q9230', '250.925.001-90', 45)", 9236, 9237);
            _banco.Executar("insert into cidade_r (oid, nome) values (@p0, 'Maringá')", 9239);
            // Both addresses belong to customer 9236 (ritem) and city 9239. 9240 is the first one,
            // and its street and city become the customer's Endereco and NomeCidade.
            _banco.Executar("insert into endereco (oid, cep, rua, numero, bairro, rcidade, ritem) values (@p0, '87000-000', 'Rua das Flores', '10', 'Centro', @p1, @p2), " +
                            "(@p3, '87000-100', 'Avenida Brasil', '200', 'Zona 1', @p1, @p2)", 9240, 9239, 9236, 9241);
            // Classifies only the second address, 9241, with category 1064, which is read back as
            // "Entrega". The first address shows an empty list after its slash.
            _banco.Executar("insert into classificacao (oid, ritem, rcategoria) values (@p0, @p1, 1064)", 9242, 9241);
            // Receivable 9243 has -30 already accumulated, and its origin document 9243, addressed
            // to 9236, carries -100. Together they give the 70 the credit listing expects.
            _banco.Executar("insert into contaareceber (oid, vencimento, creditoacumulado, situacaoprevisao) values (@p0, @p1, -30, 1)", 9243, new DateTime(2026, 5, 1));
            _banco.Executar("insert into docdeorigem (oid, rdestinatario, valornamoeda1, rtipo, rsituacao) values (@p0, @p1, -100, 15932, 2347)", 9243, 9236);
            // This item code is the document number the credit listing shows.
            _banco.Executar("insert into item_r (oid, codigo) values (@p0, 'NC9243')", 9243);

            // The lowercase name filter "q9230" matches both customers, so the CPF filter is what
            // leaves only 9236. Its city comes from its first address.
            Assert.Equal("9236:Marta Q9230:Maringá", HostFixture.Chamar<IClienteService>(s => string.Join(",",
                s.PesquisarClientes(new PesquisaClienteContract { Nome = "q9230", CpfCnpj = "111.444.777-35", NumeroPagina = 1, TamanhoPagina = 10 }).Entities
                    .Select(c => $"{c.Codigo}:{c.Nome}:{c.NomeCidade}"))));
            // ObterCliente returns the addresses in insert order, each with its classification
            // names joined by "+".
            Assert.Equal("Rua das Flores:Maringá:Rua das Flores/,Avenida Brasil/Entrega", HostFixture.Chamar<IClienteService>(s =>
                s.ObterCliente(9236) is var c ? $"{c.Endereco}:{c.NomeCidade}:" + string.Join(",", c.Enderecos.Select(e => e.Logradouro + "/" + string.Join("+", e.Classificacoes))) : null));
            // There is only one credit document, so its available credit and the total are both
            // 70.
            Assert.Equal("NC9243:70:70", HostFixture.Chamar<IClienteService>(s =>
                s.ConsultarCreditos(new PesquisaClienteConsultasPadraoContract { CodigoCliente = 9236, NumeroPagina = 1, TamanhoPagina = 10 }) is var c
                    ? string.Join(",", c.Documentos.Select(d => $"{d.Numero}:{d.CreditoDisponivel}")) + ":" + c.TotalDisponivel : null));
        }

        // Salvar hands the customer's contact data to the Fenix component's customer (ClienteRules.Salvar), which keeps them
        // where ObterCliente reads them back (ADITIVO, COMUNICACAO, CLASSIFICACAO), on the first save and on a later one.
        [Fact]
        public void SalvarKeepsTheContactDataThatObterClienteReadsBack()
        {
            // Besides the lookup parameters, VERSAO_SISTEMA_UTILIZADA and
            // INTEGRACAO_IMPORTAR_MESMO_SE_NAO_ENCONTRAR_CIDADE are set for the save. City 9252,
            // which Contrato always sends, is seeded next.
            foreach (var (oid, nome, valor) in new[] { (9251, "VERSAO_SISTEMA_UTILIZADA", "38476"), (9255, "PADRAO_INCLUSAO_DE_TELEFONE_DE_CLIENTE", "0"),
                         (9256, "ENDERECO_TELEFONE_SEGMENTO_OBRIGATORIOS_CADASTRO_DE_CLIENTE", "N"), (9257, "PADRAO_INCLUSAO_DE_EMAIL_DE_CLIENTE", "0"),
                         (9258, "BLOQ_END_COB_ORCAMENTO", "N"), (9259, "INTEGRACAO_IMPORTAR_MESMO_SE_NAO_ENCONTRAR_CIDADE", "N") })
                _banco.Parametro(oid, nome, valor);
            _banco.Executar("insert into cidade_r (oid, nome) values (@p0, 'Olinda')", 9252);
            // The first save with Codigo 0 creates the customer. The returned code is used at once
            // to reload it, and the reloaded contact data follow the code after a space.
            var primeira = HostFixture.Chamar<IClienteService>(s =>
                s.Salvar(Contrato(0, "lia@exemplo.com", "8133330000", "81999990000", "Lia", new DateTime(1990, 4, 2), 9253, 9254)) is var c
                    ? $"{c.Codigo} " + Contato(s.ObterCliente(c.Codigo)) : null);
            // The generated code is not known in advance, so it is split off the result. It is
            // reused both in the expected text and for the second save.
            var codigo = primeira.Split(' ')[0];
            // The reload shows the email, both phones, the nickname, the birth date and both
            // classifications 9253 and 9254 as they were saved.
            Assert.Equal(codigo + " lia@exemplo.com:8133330000:81999990000:Lia:02/04/1990:9253+9254", primeira);
            // Saves the same code again through OrcamentoNoHost.Chamar, which hands the code
            // string in as n, and checks the contract Salvar itself returns. Sending only 9254
            // leaves just that classification, so a later save replaces the list rather than
            // adding to it.
            Assert.Equal("liareis@exemplo.com:8133331111:81988880000:Lili:03/04/1990:9254", OrcamentoNoHost.Chamar<IClienteService>(codigo, (n, s) =>
                Contato(s.Salvar(Contrato(int.Parse(n), "liareis@exemplo.com", "8133331111", "81988880000", "Lili", new DateTime(1990, 4, 3), 9254)))));
        }

        // An address sent without a classification list is valid (its classifications are left as they are): the save
        // goes through and ObterCliente reads the address back.
        [Fact]
        public void SalvarTakesAnAddressWithoutClassifications()
        {
            foreach (var (oid, nome, valor) in new[] { (9261, "VERSAO_SISTEMA_UTILIZADA", "38476"), (9262, "PADRAO_INCLUSAO_DE_TELEFONE_DE_CLIENTE", "0"),
                         (9263, "ENDERECO_TELEFONE_SEGMENTO_OBRIGATORIOS_CADASTRO_DE_CLIENTE", "N"), (9264, "PADRAO_INCLUSAO_DE_EMAIL_DE_CLIENTE", "0"),
                         (9265, "BLOQ_END_COB_ORCAMENTO", "N"), (9266, "INTEGRACAO_IMPORTAR_MESMO_SE_NAO_ENCONTRAR_CIDADE", "N") })
                _banco.Parametro(oid, nome, valor);
            _banco.Executar("insert into cidade_r (oid, nome) values (@p0, 'Recife')", 9267);

            // The contract carries a main address plus one extra address with no Classificacoes.
            // The read-back lists the extra address first with an empty classification part, then
            // the main address classified Comercial.
            Assert.Equal("Rua Q9268/,Rua Q9260/Comercial", HostFixture.Chamar<IClienteService>(s =>
                s.Salvar(new ClienteContract
                {
                    Nome = "Rui Q9260", CpfCnpj = "926.026.260-30", Contribuinte = false, Email = "rui@exemplo.com", Endereco = "Rua Q9260", NumeroEndereco = "6",
                    CodigoCidade = 9267, Enderecos = new System.Collections.Generic.List<GalraRo.Comum.Contratos.EnderecoContract>
                    {
                        new GalraRo.Comum.Contratos.EnderecoContract { Logradouro = "Rua Q9268", Numero = "8", Bairro = "Boa Vista", Cep = "50000-000", CodigoCidade = 9267 }
                    }
                }) is var c ? string.Join(",", s.ObterCliente(c.Codigo).Enderecos.Select(e => e.Logradouro + "/" + string.Join("+", e.Classificacoes))) : null));
        }

        /// <summary>
        /// Builds the contract both Salvar calls send. Name, CPF, address and city stay the same,
        /// so the second call updates the first customer by Codigo; only the contact fields and
        /// classifications change. Enderecos is an empty list, not null.
        /// </summary>
        private static ClienteContract Contrato(int codigo, string email, string telefone, string celular, string apelido, DateTime nascimento, params int[] classificacoes) =>
            new ClienteContract
            {
                Codigo = codigo, Nome = "Lia Q9250", CpfCnpj = "925.025.250-12", Contribuinte = false, Email = email, Telefone = telefone, Celular = celular,
                Apelido = apelido, DataNascimento = nascimento, Classificacoes = classificacoes, Endereco = "Rua Q9250", NumeroEndereco = "5", CodigoCidade = 9252,
                Enderecos = new System.Collections.Generic.List<GalraRo.Comum.Contratos.EnderecoContract>()
            };

        /// <summary>
        /// Formats the contact fields the Salvar test compares. A null Classificacoes becomes an
        /// empty tail, because string.Join would throw on a null sequence.
        /// </summary>
        private static string Contato(ClienteContract c) =>
            $"{c.Email}:{c.Telefone}:{c.Celular}:{c.Apelido}:{c.DataNascimento:dd/MM/yyyy}:{string.Join("+", c.Classificacoes ?? new int[0])}";

        // The Fenix component's enquiry classes read the customer's follow-ups (ACOMPANHAMENTO), receivables
        // (CONTAARECEBER with DOCDEORIGEM) and credit limits (FICHADECREDITO); a customer with nothing open to be paid is
        // the program's "not found".
        [Fact]
        public void ReadsTheFollowUpsOpenDocumentsAndFinancialSummaryOfACustomer()
        {
            // The user whose name the follow-up shows.
            _banco.Executar("insert into item (oid, nome) values (@p0, 'Usuária 9211')", 9211);
            // 9212 serves as the follow-up type and 9213 as the documents' type.
            _banco.Executar("insert into categoria_r (oid, nome) values (@p0, 'Telefonema'), (@p1, 'Duplicata')", 9212, 9213);
            // One follow-up for customer 9210 (ritem), typed 9212 and recorded by user 9211; both
            // are read back by name.
            _banco.Executar("insert into acompanhamento (oid, data, observacao, rtipo, rusuario, ritem) values (@p0, @p1, 'pediu prazo', @p2, @p3, @p4)",
                9214, new DateTime(2026, 3, 2), 9212, 9211, 9210);
            // Three receivables with 40, 0 and 100 already accumulated. 9215 has a fixed due date,
            // while 9216 and 9217 fall due 30 days after the day the test runs.
            _banco.Executar("insert into contaareceber (oid, vencimento, creditoacumulado) values (@p0, @p1, 40), (@p2, @p3, 0), (@p4, @p3, 100)",
                9215, new DateTime(2026, 1, 10), 9216, DateTime.Today.AddDays(30), 9217);
            // Origin documents for customer 9210 worth 100, 250 and 100, which leaves 60, 250 and
            // 0 open.
            _banco.Executar("insert into docdeorigem (oid, rdestinatario, valornamoeda1, emissao, rtipo) values (@p0, @p1, 100, @p2, @p3), (@p4, @p1, 250, @p2, @p3), (@p5, @p1, 100, @p2, @p3)",
                9215, 9210, new DateTime(2026, 1, 1), 9213, 9216, 9217);
            _banco.Executar("insert into item_r (oid, codigo) values (@p0, 'DUP9215'), (@p1, 'DUP9216'), (@p2, 'DUP9217')", 9215, 9216, 9217);
            // Two limit rows for customer 9210: 800 with type '1', and 1200 with type '3' at a
            // later limit date.
            _banco.Executar("insert into fichadecredito (oid, limitedata, limitedecredito, limitemensal, tipodecredito, rpessoa) values (@p0, @p1, 800, 100, '1', @p2), (@p3, @p4, 1200, 150, '3', @p2)",
                9218, new DateTime(2025, 6, 1), 9210, 9219, new DateTime(2026, 2, 1));

            // Date, note, type name and user name of the single follow-up.
            Assert.Equal("02/03/2026:pediu prazo:Telefonema:Usuária 9211", HostFixture.Chamar<IClienteService>(s => string.Join(",",
                s.ConsultarAcompanhamento(new PesquisaClienteConsultasPadraoContract { CodigoCliente = 9210, NumeroPagina = 1, TamanhoPagina = 10 }).Entities
                    .Select(a => $"{a.Data:dd/MM/yyyy}:{a.Observacao}:{a.NomeTipo}:{a.NomeUsuario}"))));
            // 9217 is fully covered by its accumulated 100 and is left out. The others show their
            // open amounts, 100 - 40 = 60 and 250, totalling 310, with type 3 for the fixed-date
            // document and 1 for the one due in 30 days.
            Assert.Equal("DUP9215:60:3,DUP9216:250:1 = 310", HostFixture.Chamar<IClienteService>(s =>
                s.PesquisarDocumentos(new PesquisaClienteConsultasPadraoContract { CodigoCliente = 9210, NumeroPagina = 1, TamanhoPagina = 10 }) is var d
                    ? string.Join(",", d.Documentos.Select(x => $"{x.Numero}:{x.ValorTotal}:{x.TipoDocumento}")) + " = " + d.TotalFinal : null));
            // The limit comes from the 1200 row. 60 is the open part of 9215 counted as overdue,
            // and 250 is 9216 not yet due; 9217 adds nothing to either.
            Assert.Equal("1200:60:250", HostFixture.Chamar<IClienteService>(s =>
                s.ConsultarFichaFinanceira(new PesquisaClienteConsultasPadraoContract { CodigoCliente = 9210 }) is var f ? $"{f.ValorLimiteCredito:0}:{f.ValorVencido:0}:{f.ValorAVencer:0}" : null));
            // The reference date lies between the two limit dates, so the 800 row in force then is
            // returned, with type '1' shown as Normal.
            Assert.Equal("800:Normal", HostFixture.Chamar<IClienteService>(s =>
                s.ConsultarLimiteCredito(new PesquisaClienteConsultasPadraoContract { CodigoCliente = 9210, DataReferencia = new DateTime(2025, 12, 31) }) is var l ? $"{l.Limite}:{l.TipoCredito}" : null));
            // 9219 is only a limit row's oid and has no receivables, which the service reports as
            // RegisterNotFoundException. TotalFinal is read only to force the call.
            Assert.Equal("RegisterNotFoundException: Registro não encontrado.", HostFixture.Chamar<IClienteService>(s =>
                s.PesquisarDocumentos(new PesquisaClienteConsultasPadraoContract { CodigoCliente = 9219, NumeroPagina = 1, TamanhoPagina = 10 }).TotalFinal.ToString()));
        }
    }
}
