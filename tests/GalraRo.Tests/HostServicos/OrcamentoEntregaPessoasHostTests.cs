/*
 * Exercises the quotation service through the host, on quotations started by
 * OrcamentoNoHost.Iniciar or taken already saved from OrcamentoNoHost.Salvo. Each test first
 * writes the parameters and rows it needs straight into the shared database, through the guarded
 * helpers Parametro and Linha, so repeated runs reuse what already exists. It then runs a sequence
 * of service calls inside one OrcamentoNoHost.Chamar and folds the results into a single string
 * compared whole. The string given to Chamar reaches the lambda as its first argument, so a test
 * can carry an identifier, a quotation number or both joined by a semicolon. Refused calls come
 * back from Chamar as text, the exception's type and then its message, so errors are checked with
 * the same string comparisons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Cliente.Contratos;
using GalraRo.Comum;
using GalraRo.Comum.Contratos;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.ItemOrcamento;
using GalraRo.Venda;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Venda.Contratos.Orcamento.Autorizado;
using GalraRo.Venda.Contratos.Orcamento.Cliente;
using GalraRo.Venda.Contratos.Orcamento.Transporte;
using GalraRo.Venda.Servicos;
using GalraRo.Vendedor.Contratos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // The quotation's delivery, freight, people, other kinds and history, through the host on a quotation made by the life's
    // steps (OrcamentoNoHost) on the Fenix component's stand-in, with rows of ids 30000-30999.
    [Collection(nameof(HostCollection))]
    public class OrcamentoEntregaPessoasHostTests
    {
        /// <summary>
        /// Database fixture of the HostCollection, shared with the other classes in that
        /// collection, which is why the helpers below look before they insert.
        /// </summary>
        private readonly HostFixture _banco;

        public OrcamentoEntregaPessoasHostTests(HostFixture banco) => _banco = banco;

        /// <summary>
        /// The two lines most tests add, 4 screws and 2 nuts. The list is built anew on every call,
        /// so no call receives a list another call has used.
        /// </summary>
        private static List<CriarItemOrcamentoContract> Itens() => new List<CriarItemOrcamentoContract>
        {
            new CriarItemOrcamentoContract { Codigo = OrcamentoNoHost.Parafuso, Quantidade = 4 },
            new CriarItemOrcamentoContract { Codigo = OrcamentoNoHost.Porca, Quantidade = 2 }
        };

        /// <summary>
        /// Creates the parameter only when no categoria_r row carries that internal name. If one
        /// exists, from an earlier run or another test, its stored value stays and valor is
        /// ignored.
        /// </summary>
        private void Parametro(int oid, string nome, string valor = "S")
        {
            if (Convert.ToInt32(_banco.Executar("select count(*) from categoria_r where nomeinterno = @p0", nome)) == 0)
                _banco.Parametro(oid, nome, valor);
        }

        /// <summary>
        /// Inserts a row unless one already has its first listed column equal to valores[0]. The
        /// column is taken by splitting colunas on commas, so the key column must come first and
        /// its value first.
        /// </summary>
        private void Linha(string tabela, string colunas, params object[] valores)
        {
            if (Convert.ToInt32(_banco.Executar($"select count(*) from {tabela} where {colunas.Split(',')[0]} = @p0", valores[0])) == 0)
                _banco.Inserir(tabela, colunas, valores);
        }

        // Express dispatch may be chosen for a quotation with items, none left for a later delivery; the items take the marked date.
        [Fact]
        public void ObterEntregaGivesTheDatesAndWhetherExpressDispatchMayBeChosen()
        {
            Parametro(30102, "TRABALHA_EXPEDICAO_EXPRESSA_SEM_INTERVENCAO_VENDEDOR", "N");
            var identificador = OrcamentoNoHost.Iniciar(_banco);

            // Expected: forecast today+6, marked date today+7 and express dispatch enabled while
            // every item is due now. After the later-delivery update, a fresh read gives False; e
            // was read before that update and shows the first state.
            Assert.Equal($"{DateTime.Today.AddDays(6):dd/MM/yyyy} {DateTime.Today.AddDays(7):dd/MM/yyyy} True; False", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
            {
                var dia = DateTime.Today.AddDays(6);
                s.AtualizaClienteOrcamento(id, OrcamentoNoHost.Cliente, false);
                s.AdicionarItens(id, Itens());
                s.AtualizarEntrega(new AtualizarEntregaContract { IdentificadorOrcamento = id, DataPrevisaoEntrega = dia, DataMarcadaEntrega = dia.AddDays(1) });
                var e = s.ObterEntrega(id);
                s.AtualizarEntrega(new AtualizarEntregaContract { IdentificadorOrcamento = id, DataPrevisaoEntrega = dia, EntregaPosterior = true });
                return $"{e.DataPrevisaoEntrega:dd/MM/yyyy} {e.DataMarcadaEntrega:dd/MM/yyyy} {e.HabilitarExpedicaoExpressa}; {s.ObterEntrega(id).HabilitarExpedicaoExpressa}";
            }));

            // Saved, each item keeps the date it was given as its forecast (ITEMCLICAD.DTPREVENT).
            var numero = int.Parse(OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
            {
                // Moves every item's date to today+9 before saving. The count below expects both
                // item rows, screw and nut, to carry it.
                s.SubstituirDataMarcadaDataPrevisaoEntregaItens(id, DateTime.Today.AddDays(9));
                // Chamar hands back a string, so the quotation number from Salvar is turned into
                // text here and parsed outside.
                return OrcamentoNoHost.Salvar(id, s).ToString();
            }));
            Assert.Equal(2L, Convert.ToInt64(_banco.Executar("select count(*) from itemclicad where numped = @p0 and dtprevent = @p1", numero, DateTime.Today.AddDays(9))));
        }

        // Freight by load, the carrier (TABTRANFAT) with the freight's kind and the route (TABROTECAD); the carriers listed for
        // the quotation and for redispatch; an unknown carrier is refused.
        [Fact]
        public void DefinirFreteCargaAndDefinirTransportadoraKeepTheLoadsFreightTheCarrierAndTheRoute()
        {
            // UTILIZA_FRETE_CARGA takes the helper's default S.
            Parametro(30100, "UTILIZA_FRETE_CARGA");
            // The type 1 given to the carrier here is what ObterTransportadora reports back as
            // TipoTransportadora.
            Linha("tabtranfat", "codtran, nome, placa, tipotransportadora", "T30", "Transportes 30", "ABC3030", "1");
            Linha("tabrotecad", "codrote, descrot", "R30", "Rota 30");
            var identificador = OrcamentoNoHost.Iniciar(_banco);

            // Expected, in order: the freight as returned (7.5, TK30); the listing's single row
            // with an empty load and total weight 0.9, the 0.4 of the 4 screws plus the 0.5 of the
            // 2 nuts that the delivery-type listing reports; the carrier code with its type and
            // the freight kind; and the route found in the route list.
            Assert.Equal("7.5 TK30; :0.9 7.5 TK30; T30 1 1; R30 Rota 30", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
            {
                s.AdicionarItens(id, Itens());
                // An empty load string is accepted and shows up in the listing as an empty load
                // before the colon.
                var frete = s.DefinirFreteCarga(id, new FreteContract { Carga = "", Valor = 7.5, Ticket = "TK30" });
                var fretes = s.ListarFretes(new FiltrosListarFretesContract { IdentificadorOrcamento = id, TamanhoPagina = 10, NumeroPagina = 1 });
                var t = s.DefinirTransportadora(id, new TransportadoraOrcamentoContract { CodigoTransportadora = "T30", TipoFrete = "1", CodigoRoteiroEntrega = "R30" }).Transportadora;
                return $"{frete.Valor} {frete.Ticket}; " + string.Join(",", fretes.Entities.Select(f => $"{f.Carga}:{f.PesoTotal} {f.Valor} {f.Ticket}")) +
                       $"; {t.CodigoTransportadora} {s.ObterTransportadora(id).TipoTransportadora} {t.TipoFrete}; " +
                       string.Join(",", s.ListarRoteirosEntrega(id).Where(r => r.Codigo == "R30").Select(r => r.Codigo + " " + r.Nome));
            }));
            // Both carrier lists are filtered to T30, so other carriers in the shared database do
            // not change the string.
            Assert.Equal("T30 Transportes 30; T30 Transportes 30", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
                string.Join(",", s.ListarTransportadoras(id).Where(t => t.Codigo == "T30").Select(t => $"{t.Codigo} {t.Nome}")) + "; " +
                string.Join(",", s.ListarTransportadorasRedespacho(id).Where(t => t.Codigo == "T30").Select(t => $"{t.Codigo} {t.Nome}"))));
            // An unknown carrier is refused: the quotation keeps the one it has.
            Assert.Equal("T30", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
                s.DefinirTransportadora(id, new TransportadoraOrcamentoContract { CodigoTransportadora = "T99", TipoFrete = "1" }).Transportadora.CodigoTransportadora));

            // Saved, the quotation keeps its carrier and the freight's kind (PEDICLICAD.CODTRAN, TIPOFRETE, CODROTE, FRETEORC).
            Assert.Equal("T30 1", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
            {
                // Salvar gives the quotation number, and ConsultarOrcamento turns it back into the
                // identifier of the reopened quotation, which is what ObterTransportadora takes.
                var t = s.ObterTransportadora(s.ConsultarOrcamento(OrcamentoNoHost.Salvar(id, s), null).IdentificadorOrcamento);
                return $"{t.CodigoTransportadora} {t.TipoFrete}";
            }));
        }

        // The registered customer removed, one not registered takes its place and keeps the addresses chosen.
        [Fact]
        public void SalvarClienteNaoCadastradoKeepsTheChosenAddressesAndRemoverClienteLetsTheCustomerGo()
        {
            var identificador = OrcamentoNoHost.Iniciar(_banco);

            // Expected: after removal the customer code is 0 and the customer is not flagged as
            // unregistered. Then come the unregistered customer's name and document and address
            // 1650 still with all three uses. Last, the lookup by the punctuated document finds
            // the same customer, so the mask does not stop the match.
            Assert.Equal("0 False; Dora 30 30303030303: 1650 True True True; Dora 30", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
            {
                s.AtualizaClienteOrcamento(id, OrcamentoNoHost.Cliente, false);
                // The address is chosen while the registered customer is on the quotation and has
                // to survive that customer's removal.
                s.SalvarEndereco(id, new List<EnderecoContract> { new EnderecoContract { Codigo = 1650, Entrega = true, Cobranca = true, Faturamento = true } });
                var removido = s.RemoverCliente(id);
                var c = s.SalvarClienteNaoCadastrado(id, new ClienteContract { CpfCnpj = "30303030303", Nome = "Dora 30" });
                return $"{removido.CodigoCliente} {removido.ClienteNaoCadastrado}; {c.Nome} {c.CpfCnpj}: " +
                       string.Join(",", s.ObterOrcamento(id).Enderecos.Select(e => $"{e.Codigo} {e.Entrega} {e.Cobranca} {e.Faturamento}")) +
                       "; " + s.ValidarObterClienteNaoCadastrado(id, "303.030.303-03").Nome;
            }));
            // A three-digit document is refused. The message comes back inside the string Chamar
            // returns, so Contains checks for it.
            Assert.Contains("CPF/CNPJ 123 inválido.", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) => s.ValidarObterClienteNaoCadastrado(id, "123").Nome));
        }

        // A customer not registered takes its address with its classifications, listed for the quotation; given again by its
        // code with only Entrega, the address keeps Entrega and loses Cobrança (CLASSIFICACAO).
        [Fact]
        public void SalvarClienteNaoCadastradoKeepsTheCustomersAddressesWithTheirClassifications()
        {
            var identificador = OrcamentoNoHost.Iniciar(_banco);

            var r = OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
            {
                var endereco = new EnderecoContract { Logradouro = "Rua do Sol", Numero = "41", Bairro = "Boa Vista", Cep = "50050000", CodigoCidade = 2762,
                    NomeCidade = "Recife", Classificacoes = new List<TipoClassificacaoEndereco> { TipoClassificacaoEndereco.Entrega, TipoClassificacaoEndereco.Cobranca } };
                // The first save creates the address with two classifications.
                var c = s.SalvarClienteNaoCadastrado(id, new ClienteContract { CpfCnpj = "39053344705", Nome = "Paulo Lima", Enderecos = new List<EnderecoContract> { endereco } });
                // Single requires exactly one address after the first save. Its code is read here,
                // before the second save.
                var listado = s.ListarEnderecos(id).Single();
                // Sending the listed code makes the second save act on that same address, now with
                // Entrega only, instead of adding a new one.
                endereco.Codigo = listado.Codigo;
                endereco.Classificacoes = new List<TipoClassificacaoEndereco> { TipoClassificacaoEndereco.Entrega };
                s.SalvarClienteNaoCadastrado(id, new ClienteContract { CpfCnpj = "39053344705", Nome = "Paulo Lima", Enderecos = new List<EnderecoContract> { endereco } });
                return $"{c.Nome} {c.CpfCnpj}: {listado.Logradouro} {listado.Numero} {listado.Bairro};{listado.Codigo}";
            });
            // Only the prefix is fixed, because the address code after the semicolon differs
            // between runs.
            Assert.StartsWith("Paulo Lima 39053344705: Rua do Sol 41 Boa Vista;", r);
            // The code after the semicolon is the address row (ritem). Its aggregated categories
            // must be the single 1064, so after the second save one classification row is left,
            // not two.
            Assert.Equal("1064", Convert.ToString(_banco.Executar("select string_agg(rcategoria::text, ',') from classificacao where ritem = @p0", int.Parse(r.Split(';')[1]))));
        }

        // Other sellers join the quotation's own and leave it; an indicator (CLIENTE_R classified 2123) with how the commission is
        // paid; the people the customer authorised (ITEMAUTORIZADO) listed.
        [Fact]
        public void AdicionarVendedoresDefinirIndicadorAndListarAutorizadosWorkOnTheQuotationsPeople()
        {
            Parametro(30101, "PERMITE_VENDA_MAIS_DE_UM_VENDEDOR");
            // Seller V30 on branch F16, added below as a second seller.
            Linha("vendedocad", "codvend, nome, filial", "V30", "Vito 30", "F16");
            Linha("cliente_r", "oid, nome, razaosocial, identificador", 30010, "Ines 30", "Ines 30", "30000000010");
            Linha("classificacao", "oid, ritem, rcategoria", 30011, 30010, 2123);
            Linha("cliente_r", "oid, nome, razaosocial, identificador", 30020, "Ana 30", "Ana 30", "30000000020");
            // Links person 30020 to the quotation's customer, so the customer is set on the
            // quotation before ListarAutorizados looks for Ana 30.
            Linha("itemautorizado", "oid, ritem, rpessoa", 30021, OrcamentoNoHost.Cliente, 30020);
            var identificador = OrcamentoNoHost.Iniciar(_banco);

            // Expected: V30 joins the quotation's seller V16 and leaves again. Then come the
            // indicator's values as returned before RemoverIndicador, and the authorised person
            // filtered by name.
            Assert.Equal("V16,V30; V16; 30010 True True; Ana 30", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
            {
                s.AtualizaClienteOrcamento(id, OrcamentoNoHost.Cliente, false);
                // The two calls fill different properties of VendedorContract: CodigoVendedor when
                // adding, Codigo when removing.
                var com = s.AdicionarVendedores(id, new List<VendedorContract> { new VendedorContract { CodigoVendedor = "V30" } }, null).Vendedores;
                var sem = s.RemoverVendedores(id, new List<VendedorContract> { new VendedorContract { Codigo = "V30" } }, null).Vendedores;
                // The indicator is captured before RemoverIndicador, so the values compared are
                // the ones set here.
                var indicador = s.DefinirIndicador(id, new IndicadorOrcamentoContract { Codigo = 30010, LiberarPagamentoComissaoCaixa = true, EnderecoFaturamentoIndicador = true });
                s.RemoverIndicador(id);
                var autorizados = s.ListarAutorizados(new FiltrosListarAutorizadosContract { IdentificadorOrcamento = id, Nome = "Ana 30", TamanhoPagina = 10, NumeroPagina = 1 });
                s.RemoverAutorizado(id);
                return string.Join(",", com.Select(v => v.Codigo)) + "; " + string.Join(",", sem.Select(v => v.Codigo)) +
                       $"; {indicador.Codigo} {indicador.LiberarPagamentoComissaoCaixa} {indicador.EnderecoFaturamentoIndicador}; " +
                       string.Join(",", autorizados.Entities.Select(a => a.Nome));
            }));
            // An unknown seller is refused by name. Count is only read so the lambda has a string
            // to return when the call goes through.
            Assert.Contains("Vendedor V99 não cadastrado.", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
                s.AdicionarVendedores(id, new List<VendedorContract> { new VendedorContract { CodigoVendedor = "V99" } }, null).Vendedores.Count.ToString()));
        }

        // A quotation of another outflow and one of a transfer start on their own classes and keep their invoicing data.
        [Fact]
        public void SalvarDadosFaturamentoKeepsTheOtherOutflowsAndTheTransfersData()
        {
            // Destination branch of the transfer; its name comes back in FilialDestino.
            Linha("filialcad", "oid, filial, nome, cgc", 30030, "F30", "Loja 30", "30000000000130");
            // The identifier returned here is not used. Both quotations below are started by
            // IniciarOrcamento inside HostFixture.Chamar, with OrcamentoNoHost's branch and
            // seller.
            OrcamentoNoHost.Iniciar(_banco);

            // Expected: the four other-outflow fields as sent, then the destination branch code
            // and its name from FILIALCAD. The null check leaves the name empty if no branch comes
            // back.
            Assert.Equal("True True M30 D30; F30 Loja 30", HostFixture.Chamar<IOrcamentoService>(s =>
            {
                // Each kind of quotation is started on its own, and its invoicing data go to the
                // method for that kind.
                var outra = s.IniciarOrcamento(OrcamentoNoHost.Filial, OrcamentoNoHost.Vendedor, TiposOrcamento.OutrasSaidas).IdentificadorOrcamento;
                var d = s.SalvarDadosFaturamentoOutrasSaidas(outra, new DadosFaturamentoOutrasSaidasContract
                    { MercadoriaComRetorno = true, OperacaoTributada = true, CodigoMensagemTributaria = "M30", CodigoDepositoDestino = "D30" });
                var transferencia = s.IniciarOrcamento(OrcamentoNoHost.Filial, OrcamentoNoHost.Vendedor, TiposOrcamento.Transferencias).IdentificadorOrcamento;
                var t = s.SalvarDadosFaturamentoTransferencia(transferencia, new DadosDestinoTransferenciaContract { FilialDestinoCodigo = "F30" });
                return $"{d.MercadoriaComRetorno} {d.OperacaoTributada} {d.CodigoMensagemTributaria} {d.CodigoDepositoDestino}; {t.FilialDestinoCodigo} {t.FilialDestino?.Nome}";
            }));
        }

        // A quotation takes the items of a pre-sale (PreVenda), which its saving marks; saved, it moves to another branch.
        [Fact]
        public void DefinirPreVendasTakesThePreSalesItemsAndTrocarFilialMovesTheSavedQuotation()
        {
            // Set to N when absent; the TrocarFilial calls below pass an empty string as their
            // last argument.
            Parametro(30103, "SOLICITAR_SENHA_TROCA_FILIAL_ORCAMENTO", "N");
            Linha("filialcad", "oid, filial, nome, cgc", 30030, "F30", "Loja 30", "30000000000130");
            _banco.Executar("insert into prevenda (descricao, codigovendedor) values ('Pre 30', 'V16') returning id");
            // The id is read back as the highest id with this description, which is the row the
            // line above just inserted.
            var preVenda = Convert.ToInt32(_banco.Executar("select max(id) from prevenda where descricao = 'Pre 30'"));
            _banco.Executar("insert into itemprevenda (codigoproduto, quantidade, idprevenda) values (@p0, 3, @p1)", OrcamentoNoHost.Porca, preVenda);
            // Chamar passes one string to the lambda, so the quotation identifier and the pre-sale
            // id travel joined by a semicolon and are split again inside.
            var identificador = OrcamentoNoHost.Iniciar(_banco) + ";" + preVenda;

            var r0 = OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (v, s) =>
            {
                var id = v.Split(';')[0];
                return s.DefinirPreVendas(id, new[] { int.Parse(v.Split(';')[1]) }) + " " +
                       string.Join(",", s.ObterItensTotaisOrcamento(id).ItensOrcamento.Select(i => $"{i.CodigoProduto}:{i.Quantidade}")) + " " + OrcamentoNoHost.Salvar(id, s);
            });
            // Expected: DefinirPreVendas gives True and the quotation holds just the pre-sale's 3
            // nuts. The saved number follows the last space.
            Assert.StartsWith("True P16B:3 ", r0);
            var numero = int.Parse(r0.Split(' ').Last());
            // Saving writes the quotation number into the pre-sale's NUMPED.
            Assert.Equal(numero, Convert.ToInt32(_banco.Executar("select numped from prevenda where id = @p0", preVenda)));
            // Here the string carried is the quotation number. TrocarFilial takes it as an int,
            // and _Filial reopens the quotation to read its branch, now F30.
            Assert.Equal("True F30", OrcamentoNoHost.Chamar<IOrcamentoService>(numero.ToString(), (v, s) =>
                s.TrocarFilial(int.Parse(v), "F30", OrcamentoNoHost.Filial, "") + " " + _Filial(s, int.Parse(v))));
            // An unknown branch throws. Its type and message come back as text, and TrimEnd drops
            // any trailing whitespace.
            Assert.Equal("DomainLayerException: Filial F99 não cadastrada.", OrcamentoNoHost.Chamar<IOrcamentoService>(numero.ToString(), (v, s) =>
                s.TrocarFilial(int.Parse(v), "F99", OrcamentoNoHost.Filial, "").ToString()).TrimEnd());
        }

        /// <summary>
        /// Turns a saved quotation's number into its identifier with ConsultarOrcamento and reads
        /// the branch from the reopened quotation.
        /// </summary>
        private static string _Filial(IOrcamentoService s, int numero) => s.ObterOrcamento(s.ConsultarOrcamento(numero, null).IdentificadorOrcamento).CodigoFilialOrcamento;

        // An item's price simulation handed back: calculated, it gives the markup; applied, the item takes the price informed.
        [Fact]
        public void CalcularAndAplicarSimularPrecoItemOrcamentoGiveTheMarkupAndThePrice()
        {
            var identificador = OrcamentoNoHost.Iniciar(_banco);

            // Markup 1.5 matches the informed 3 over the cost 2. Once applied, the screw costs 3,
            // so 4 × 3 = 12; adding the nuts' 2 × 1.25 = 2.5 gives 14.5.
            Assert.Equal("1.5; P16A:4x3 = 14.5", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
            {
                var parafuso = s.AdicionarItens(id, Itens()).ItensOrcamento.First(i => i.CodigoProduto == OrcamentoNoHost.Parafuso).Identificador;
                var simulacao = new SimulacaoPrecoItemContract { PrecoCusto = 2, PrecoVendaInformado = 3 };
                var calculada = s.CalcularSimularPrecoItemOrcamento(id, parafuso, simulacao);
                var itens = s.AplicarSimularPrecoItemOrcamento(id, parafuso, simulacao);
                return $"{calculada.Markup}; " + string.Join(",", itens.ItensOrcamento.Where(i => i.Identificador == parafuso).Select(i => $"{i.CodigoProduto}:{i.Quantidade}x{i.PrecoProduto}")) +
                       " = " + itens.ValorTotal;
            }));
        }

        // A saved quotation's history (HistoricoPedido) and the search of stored quotations; the situations a quotation may take.
        [Fact]
        public void ObterHistoricoOrcamentoAndListarOrcamentosReadTheSavedQuotation()
        {
            // Salvo gives the number of a quotation that is already saved.
            var salvo = OrcamentoNoHost.Salvo(_banco);

            // Expected: one history entry, the inclusion with situation A. Then the search row
            // with the number, the customer's name, the value 12.5 and the seller's name.
            Assert.Equal($"Orçamento incluído. A; {salvo} Caio 16 12.5 Vera 16", OrcamentoNoHost.Chamar<IOrcamentoService>(salvo.ToString(), (v, s) =>
            {
                var numero = int.Parse(v);
                // Both searches are narrowed to this number on branch F16, so other quotations in
                // the shared database stay out of the result.
                var historico = s.ObterHistoricoOrcamento(new PesquisaHistoricoOrcamentoContract { NumeroPedido = numero, CodigoFilial = "F16", TamanhoPagina = 10, NumeroPagina = 1 });
                var lista = s.ListarOrcamentos(new FiltrosPesquisarOrcamentoContract { NumeroPedido = numero, CodigoFilial = "F16", TamanhoPagina = 10, NumeroPagina = 1 });
                return string.Join(",", historico.Entities.Select(h => $"{h.Historico} {h.SituacaoVenda}")) + "; " +
                       string.Join(",", lista.PageMessage.Entities.Select(o => $"{o.NumeroPedido} {o.RazaoSocialCliente} {o.ValorPedido} {o.Vendedor}"));
            }));
            // A newly started quotation may take the situations A and 0, and the sale situations
            // number 7.
            Assert.Equal("A,0; 7", OrcamentoNoHost.Chamar<IOrcamentoService>(OrcamentoNoHost.Iniciar(_banco), (id, s) =>
                string.Join(",", s.ListarSituacoesOrcamento(id).Select(o => o.Situacao)) + "; " + s.ListarSituacoesVenda().Count));
        }
    }
}
