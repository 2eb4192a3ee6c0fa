/*
 * Runs the quotation service through the host, in cases that cover its people, its validation and
 * pendencies, and its printing. Each test seeds rows with the fixture's insert and parameter
 * helpers and opens or saves a quotation through OrcamentoNoHost. It then calls the service inside
 * a host call that returns one flattened string, and compares that string with the expected text.
 * Salvo builds a complete stored quotation, which the two printing tests use. The Word test serves
 * a generated template from a separate process built by ServirModelo, and reads the filled
 * documents back with Linhas.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using GalraRo.Cliente.Contratos;
using GalraRo.Cliente.Servicos;
using GalraRo.Comum;
using GalraRo.Comum.Contratos;
using GalraRo.Comum.Servicos;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.ItemOrcamento;
using GalraRo.Venda;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Venda.Contratos.Orcamento.Cliente;
using GalraRo.Venda.Contratos.Orcamento.Profissionais;
using GalraRo.Venda.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // OrcamentoService's purposes around the quotation's people (indicator, professionals, sellers), its validation and
    // pendencies, and its printing, on quotations made by the life's steps (OrcamentoNoHost) and the rows below.
    [Collection(nameof(HostCollection))]
    public class OrcamentoPessoasValidacaoImpressaoHostTests
    {
        /// <summary>
        /// Oids that Salvo and the Word test share. Filial is the oid of the branch's filialcad,
        /// pessoa and item rows. Cliente is the customer row and the ritem of its address. Template
        /// is the report template code whose URL the host derives.
        /// </summary>
        private const int Filial = 19401, Cliente = 19460, Template = 19480;

        /// <summary>
        /// The collection's shared database. Rows one test inserts stay there for later tests,
        /// which is why Salvo counts the branch row before seeding.
        /// </summary>
        private readonly HostFixture _banco;

        public OrcamentoPessoasValidacaoImpressaoHostTests(HostFixture banco) => _banco = banco;

        /// <summary>
        /// Builds the contracts AdicionarItens takes from code and quantity pairs, in the given
        /// order. For example, Itens(("P194A", 100), ("P194B", 10)) gives two contracts; nothing
        /// merges repeated codes.
        /// </summary>
        private static List<CriarItemOrcamentoContract> Itens(params (string Codigo, double Quantidade)[] itens) =>
            itens.Select(i => new CriarItemOrcamentoContract { Codigo = i.Codigo, Quantidade = i.Quantidade }).ToList();

        /// <summary>
        /// Flattens professionals to "code name interno|externo" joined by ", ", so an assertion
        /// checks both identity and the Externo flag. An empty sequence gives an empty string.
        /// </summary>
        private static string Profissionais(IEnumerable<ProfissionalContract> profissionais) =>
            string.Join(", ", profissionais.Select(p => $"{p.Codigo} {p.Nome} {(p.Externo ? "externo" : "interno")}"));

        /// <summary>
        /// A stored quotation that its printing can load whole through the program's mappings: branch F194 with its person
        /// and address, seller V194 with its person, customer Clara 194 with an address in a city of a state of a country,
        /// 100 of Prego 194 and 10 of Arruela 194 (an availability each); its number.
        /// </summary>
        private string Salvo()
        {
            OrcamentoNoHost.Iniciar(_banco); // the general parameters the life's steps read
            // The seed runs only when the branch row is absent, so a later call in the same
            // database goes straight to opening a quotation. Every call still saves a new
            // quotation and gets a new number.
            if (Convert.ToInt32(_banco.Executar("select count(*) from filialcad where oid = @p0", Filial)) == 0)
            {
                // The place chain runs from country to state to city. pais and provincia_r each
                // get an item row with the same oid that holds the name. Both addresses point at
                // city 19462, and the print test reads back its name and the state's sigla RS.
                _banco.Inserir("pais", "oid, sigla", 19464, "BR");
                _banco.Inserir("item", "oid, nome", 19464, "Brasil 194");
                _banco.Inserir("provincia_r", "oid, sigla, rpais", 19463, "RS", 19464);
                _banco.Inserir("item", "oid, nome", 19463, "Rio Grande 194");
                _banco.Inserir("cidade_r", "oid, nome, rprovincia", 19462, "Porto 194", 19463);
                // The branch's filialcad, pessoa and item rows share oid Filial, and its cgc
                // repeats the pessoa identificador.
                _banco.Inserir("filialcad", "oid, filial, nome, cgc", Filial, "F194", "Loja 194", "19400000000194");
                _banco.Inserir("pessoa", "oid, identificador, razaosocial", Filial, "19400000000194", "Loja 194 Ltda");
                _banco.Inserir("item", "oid, nome", Filial, "Loja 194");
                _banco.Inserir("endereco", "oid, ritem, rua, numero, bairro, cep, rcidade", 19402, Filial, "Av 194", "1", "Centro", "19400001", 19462);
                _banco.Inserir("pessoa", "oid, identificador, razaosocial", 19403, "19403194031", "Vito 194");
                _banco.Inserir("item", "oid, nome", 19403, "Vito 194");
                // Seller V194 belongs to branch F194 and points at pessoa 19403. IniciarOrcamento
                // below opens the quotation with this seller code.
                _banco.Inserir("vendedocad", "codvend, nome, filial, rpessoa, senhaven", "V194", "Vito 194", "F194", 19403, "194");
                _banco.Inserir("cliente_r", "oid, nome, razaosocial, identificador", Cliente, "Clara 194", "Clara 194", "19460194601");
                _banco.Inserir("endereco", "oid, ritem, rua, numero, bairro, cep, rcidade", 19461, Cliente, "Rua 194", "194", "Centro", "19400000", 19462);
                _banco.Inserir("categoria_r", "oid, nome", 19470, "Pronta entrega 194");
                // Unit prices are 0.5 and 0.2, so 100 and 10 units total 50 + 2 = 52, the sum the
                // print test expects. Both products share availability 19470.
                _banco.Inserir("produtocad", "codpro, descr, unid1, precoven, pesounit, disponibilidade", "P194A", "Prego 194", "UN", 0.5d, 0.01d, 19470);
                _banco.Inserir("produtocad", "codpro, descr, unid1, precoven, pesounit, disponibilidade", "P194B", "Arruela 194", "UN", 0.2d, 0.01d, 19470);
            }
            // The quotation is opened in a plain host call. Its identifier is then handed to
            // OrcamentoNoHost.Chamar as the string its lambda receives.
            var identificador = HostFixture.Chamar<IOrcamentoService>(s => s.IniciarOrcamento(Filial, "V194", TiposOrcamento.Venda).IdentificadorOrcamento);
            return OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
            {
                // Customer, items, payment form and operation type are set before SalvarOrcamento.
                // The saved number is returned as text, the form the later host calls take their
                // argument in.
                s.AtualizaClienteOrcamento(id, Cliente, false);
                s.AdicionarItens(id, Itens(("P194A", 100), ("P194B", 10)));
                s.AtualizarFormaPagamentoOrcamento(id, OrcamentoNoHost.FormaPagamento, null, false);
                s.AtualizarDadosOrcamento(new OrcamentoContract { IdentificadorOrcamento = id, TipoOperacao = OrcamentoNoHost.TipoOperacao });
                return s.SalvarOrcamento(new OrcamentoContract { IdentificadorOrcamento = id }).Numero.ToString();
            });
        }

        // The indicator is registered with its address, which its reading gives back.
        [Fact]
        public void SalvarIndicadorRegistersTheIndicatorAndObterIndicadorPutsItOnTheQuotation()
        {
            // The address's city is set as given (no import through the integration).
            _banco.Parametro(39291, "VERSAO_SISTEMA_UTILIZADA", "0");
            _banco.Parametro(39292, "INTEGRACAO_IMPORTAR_MESMO_SE_NAO_ENCONTRAR_CIDADE", "N");
            // The identifier of the open quotation, used by the second assertion to put the
            // indicator on it.
            var identificador = OrcamentoNoHost.Iniciar(_banco);

            // SalvarIndicador stores the person with a formatted CPF and one commercial address,
            // and returns the new code.
            var codigo = HostFixture.Chamar<IOrcamentoService>(s =>
                s.SalvarIndicador(new ClienteContract
                {
                    Nome = "Ines 194", CpfCnpj = "194.194.194-19", Email = "ines194@exemplo.com",
                    Enderecos = new List<EnderecoContract>
                        { new EnderecoContract { Logradouro = "Rua 194", Numero = "19", Bairro = "Centro", Cep = "19400194", Classificacoes = new[] { TipoClassificacaoEndereco.Comercial } } }
                }).Codigo.ToString());

            // The expected text shows the CPF read back as digits only. An address's
            // classifications are joined by "/" and separate addresses by ",". With the one
            // address, that gives "Rua 194 19 Centro Comercial".
            Assert.Equal("Ines 194 19419419419 ines194@exemplo.com; Rua 194 19 Centro Comercial", OrcamentoNoHost.Chamar<IClienteService>(codigo, (c, s) =>
                s.ObterIndicador(int.Parse(c)) is var i
                    ? $"{i.Nome} {i.CpfCnpj} {i.Email}; " + string.Join(",", i.Enderecos.Select(e => $"{e.Logradouro} {e.Numero} {e.Bairro} {string.Join("/", e.Classificacoes)}"))
                    : null));
            // The identifier and the code travel in one space-separated string that is split
            // inside the host call. ObterIndicador on the quotation must give back the same code.
            Assert.Equal(codigo, OrcamentoNoHost.Chamar<IOrcamentoService>(identificador + " " + codigo, (ids, s) =>
                s.ObterIndicador(ids.Split(' ')[0], int.Parse(ids.Split(' ')[1])).Codigo.ToString()));
        }

        // The professionals are the indicators (people classified 2123); one named on the quotation as internal is saved
        // as external, then removed.
        [Fact]
        public void ListarProfissionaisListsTheIndicatorsAndSalvarProfissionaisMarksOneExternalAndRemoverProfissionaisRemovesIt()
        {
            // Paulo is classified under category 2123 and Paula is not. Both names contain "paul",
            // so getting only Paulo shows that the listing keeps just that classification and
            // matches the name in any case.
            _banco.Inserir("cliente_r", "oid, nome", 19410, "Paulo 194");
            _banco.Inserir("classificacao", "oid, ritem, rcategoria", 19411, 19410, 2123);
            _banco.Inserir("cliente_r", "oid, nome", 19412, "Paula 194");
            var identificador = OrcamentoNoHost.Iniciar(_banco);

            Assert.Equal("19410 Paulo 194 interno", HostFixture.Chamar<IOrcamentoService>(s =>
                Profissionais(s.ListarProfissionais(new FiltrosListarProfissionaisContract { Nome = "paul", NumeroPagina = 1, TamanhoPagina = 10 }).Entities)));
            // One chain runs on the same quotation: add by code, save with the Externo flag, then
            // remove by code. A null Profissionais after removal is printed as "[]", the same as
            // an empty list.
            Assert.Equal("19410 Paulo 194 interno > 19410 Paulo 194 externo > []", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
            {
                var adicionado = s.AdicionarProfissionais(id, new List<ProfissionalContract> { new ProfissionalContract { Codigo = 19410 } }).Profissionais.Single();
                // The saved contract carries only the added entry's Identificador and the flag.
                // The expected result still reads 19410 Paulo 194, so code and name come from the
                // quotation's entry.
                var externo = new ProfissionalContract { Identificador = adicionado.Identificador, Externo = true };
                return Profissionais(new[] { adicionado }) + " > " + Profissionais(s.SalvarProfissionais(id, new List<ProfissionalContract> { externo }).Profissionais) +
                       " > [" + Profissionais(s.RemoverProfissionais(id, new List<ProfissionalContract> { new ProfissionalContract { Codigo = 19410 } }).Profissionais ??
                                              new List<ProfissionalContract>()) + "]";
            }));
        }

        // Indicators by name (in any case), those related to the quotation's seller (V16) and by CPF/CNPJ; a person not
        // classified as indicator is none.
        [Fact]
        public void ListarIndicadoresListsTheIndicatorsByNameByTheSellerAndByCpfCnpj()
        {
            // Irene is classified 2123 and has an aditivo of definition 20202 whose value is the
            // quotation's seller code. Iris is classified but has no such link. "Irene 392 Silva"
            // has no classification.
            _banco.Inserir("cliente_r", "oid, nome, identificador", 39201, "Irene 392", "39201392010");
            _banco.Inserir("classificacao", "oid, ritem, rcategoria", 39202, 39201, 2123);
            _banco.Inserir("aditivo", "oid, ritem, rdefinicao, svalor", 39203, 39201, 20202, OrcamentoNoHost.Vendedor);
            _banco.Inserir("cliente_r", "oid, nome, identificador", 39204, "Iris 392", "39204392040");
            _banco.Inserir("classificacao", "oid, ritem, rcategoria", 39205, 39204, 2123);
            _banco.Inserir("cliente_r", "oid, nome, identificador", 39206, "Irene 392 Silva", "39206392060");
            var identificador = OrcamentoNoHost.Iniciar(_banco);

            Assert.Equal("39201 Irene 392; 39201 Irene 392; 39204 Iris 392", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
                string.Join("; ", new[]
                {
                    new FiltrosIndicadorContract { IdentificadorOrcamento = id, Todos = true, Nome = "IRENE", TamanhoPagina = 10, NumeroPagina = 1 },
                    new FiltrosIndicadorContract { IdentificadorOrcamento = id, Todos = false, Nome = " 392", TamanhoPagina = 10, NumeroPagina = 1 },
                    new FiltrosIndicadorContract { IdentificadorOrcamento = id, Todos = true, CpfCnpj = "392.043.920-40", TamanhoPagina = 10, NumeroPagina = 1 }
                }.Select(f => string.Join(", ", s.ListarIndicadores(f).Entities.Select(i => $"{i.Codigo} {i.Nome}"))))));
        }

        [Fact]
        public void ListarVendedoresListsTheSellersByName()
        {
            // Both codes start with V196, so the first assertion can pick them out of every seller
            // in the shared table. Zeca is inserted before Ana.
            _banco.Inserir("vendedocad", "codvend, nome, filial", "V196Z", "Zeca 196", "F16");
            _banco.Inserir("vendedocad", "codvend, nome, filial", "V196A", "Ana 196", "F16");

            // With an empty filter, RowsCount must equal the count of all vendedocad rows. Among
            // the V196 codes Ana comes first, although she was inserted second.
            Assert.Equal("V196A Ana 196, V196Z Zeca 196 of " + _banco.Executar("select count(*) from vendedocad"), HostFixture.Chamar<IOrcamentoService>(s =>
                s.ListarVendedores(new FiltrosListarVendedoresContract()) is var pagina
                    ? string.Join(", ", pagina.Entities.Where(v => v.Codigo.StartsWith("V196")).Select(v => v.Codigo + " " + v.Nome)) + " of " + pagina.RowsCount
                    : null));
            // A name (in any case) or a code narrows them.
            Assert.Equal("V196Z Zeca 196; V196A Ana 196", HostFixture.Chamar<IOrcamentoService>(s =>
                string.Join("; ", new[] { new FiltrosListarVendedoresContract { Nome = "zeca 19" }, new FiltrosListarVendedoresContract { Codigo = "V196A" } }
                    .Select(f => string.Join(", ", s.ListarVendedores(f).Entities.Select(v => v.Codigo + " " + v.Nome))))));
        }

        [Fact]
        public void ValidarAndListarInconsistenciasGiveWhatTheQuotationLacks()
        {
            // One quotation is complete. The other has one item and no customer, and it is saved
            // anyway.
            var completo = OrcamentoNoHost.Salvo(_banco);
            var semCliente = OrcamentoNoHost.Chamar<IOrcamentoService>(OrcamentoNoHost.Iniciar(_banco), (id, s) =>
            {
                s.AdicionarItens(id, Itens((OrcamentoNoHost.Parafuso, 1)));
                return s.SalvarOrcamento(new OrcamentoContract { IdentificadorOrcamento = id }).Numero.ToString();
            });

            // Validar runs on each saved number. Inconsistency groups are flattened, and a null
            // list gives nothing, so the complete quotation prints only "False".
            Assert.Equal($"{completo}: False, {semCliente}: True ERRO Cliente não informado.", OrcamentoNoHost.Chamar<IOrcamentoService>(completo + " " + semCliente, (numeros, s) =>
                string.Join(", ", numeros.Split(' ').Select(n => s.Validar(int.Parse(n), null) is var v
                    ? $"{n}: {v.PossuiErros}" + string.Concat(v.Inconsistencias?.SelectMany(t => t.Inconsistencias).Select(i => $" {i.Tipo} {i.MensagemUsuario}") ?? new string[0])
                    : null))));
            // A freshly opened quotation lists both the missing customer and the missing items, in
            // that order.
            Assert.Equal("ERRO Cliente não informado., ERRO O orçamento não tem itens.", OrcamentoNoHost.Chamar<IOrcamentoService>(OrcamentoNoHost.Iniciar(_banco), (id, s) =>
                string.Join(", ", s.ListarInconsistencias(id).Select(i => $"{i.Tipo} {i.MensagemUsuario}"))));
            // The open quotation validated as it stands (ValidarOrcamento), with the parameters its steps read.
            foreach (var (oid, nome) in new[] { (27610, "UTILIZA_GERENCIAMENTO_CAPACIDADE_CARGA"), (27611, "DESCTO_FORMADEPAGAR") })
                if (Convert.ToInt32(_banco.Executar("select count(*) from categoria_r where nomeinterno = @p0", nome)) == 0)
                    _banco.Parametro(oid, nome, "N");
            // ValidarOrcamento on a fresh open quotation gives the same two errors that
            // ListarInconsistencias gave, with PossuiErros True.
            Assert.Equal("True ERRO Cliente não informado. ERRO O orçamento não tem itens.", OrcamentoNoHost.Chamar<IOrcamentoService>(OrcamentoNoHost.Iniciar(_banco), (id, s) =>
                s.ValidarOrcamento(id) is var v ? $"{v.PossuiErros}" + string.Concat(v.Inconsistencias?.SelectMany(t => t.Inconsistencias).Select(i => $" {i.Tipo} {i.MensagemUsuario}") ?? new string[0]) : null));
        }

        // A pendency the program adds is released by a release password (SENHVENCAD) that holds its permission
        // (PERMISSAOSENHAVENDA); a password no one has gives the program's message.
        [Fact]
        public void LiberarPendenciasReleasesThePendencyAndAWrongPasswordIsRefused()
        {
            // The category's internal name is the pendency type added below. Password S194, whose
            // secret is 19440, is given that category as its permission through
            // permissaosenhavenda.
            _banco.Inserir("categoria_r", "oid, nome, nomeinterno", 19430, "Libera preço 194", "TIPO_LIBERACAO_PRECO_19430");
            _banco.Inserir("senhvencad", "codsen, nomeaut, senha", "S194", "Gerente 194", "19440");
            _banco.Inserir("permissaosenhavenda", "id, codsen, rpermissao", 19441, "S194", 19430);
            var identificador = OrcamentoNoHost.Iniciar(_banco);
            // Adds the pendency of that type with the message "Preço abaixo do mínimo". The
            // returned value is only turned to text and is not checked.
            OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
                s.AdicionarPendencia(id, "TIPO_LIBERACAO_PRECO_19430", "", "PRECO", "Preço abaixo do mínimo", 2, false).ToString());

            // "19449" matches no password, so the call throws. The host call then returns the
            // exception's type and message, and TrimEnd drops trailing whitespace.
            Assert.Equal("DomainLayerException: Senha de liberação inválida.", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
                s.LiberarPendencias(id, "19449", "").PossuiPendencias.ToString()).TrimEnd());
            // The right password clears the pendencies, so PossuiPendencias is False. The entry in
            // the PENDENCIA group then reads Autorizado True, with a message that names the
            // authoriser and the note "conferido".
            Assert.Equal("False: PENDENCIA Preço abaixo do mínimo True Liberado por Gerente 194: conferido", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
                s.LiberarPendencias(id, "19440", "conferido") is var l
                    ? $"{l.PossuiPendencias}:" + string.Concat(l.Inconsistencias.Where(t => t.Tipo == "PENDENCIA").SelectMany(t => t.Inconsistencias)
                        .Select(i => $" {i.Tipo} {i.MensagemUsuario} {i.Autorizado} {i.MensagemLiberacao}"))
                    : null));
        }

        // The stored print routine (OrcamentoImpressao.ObterImpressao) loads the stored quotation through the program's
        // mappings; its items come in the order ORDEM_IMPRESSAO_ITENS_ORCAMENTO names (29448: by description).
        [Fact]
        public void ObterOrcamentoImpressaoGivesTheStoredQuotationWithItsItemsInTheConfiguredOrder()
        {
            // Parameters the save and the print read. 29448 is the item order the test's own
            // comment ties to the description.
            _banco.Parametro(19450, "PERMITE_DESDOBRAR_PEDIDO_PRODUTO_IMPORTADO", "N");
            _banco.Parametro(19451, "DESCONTO_ACUMULADO", "N");
            _banco.Parametro(19452, "ORDEM_IMPRESSAO_ITENS_ORCAMENTO", "29448");
            var numero = Salvo();

            // Arruela prints before Prego, although it was added second, because items are in
            // description order. The total is 10×0.2 + 100×0.5 = 52. Invariant formatting keeps
            // the decimal point as a dot in every culture.
            Assert.Equal($"{numero} Clara 194 Rua 194 Porto 194 RS, V194 Vito 194, F194: Arruela 194 10x0.2, Prego 194 100x0.5 = 52",
                OrcamentoNoHost.Chamar<IOrcamentoService>(numero, (n, s) =>
                {
                    var o = s.ObterOrcamentoImpressao(int.Parse(n));
                    var e = o.Cliente.Enderecos.Single();
                    return FormattableString.Invariant($"{o.Numero} {o.Cliente.Nome} {e.Logradouro} {e.Cidade.Nome} {e.SiglaUf}, {o.Vendedor.Codigo} {o.Vendedor.Nome}, {o.Filial.Codigo}: ") +
                           string.Join(", ", o.ItensOrcamento.Select(i => FormattableString.Invariant($"{i.DescricaoProduto} {i.Quantidade}x{i.PrecoProduto}"))) +
                           FormattableString.Invariant($" = {o.ValorTotal}");
                }));
            // A saved quotation's discount and delivery are on its print too: a copy of it given them, saved.
            Assert.Equal(FormattableString.Invariant($"10% 5.2 = 46.8, {DateTime.Today.AddDays(5):dd/MM/yyyy} {DateTime.Today.AddDays(7):dd/MM/yyyy} True"), OrcamentoNoHost.Chamar<IOrcamentoService>(numero, (n, s) =>
            {
                // DuplicarOrcamento opens a new quotation copied from the stored one, for seller
                // V194, and returns its identifier.
                var id = s.DuplicarOrcamento(int.Parse(n), "V194").IdentificadorNovoOrcamento;
                // 10% of 52 is 5.2, which leaves 46.8. The expected text checks this together with
                // both delivery dates and the later-delivery flag.
                s.DefinirPercentualDesconto(id, 10);
                s.AtualizarEntrega(new GalraRo.Venda.Contratos.Orcamento.Transporte.AtualizarEntregaContract
                    { IdentificadorOrcamento = id, DataPrevisaoEntrega = DateTime.Today.AddDays(5), DataMarcadaEntrega = DateTime.Today.AddDays(7), EntregaPosterior = true });
                // The print takes a stored number, so the copy is saved first and its Numero value
                // passed on.
                var o = s.ObterOrcamentoImpressao(s.SalvarOrcamento(new OrcamentoContract { IdentificadorOrcamento = id }).Numero.Value);
                return FormattableString.Invariant($"{o.PercentualDesconto}% {o.ValorDesconto} = {o.ValorTotal}, {o.DataPrevisaoEntrega:dd/MM/yyyy} {o.DataMarcadaEntrega:dd/MM/yyyy} {o.EntregaPosterior}");
            }));
        }

        // The template is the one the host's storage settings name (storages/template: its Url, served by the site
        // stand-in stubs/RegistroSite from its folder); the filled document is written beside the template, then its
        // conversion to .doc (and to PDF) meets Aspose's licence, which stays refused.
        [Fact]
        public void GerarWordOrcamentoFillsTheStorageTemplateAndTheConversionMeetsTheRefusedLicence()
        {
            // The same parameters as the print test, so Salvo's quotation loads the same way.
            _banco.Parametro(19453, "PERMITE_DESDOBRAR_PEDIDO_PRODUTO_IMPORTADO", "N");
            _banco.Parametro(19454, "DESCONTO_ACUMULADO", "N");
            _banco.Parametro(19455, "ORDEM_IMPRESSAO_ITENS_ORCAMENTO", "29448");
            var numero = Salvo();
            // The template row goes straight into web.templaterelatorio. ObterTemplate derives its
            // URL, which must end in /templates/19480.docx.
            _banco.Executar("insert into web.templaterelatorio (codigo, descricao, ativo) values (@p0, 'Orcamento 194', true)", Template);
            var url = HostFixture.Chamar<IRelatorioService>(s => s.ObterTemplate(Template).Url);
            Assert.EndsWith("/templates/" + Template + ".docx", url);

            // Taken one second early so the write-time filter below still keeps files written
            // right at the start.
            var antes = DateTime.Now.AddSeconds(-1);
            // The template is served before generating. The finally block kills the process, so a
            // failing assertion does not leave it running.
            var site = ServirModelo(url);
            try
            {
                // Word and PDF generation both fill the template and then fail at conversion. The
                // host call returns the exception text, which is checked by its prefix.
                Assert.StartsWith("ServiceLayerException: Aspose.Words licence 'GalraRo.Infrastructure.CC.OpenXml' refused", OrcamentoNoHost.Chamar<IOrcamentoService>(numero + " " + url, (a, s) =>
                    s.GerarWordOrcamento(int.Parse(a.Split(' ')[0]), a.Split(' ')[1], null).Length.ToString()));
                Assert.StartsWith("ServiceLayerException: Aspose.Words licence 'GalraRo.Infrastructure.CC.OpenXml' refused", OrcamentoNoHost.Chamar<IOrcamentoService>(numero + " " + url, (a, s) =>
                    s.GerarPdfOrcamento(int.Parse(a.Split(' ')[0]), a.Split(' ')[1], null).Length.ToString()));
            }
            finally
            {
                if (!site.HasExited) site.Kill();
            }

            // Reads every file in the temp Generated folder written since the start. Unreadable
            // files give no lines and drop out, and only files whose text holds this quotation's
            // heading are kept.
            var escritos = Directory.GetFiles(Path.Combine(Path.GetTempPath(), "Generated")).Where(f => File.GetLastWriteTime(f) >= antes).Select(Linhas)
                .Where(l => l.Contains("Orçamento " + numero + " de Clara 194")).ToList();
            // Two filled documents, one per generation call. The content checked is the heading
            // and then one line per item, in print order.
            Assert.Equal(2, escritos.Count);
            Assert.Equal(new[] { "Orçamento " + numero + " de Clara 194", "Arruela 194: 10", "Prego 194: 100" }, escritos[0]);
        }

        /// <summary>
        /// Starts the site stand-in (stubs/RegistroSite) on the URL's site with a folder holding, at the URL's path, a Word
        /// template: the quotation's number and customer, and a line per item.
        /// </summary>
        private static Process ServirModelo(string url)
        {
            // Builds a content control titled by the alias that shows the placeholder "?". The
            // filling replaces it with the field's value.
            string Campo(string alias) =>
                $"<w:sdt><w:sdtPr><w:alias w:val=\"{alias}\"/><w:placeholder><w:docPart w:val=\"P\"/></w:placeholder><w:showingPlcHdr/></w:sdtPr>" +
                "<w:sdtContent><w:r><w:t>?</w:t></w:r></w:sdtContent></w:sdt>";
            // A literal run. xml:space preserve keeps the spaces in "Orçamento " and " de ".
            string Texto(string texto) => $"<w:r><w:t xml:space=\"preserve\">{texto}</w:t></w:r>";
            // A fresh folder per call, with the file at the URL's path. For example,
            // /templates/19480.docx becomes pasta/templates/19480.docx.
            var pasta = Path.Combine(Path.GetTempPath(), "site-" + Guid.NewGuid().ToString("N"));
            var arquivo = Path.Combine(pasta, new Uri(url).AbsolutePath.TrimStart('/'));
            Directory.CreateDirectory(Path.GetDirectoryName(arquivo));
            // The body holds a heading paragraph with number and customer fields, and a repeat
            // control over Data.ItensOrcamento whose paragraph has description and quantity.
            // Disposing the package writes the file before the server starts.
            using (var documento = WordprocessingDocument.Create(arquivo, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
                documento.AddMainDocumentPart().Document = new Document(
                    "<w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"><w:body>" +
                    $"<w:p>{Texto("Orçamento ")}{Campo("Data.Numero")}{Texto(" de ")}{Campo("Data.Cliente.Nome")}</w:p>" +
                    $"<w:sdt><w:sdtPr><w:alias w:val=\"repeat#Data.ItensOrcamento\"/></w:sdtPr><w:sdtContent><w:p>{Campo("DescricaoProduto")}{Texto(": ")}{Campo("Quantidade")}</w:p></w:sdtContent></w:sdt>" +
                    "<w:sectPr/></w:body></w:document>");

            // The process gets two arguments: the URL's scheme, host and port with a trailing
            // slash, and the quoted folder.
            return HostFixture.IniciarStandIn("RegistroSite", $"{new Uri(url).GetLeftPart(UriPartial.Authority)}/ \"{pasta}\"");
        }

        /// <summary>
        /// Returns a document's non-empty paragraphs, each as the concatenation of its text runs.
        /// </summary>
        private static string[] Linhas(string arquivo)
        {
            try
            {
                using (var documento = WordprocessingDocument.Open(arquivo, false))
                    return documento.MainDocumentPart.Document.Body.Descendants<Paragraph>()
                        .Select(p => string.Concat(p.Descendants<Text>().Select(t => t.Text))).Where(l => l.Length > 0).ToArray();
            }
            catch (Exception e) when (e is IOException || e is OpenXmlPackageException || e is InvalidDataException)
            {
                // A file that is locked, is not a package or cannot be read gives no lines instead
                // of failing the test.
                return new string[0];
            }
        }
    }
}
