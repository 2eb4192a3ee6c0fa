/*
 * Drives the host's IOrcamentoService from the test process against the fixture's shared database:
 * rows go in with Executar and Inserir, each call runs in the client's domain through
 * HostFixture.Chamar or OrcamentoNoHost.Chamar, and the outcome is compared as text, at times read
 * straight back from the order tables. Dados adds, on first use only, the rows imported orders
 * need on top of OrcamentoNoHost's. CargaAguardandoConferencia chains a saved quotation,
 * invoiced-item rows and AtualizarCarga to leave a load awaiting checking. Because the collection
 * shares one database, numbers in the 197xx and 361xx ranges keep each test's rows apart, and
 * several assertions filter or use Contains so that other tests' rows can't disturb them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Cliente.Contratos;
using GalraRo.Comum;
using GalraRo.Comum.Contratos;
using GalraRo.Financeiro.Contratos.Parcelamento;
using GalraRo.Domain.Orcamento.Contracts.Integracao;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.ItemOrcamento;
using GalraRo.Integracao;
using GalraRo.Integracao.Contratos;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Venda.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // The quotation's further purposes: copying it, converting an imported order, e-commerce intake, and the loads
    // (cargas) its items go on, on the quotation that OrcamentoNoHost's life makes and the rows made for it here.
    [Collection(nameof(HostCollection))]
    public class OrcamentoPedidoCargaHostTests
    {
        /// <summary>
        /// The collection's shared database, so rows put in by one test remain visible to the
        /// others.
        /// </summary>
        private readonly HostFixture _banco;

        public OrcamentoPedidoCargaHostTests(HostFixture banco) => _banco = banco;

        // A kind of operation of the sales group (its hierarchy starts with 2), which an imported order must have.
        private const int TipoOperacaoVenda = 19720;

        // A payment plan of one installment without grace (its installment's oid above 100000, as PARCELAPLANO's map reads).
        private const int PlanoPagamento = 119750;

        // The customer of the imported orders, with a commercial address (classification 1068).
        private const int Cliente = 19730;

        // The product of the imported orders, with its check digit (DV), which an order's item keeps.
        private const string Arruela = "P197";

        // The seller of the imported orders, a person (RPESSOA) of the branch of OrcamentoNoHost.
        private const string Vendedor = "V197";

        /// <summary>
        /// Puts in the customer, seller, product, operation kind, payment plan and parameters that
        /// the imported orders of the Criar tests name; both of those tests call it.
        /// </summary>
        private void Dados()
        {
            // Run before the guard: it adds OrcamentoNoHost's branch F16, its seller's area and
            // payment form, which the rows below refer to. It also starts a quotation whose
            // identifier is dropped.
            OrcamentoNoHost.Iniciar(_banco);
            // The operation kind marks the rows as present, so a second test's call adds nothing
            // and the unique keys are not hit twice.
            if (Convert.ToInt32(_banco.Executar("select count(*) from tpo_r where oid = @p0", TipoOperacaoVenda)) > 0) return;
            _banco.Inserir("tpo_r", "oid, codigo, nome, hierarquiamascara, hierarquianumero", TipoOperacaoVenda, "219", "Venda 197", "2.1.9", "219");
            _banco.Inserir("cliente_r", "oid, nome, razaosocial, identificador, cid", Cliente, "Cora 197", "Cora 197 Ltda", "19719719719", 45);
            _banco.Inserir("pessoa", "oid, identificador, razaosocial", Cliente, "19719719719", "Cora 197 Ltda");
            // Address oid 19731 (Cliente + 1), classified just below as row 19732 under category
            // 1068.
            _banco.Inserir("endereco", "oid, ritem, rua, numero, bairro, cep", Cliente + 1, Cliente, "Rua 197", "197", "Centro", "13197000");
            _banco.Inserir("classificacao", "oid, ritem, rcategoria", Cliente + 2, Cliente + 1, 1068);
            // Person 19735 (Cliente + 5) is the seller's RPESSOA, and its name is what
            // ListarPedidosEmAberto shows as the seller.
            _banco.Inserir("item", "oid, nome", Cliente + 5, "Vito 197");
            _banco.Inserir("pessoa", "oid, identificador, razaosocial", Cliente + 5, "19719719705", "Vito 197");
            _banco.Inserir("vendedocad", "codvend, nome, filial, areavend, rpessoa", Vendedor, "Vito 197", "F16", 1602, Cliente + 5);
            _banco.Inserir("produtocad", "codpro, descr, unid1, precoven, pesounit, dv", Arruela, "Arruela 197", "UN", 1.2d, 0.05d, "7");
            _banco.Inserir("item", "oid, nome", PlanoPagamento, "Plano 197");
            // Its document type 19751 and financial company 19756 are what the installment of an
            // imported order is asserted to carry.
            _banco.Inserir("planodepagamento", "oid, rformadepagar, rtipodedocumento, rfinanceira", PlanoPagamento, OrcamentoNoHost.FormaPagamento, 19751, 19756);
            // Installment oid 119752 (PlanoPagamento + 2), which keeps it above 100000.
            _banco.Inserir("parcelaplano", "oid, rplanodepagamento, nome", PlanoPagamento + 2, PlanoPagamento, "1");
            // A grace of 0 days with both factors at 1; the installment sum asserted later stays
            // 9.6, the order's total.
            _banco.Inserir("carenciaparcela", "oid, rparcelaplano, dias, fator1, fator2", 19753, PlanoPagamento + 2, 0, 1d, 1d);
            // Parameters read during import; oids 19701 to 19703 stay clear of OrcamentoNoHost's,
            // which start at 16000.
            _banco.Parametro(19701, "RATEAR_VALOR_FRETE_PARCELAS_PEDIDO", "N", OrcamentoNoHost.Filial);
            _banco.Parametro(19702, "WEBSERVICE_OIDAPLICATIVO", "2");
            _banco.Parametro(19703, "INTEGRACAO_IMPORTAR_MESMO_SE_NAO_ENCONTRAR_CIDADE", "N");
        }

        /// <summary>
        /// A failure gives the user message instead of "True", so a failed assertion shows the
        /// reason.
        /// </summary>
        private static string Resultado(GalraRo.Web.Result<bool> r) => r.HasError ? r.Error.UserMessage : r.Data.ToString();

        /// <summary>
        /// Formats items as code:quantity x price followed by the total, for example
        /// "P16A:4x2.5,P16B:2x1.25 = 12.5", where 4 × 2.5 + 2 × 1.25 = 12.5.
        /// </summary>
        private static string ItensETotal(ItensTotaisOrcamentoContract itens) =>
            string.Join(",", itens.ItensOrcamento.Select(i => $"{i.CodigoProduto}:{i.Quantidade}x{i.PrecoProduto}")) + " = " + itens.ValorTotal;

        [Fact]
        public void DuplicarOrcamentoCopiesTheStoredQuotationForTheSellerUnderANewNumber()
        {
            // The number of a quotation saved with the customer, 4 screws and 2 nuts.
            var numero = OrcamentoNoHost.Salvo(_banco);

            // The number goes in as the identifier string because a closure cannot cross into the
            // client's domain; it is parsed back inside.
            var copia = OrcamentoNoHost.Chamar<IOrcamentoService>(numero.ToString(), (n, s) =>
            {
                var id = s.DuplicarOrcamento(int.Parse(n), OrcamentoNoHost.Vendedor).IdentificadorNovoOrcamento;
                var orcamento = s.ObterOrcamento(id);
                // Read before saving: the copy has number 0 but keeps the original's customer,
                // payment form and items.
                var antes = $"{orcamento.Numero} {orcamento.NomeCliente} {orcamento.CodigoFormaPagamento}, {ItensETotal(s.ObterItensTotaisOrcamento(id))}";
                // Saving gives the copy a number of its own.
                return antes + "; " + s.SalvarOrcamento(new OrcamentoContract { IdentificadorOrcamento = id }).Numero;
            });

            // Expects the copy to take the next number after the original, so no other order may
            // be saved between the two calls.
            Assert.Equal("0 Caio 16 1620, P16A:4x2.5,P16B:2x1.25 = 12.5; " + (numero + 1), copia);
            // One itemclicad row for each of the two copied products.
            Assert.Equal("2 items", _banco.Executar("select count(*) || ' items' from itemclicad where numped = @p0", numero + 1));
        }

        // An order as another system sends it (the e-commerce intake of the Eletro version, VERSAO_SISTEMA_UTILIZADA 38477):
        // the customer by document, 8 washers at 1.20 delivered by dispatch, paid in one installment of the plan.
        private static CriarOrcamentoContract Pedido(string idPedidoOrigem) => new CriarOrcamentoContract
        {
            OidFilial = OrcamentoNoHost.Filial,
            CodigoVendedor = Vendedor,
            OidTpo = TipoOperacaoVenda,
            IdPedidoOrigem = idPedidoOrigem,
            OrigemPedido = (int)PlataformaIntegradorECommerce.VTEX,
            Situacao = SituacaoVenda.AguardandoFaturamento,
            Cliente = new ClienteContract { CpfCnpj = "197.197.197-19", Nome = "Cora 197", RazaoSocial = "Cora 197 Ltda", NomeCidade = "Campinas", SiglaUf = "sp", Contribuinte = false },
            Produtos = new List<CriarItemOrcamentoContract> { new CriarItemOrcamentoContract { Codigo = Arruela, Quantidade = 8, Preco = 1.2, TipoEntregaPedido = "E" } },
            DataCriacao = DateTime.Today,
            PrevisaoEntrega = DateTime.Today.AddDays(3),
            TotalPedido = 9.6,
            OidPlanoDePagamento = PlanoPagamento,
            QuantidadeParcelasPlano = 1,
            DiasCarencia = 0,
            Parcelas = new List<ParcelaContract> { new ParcelaContract { Valor = 9.6 } }
        };

        // Criar (Eletro) builds the order with CriarPedidoVenda (customer, items, installments of the plan) and saves it.
        // CriarPedidoVenda itself cannot answer a WCF client: its Pedido refers to its items and they back to it, a cycle
        // that WCF's DataContractSerializer refuses, so it is run here as Criar runs it.
        [Fact]
        public void CriarImportsTheOrderThatCriarPedidoVendaMakesOnceAndListarPedidosEmAbertoListsIt()
        {
            Dados();
            // Selects the Eletro path of Criar.
            _banco.Parametro(19700, "VERSAO_SISTEMA_UTILIZADA", "38477");

            // The try/finally removes the plan even when Criar throws, so other tests listing
            // payment plans never see it.
            string criado;
            try
            {
                // If Criar fails, Chamar returns the exception's name and message, and int.Parse
                // below then fails on that text.
                criado = HostFixture.Chamar<IOrcamentoService>(s => s.Criar(Pedido("EC19704")).Numero.ToString());
            }
            finally
            {
                // The plan goes again: a quotation lists every payment plan (PlanoPagamentoOrcamentoServiceHostTests).
                _banco.Executar("delete from planodepagamento where oid = @p0", PlanoPagamento);
            }
            var numero = int.Parse(criado);

            // Traced from Pedido: the customer is found by document 197.197.197-19 as 19730; the
            // city and state are upper-cased; tpo is the operation kind's code 219; 8 × 1.2 = 9.6;
            // referencia keeps the origin id EC19704; the installments sum to 9.6.
            Assert.Equal("1 19730 Cora 197 Ltda CAMPINAS SP V197 219 9.6 EC19704, P197:8x1.2 E; 9.6", _banco.Executar(
                "select p.sitven || ' ' || p.codclie || ' ' || p.razaocli || ' ' || p.cidadcli || ' ' || p.estcli || ' ' || p.codvend || ' ' || p.tpo || ' ' || p.valped || ' ' || p.referencia || ', ' || " +
                "string_agg(i.codpro || ':' || i.quant || 'x' || i.preco || ' ' || i.tipoentr, ',') || '; ' || (select sum(valprev) from prevclicad where numped = p.numped) " +
                "from pediclicad p join itemclicad i on i.numped = p.numped where p.numped = @p0 group by p.numped", numero));
            // The installment is of the plan's document type, owed by the plan's financial company (RFINANCEIRA).
            Assert.Equal("19751 19756", _banco.Executar("select string_agg(tipodoc || ' ' || oidcliente, ',') from prevclicad where numped = @p0", numero));
            // Contains, because the customer's list may hold other open orders; the seller's name
            // comes from person 19735.
            Assert.Contains(numero + " Vito 197 9.6", HostFixture.Chamar<IOrcamentoService>(s => string.Join(";",
                s.ListarPedidosEmAberto(new ListarPedidosEmAbertoContract { CodigoCliente = Cliente, NumeroPagina = 1, TamanhoPagina = 50 })
                    .Entities.Select(p => $"{p.Numero} {p.NomeVendedor} {p.Valor}"))));
            // A second order with the same origin id is refused; TrimEnd removes trailing
            // whitespace from the message.
            Assert.EndsWith("Pedido já importado", HostFixture.Chamar<IOrcamentoService>(s => s.Criar(Pedido("EC19704")).Numero.ToString()).TrimEnd());
        }

        // Criar's other version (CriarHCU, VERSAO_SISTEMA_UTILIZADA 38476) of an order for a customer no row holds: the
        // customer search matches no one, so CadastrarAtualizarCliente registers her and the order is saved for her; a
        // second order of the same document finds her instead of registering her again.
        [Fact]
        public void CriarHcuRegistersANewCustomerOnceAndSavesHerOrders()
        {
            Dados();
            // The other version of Criar, on the same parameter oid as the Eletro test.
            _banco.Parametro(19700, "VERSAO_SISTEMA_UTILIZADA", "38476");
            _banco.Parametro(19760, "DESCONSIDERAR_VALIDACAO_PRECO_IMPORTACAO_PEDIDO_ECOMMERCE", "N");
            _banco.Parametro(19761, "PRODUTO_COM_PRECOS_DIFERENTES_MESMO_ORCAMENTO", "N");
            _banco.Parametro(19762, "DESCTO_FORMADEPAGAR", "N");
            // Its sale price, 4, equals the price the order gives, which matters because price
            // validation on import is left on.
            _banco.Inserir("produtocad", "codpro, descr, unid1, precoven, pesounit, dv", "P43C", "Bucha 43", "UN", 4d, 0.05d, "3");
            // Each call takes its own origin id so the second order is not refused as already
            // imported; no cliente_r row holds document 529.982.247-25.
            CriarOrcamentoContract PedidoAna(string idPedidoOrigem) => new CriarOrcamentoContract
            {
                OidFilial = OrcamentoNoHost.Filial,
                CodigoVendedor = Vendedor,
                OidTpo = TipoOperacaoVenda,
                IdPedidoOrigem = idPedidoOrigem,
                OrigemPedido = (int)PlataformaIntegradorECommerce.VTEX,
                Cliente = new ClienteContract
                {
                    CpfCnpj = "529.982.247-25", Nome = "Ana Reis", NomeCidade = "Recife", SiglaUf = "PE", Contribuinte = false,
                    Enderecos = new List<EnderecoContract>()
                },
                Produtos = new List<CriarItemOrcamentoContract> { new CriarItemOrcamentoContract { Codigo = "P43C", Quantidade = 2, Preco = 4 } },
                CodigoFormaPagamento = OrcamentoNoHost.FormaPagamento,
                TotalPedido = 8
            };

            // The first order finds no customer and registers one.
            var primeiro = HostFixture.Chamar<IOrcamentoService>(s => s.Criar(PedidoAna("HCU43A")).Numero.ToString());
            var segundo = HostFixture.Chamar<IOrcamentoService>(s => s.Criar(PedidoAna("HCU43B")).Numero.ToString());

            // For each of the two orders: digits-only document, name, value 8 = 2 × 4, and the
            // count of cliente_r rows with that document, which is 1 for both, so the customer was
            // registered only once.
            Assert.Equal("52998224725 Ana Reis 8 1, 52998224725 Ana Reis 8 1", _banco.Executar(
                "select string_agg(c.identificador || ' ' || c.nome || ' ' || p.valped || ' ' || (select count(*) from cliente_r x where x.identificador = c.identificador), ', ' order by p.numped) " +
                "from pediclicad p join cliente_r c on c.oid = p.codclie where p.numped in (@p0, @p1)", int.Parse(primeiro), int.Parse(segundo)));
        }

        [Fact]
        public void GravarPedidoEcommerceListsTheOrderUntilAtualizarPedidoEcommerceClosesIt()
        {
            // The saved quotation's total, 12.5, is the payment value given below.
            var numero = OrcamentoNoHost.Salvo(_banco);
            const int vtex = (int)PlataformaIntegradorECommerce.VTEX;

            // Lists the VTEX orders not yet closed as "order, integrator number, status, branch,
            // item count".
            string Abertos() => HostFixture.Chamar<IOrcamentoService>(s =>
                string.Join(";", s.ObterPedidosNaoEncerrados(vtex).Data.Select(p => $"{p.NumeroPedido} {p.NumeroPedidoECommerce} {p.StatusECommerce} {p.OidFilial} {p.Itens}")));

            // Links ERP order numero to the integrator's order VT-19702 with status "aprovado".
            Assert.Equal("True", OrcamentoNoHost.Chamar<IOrcamentoService>(numero.ToString(), (n, s) => Resultado(s.GravarPedidoEcommerce(new PedidoEcommercePostContract
            {
                NumeroPedidoERP = int.Parse(n),
                NumeroPedidoIntegrador = "VT-19702",
                IdPedidoIntegrador = 19702,
                OidPlataforma = vtex,
                DataPedidoIntegrador = DateTime.Today,
                StatusPedidoIntegrador = "aprovado",
                FormasDePagamento = new List<PedidoEcommercePagamentoContract>
                    { new PedidoEcommercePagamentoContract { OidTipoDocumentoOuAdmCartao = 19703, NomeDocumentoIntegrador = "pix", Valor = 12.5, DataPagamento = DateTime.Today, NumeroParcelas = 1, ValorParcela = 12.5 } }
            }))));
            // 2 is the saved quotation's item count.
            Assert.Contains($"{numero} VT-19702 aprovado {OrcamentoNoHost.Filial} 2", Abertos());

            // The status "entregue" with a closing date closes the order.
            Assert.Equal("True", OrcamentoNoHost.Chamar<IOrcamentoService>(numero.ToString(), (n, s) => Resultado(s.AtualizarPedidoEcommerce(new PedidoEcommercePutContract
            {
                NumeroPedidoERP = int.Parse(n), NumeroPedidoIntegrador = "VT-19702", OidPlataforma = vtex, StatusPedidoIntegrador = "entregue", DataEncerramento = DateTime.Today
            }))));
            // Checks only this order's entry, since other orders may remain open.
            Assert.DoesNotContain($"{numero} VT-19702", Abertos());
        }

        // A saved quotation whose items are invoiced at F16 and put by AtualizarCarga on a load of the carrier given
        // (destination D197), which awaits checking.
        private (List<int> itens, int carga) CargaAguardandoConferencia(string transportadora, int idItemFaturado, int cargaRoteirizador)
        {
            // The carrier, the first invoiced-item id and the routing load number differ between
            // the two calling tests, so their rows do not collide.
            var numero = OrcamentoNoHost.Salvo(_banco);
            _banco.Parametro(19704, "PERMITE_VENDA_RETIRADA_LOCAL_TRANSFERENCIA", "N");
            _banco.Parametro(19705, "ATACADO_VAREJO_INTEGRADO", "N");
            // The same sitven, sitconf and sitmanut that the other load tests give their orders.
            _banco.Executar("update pediclicad set sitven = '1', sitconf = 1, sitmanut = '' where numped = @p0", numero);
            _banco.Inserir("tabtranfat", "codtran, nome", transportadora, "Transportes 197");
            // Item numbers in ascending order, read as comma-separated text and split back into
            // integers.
            var itens = _banco.Executar("select string_agg(item::text, ',' order by item) from itemclicad where numped = @p0", numero).ToString().Split(',').Select(int.Parse).ToList();
            // Adds stock of 10 at F16 only when missing, since both load tests run this; ids 19745
            // and 19746 follow the product's index.
            foreach (var produto in new[] { OrcamentoNoHost.Parafuso, OrcamentoNoHost.Porca })
                if (Convert.ToInt32(_banco.Executar("select count(*) from itemfilest where codpro = @p0 and filial = 'F16'", produto)) == 0)
                    _banco.Inserir("itemfilest", "id, codpro, filial, quant", 19745 + Array.IndexOf(new[] { OrcamentoNoHost.Parafuso, OrcamentoNoHost.Porca }, produto), produto, "F16", 10d);
            foreach (var item in itens)
            {
                // Each item's check state and shipment flag, as in the other load tests.
                _banco.Inserir("itemclicomplemento", "ritem, sitconf, simplesremessa", item, "1", 0);
                // Ids run idItemFaturado + index, for example 19740 and 19741; product and
                // quantity are copied from the order's item, roteirizador is 1, and faturado and
                // cancelado stay null.
                _banco.Inserir("itemfaturado", "id, pedido, item, codpro, filial, quant, numerolista, roteirizador, sitmanut, faturado, cancelado",
                    idItemFaturado + itens.IndexOf(item), numero, item, _banco.Executar("select codpro from itemclicad where item = @p0", item), "F16",
                    _banco.Executar("select quant from itemclicad where item = @p0", item), 0, 1, "", DBNull.Value, DBNull.Value);
            }

            // Order, items, carrier and routing load are packed as "numero;i1,i2;T197;19711"
            // because only strings cross into the client's domain; AtualizarCarga's result is read
            // as the load number.
            var carga = int.Parse(OrcamentoNoHost.Chamar<IOrcamentoService>($"{numero};{string.Join(",", itens)};{transportadora};{cargaRoteirizador}", (v, s) => s.AtualizarCarga(new AtualizarCargaContract
            {
                CodigoTransportadora = v.Split(';')[2],
                Placa = "ABC1970",
                NomeMotorista = "Mario 197",
                CargaRoteirizador = int.Parse(v.Split(';')[3]),
                Orcamentos = new List<OrcamentoCargaContract>
                {
                    new OrcamentoCargaContract
                    {
                        Orcamento = int.Parse(v.Split(';')[0]), DestinoRoteirizador = "D197",
                        Itens = v.Split(';')[1].Split(',').Select(i => new ItemOrcamentoCargaContract { IdItem = int.Parse(i) }).ToList()
                    }
                }
            }).ToString()));
            return (itens, carga);
        }

        /// <summary>
        /// Page 1 of 50 of every load awaiting checking, with no filter, as "load: product:quantity
        /// destination,...".
        /// </summary>
        private static string Aguardando() => HostFixture.Chamar<IOrcamentoService>(s => string.Join(";",
            s.ObterCargasAguardandoConferencia(1, 50, null, null, null, null, null).Entities
                .Select(c => c.NumeroCarga + ": " + string.Join(",", c.Itens.Select(i => $"{i.CodigoProduto}:{i.Quantidade} {i.DestinoRoteirizador}")))));

        [Fact]
        public void AtualizarCargaPutsTheItemsOnALoadThatAwaitsCheckingUntilConferirItemCargaChecksThem()
        {
            var (itens, carga) = CargaAguardandoConferencia("T197", 19740, 19711);

            Assert.Contains($"{carga}: P16A:4 D197,P16B:2 D197", Aguardando());
            // Checks both items at their full quantities, 4 and 2, with no split of a remainder.
            Assert.Equal("True,True", OrcamentoNoHost.Chamar<IOrcamentoService>(itens[0] + ":4," + itens[1] + ":2", (v, s) => string.Join(",", v.Split(',').Select(i => s.ConferirItemCarga(
                new ConferirItemContract { NumeroReferenciaDocumentoSaida = int.Parse(i.Split(':')[0]), QuantidadeSeparadaProduto = double.Parse(i.Split(':')[1]), DesdobrarQuantidadeRestante = false }).ToString()))));
            // Once every item is checked, the load leaves the list.
            Assert.DoesNotContain($"{carga}:", Aguardando());
        }

        [Fact]
        public void ConferirItemCargaKeepsTheLoadAwaitingUntilItsLastItemAndThenSendsIt()
        {
            // Carrier T198, ids from 19750 and routing load 19712, so it does not clash with the
            // rows of the previous test.
            var (itens, carga) = CargaAguardandoConferencia("T198", 19750, 19712);

            Assert.Contains($"{carga}: P16A:4 D197,P16B:2 D197", Aguardando());
            string Conferir(int item, double quantidade) => OrcamentoNoHost.Chamar<IOrcamentoService>(item + ":" + quantidade, (v, s) => s.ConferirItemCarga(new ConferirItemContract
                { NumeroReferenciaDocumentoSaida = int.Parse(v.Split(':')[0]), QuantidadeSeparadaProduto = double.Parse(v.Split(':')[1]), DesdobrarQuantidadeRestante = false }).ToString());
            // The space before % keeps load 12 from also matching 123.
            string Enviada() => _banco.Executar("select count(*) from historicopedido where historico like @p0", $"Conferência de saídas. Carga: {carga} %").ToString();

            // After only the first item is checked, the load remains with the nut and nothing is
            // sent yet.
            Assert.Equal("True", Conferir(itens[0], 4));
            Assert.Contains($"{carga}: P16B:2 D197", Aguardando());
            Assert.Equal("0", Enviada());
            // Checking the last item writes the single history row.
            Assert.Equal("True", Conferir(itens[1], 2));
            Assert.Equal("1", Enviada());
        }

        // ObterCargasAguardandoConferencia up to a final assembly date ("Cg.Reservado < :dataFinalMontagemCarga + 1", a
        // datetime plus a day): the load reserved in the final day's afternoon is listed, the one reserved at the next
        // day's midnight is not.
        [Fact]
        public void ObterCargasAguardandoConferenciaKeepsTheWholeFinalAssemblyDay()
        {
            // The order number also serves as the item, the invoiced-item id and the list number;
            // one is reserved at 2036-03-06 15:00, the other at 2036-03-07 00:00.
            foreach (var (numero, reservado) in new[] { (36101, new DateTime(2036, 3, 6, 15, 0, 0)), (36102, new DateTime(2036, 3, 7)) })
            {
                _banco.Inserir("pediclicad", "numped, sitven, sitconf, sitmanut", numero, "1", 1, "");
                _banco.Inserir("itemclicad", "item, numped, quant", numero, numero, 1d);
                _banco.Inserir("itemclicomplemento", "ritem, sitconf, simplesremessa", numero, "1", 0);
                _banco.Inserir("itemfaturado", "id, pedido, item, numerolista, sitmanut, reservado, faturado, cancelado",
                    numero, numero, numero, numero, "", reservado, DBNull.Value, DBNull.Value);
            }

            // Both dates are 2036-03-06, so "< date + 1" means before 2036-03-07 00:00: 15:00
            // passes, midnight does not.
            Assert.Equal("36101", HostFixture.Chamar<IOrcamentoService>(s => string.Join(";", s.ObterCargasAguardandoConferencia(
                1, 50, null, null, null, new DateTime(2036, 3, 6), new DateTime(2036, 3, 6)).Entities.Select(c => c.NumeroCarga))));
        }

        // ObterCargasAguardandoConferencia of an integration (loads of the branches with a WMS code, additional data of type
        // 38588, joined to those ControleIntegracao records): a load of two items is listed once.
        [Fact]
        public void ObterCargasAguardandoConferenciaOfAnIntegrationListsALoadOfTwoItemsOnce()
        {
            // The branch's WMS code W3612 is an additive of definition 36121, which is of type
            // 38588.
            _banco.Parametro(19704, "PERMITE_VENDA_RETIRADA_LOCAL_TRANSFERENCIA", "N");
            _banco.Inserir("filialcad", "oid, filial, nome", 36120, "F3612", "Filial 3612");
            _banco.Inserir("dadoadicional", "oid, rtipo", 36121, 38588);
            _banco.Inserir("aditivo", "oid, ritem, rdefinicao, svalor", 36122, 36120, 36121, "W3612");
            _banco.Inserir("pediclicad", "numped, sitven, sitconf, sitmanut", 36123, "1", 1, "");
            foreach (var item in new[] { 36124, 36125 })
            {
                // Both items are at the WMS branch and share list 36126, one load.
                _banco.Inserir("itemclicad", "item, numped, quant, filial, filialretirada", item, 36123, 1d, "F3612", "");
                _banco.Inserir("itemclicomplemento", "ritem, sitconf, simplesremessa", item, "1", 0);
                _banco.Inserir("itemfaturado", "id, pedido, item, numerolista, sitmanut, faturado, cancelado", item, 36123, item, 36126, "", DBNull.Value, DBNull.Value);
            }

            // Only load 36126 is kept, since other tests' loads can be listed too; a single
            // "36126" rather than "36126;36126" shows it appears once.
            Assert.Equal("36126", HostFixture.Chamar<IOrcamentoService>(s => string.Join(";", s.ObterCargasAguardandoConferencia(
                1, 50, (int)TipoIntegracaoSistema.WMS, null, null, null, null).Entities.Select(c => c.NumeroCarga).Where(c => c == 36126))));
        }

        // ObterCargasAguardandoRoteirizacao up to a final date ("IFAT.Reservado < :dataFinal + 1"): the routed load reserved
        // in the final day's afternoon is listed with its order, branch, invoicing and product; the one reserved at the next
        // day's midnight is not.
        [Fact]
        public void ObterCargasAguardandoRoteirizacaoKeepsTheWholeFinalDay()
        {
            _banco.Inserir("filialcad", "oid, filial, nome", 36110, "F361", "Filial 361");
            _banco.Inserir("produtocad", "codpro, descr", "P361", "Produto 361");
            // Volume 0.5 and gross weight 3.25, which are listed with the product.
            _banco.Inserir("complementoproduto", "codpro, volume, pesobruto", "P361", 0.5m, 3.25m);
            foreach (var (numero, reservado) in new[] { (36111, new DateTime(2036, 3, 6, 15, 0, 0)), (36112, new DateTime(2036, 3, 7)) })
            {
                _banco.Inserir("pediclicad", "numped, tpo, filial, sitmanut", numero, "101", "F361", "");
                // Quantity 2 at 10.5, not invoiced directly (0).
                _banco.Inserir("itemclicad", "item, numped, codpro, quant, preco, faturamentodireto", numero, numero, "P361", 2m, 10.5m, 0);
                _banco.Inserir("itemclicomplemento", "ritem, simplesremessa", numero, 0);
                _banco.Inserir("itemfaturado", "id, pedido, item, numerolista, roteirizador, sitmanut, reservado, faturado, cancelado",
                    numero, numero, numero, numero, 1, "", reservado, DBNull.Value, DBNull.Value);
            }

            // Traced: load 36111 (its list number), order 36111, branch F361 and its name, direct
            // invoicing 0, issuing branch F361, then the product, 2 x 10.5, volume 0.5 and weight
            // 3.25; order 36112's midnight reservation is left out.
            Assert.Equal("36111 36111 F361 Filial 361 0 F361: P361 Produto 361 2 x 10.5 0.5 3.25", HostFixture.Chamar<IOrcamentoService>(s => string.Join(";",
                s.ObterCargasAguardandoRoteirizacao(1, 50, null, new DateTime(2036, 3, 6), new DateTime(2036, 3, 6)).Entities.Select(c => FormattableString.Invariant(
                    $"{c.CargaERP} {c.NumeroPedido} {c.CodigoFilialPedido} {c.NomeFilialPedido} {c.FaturamentoDireto} {c.CodigoFilialEmissaoNF}: ") +
                    string.Join(",", c.ListaProdutos.Select(p => FormattableString.Invariant($"{p.CodigoProduto} {p.DescricaoProduto} {p.Quantidade} x {p.PrecoUnitario} {p.Volume} {p.PesoBruto}")))))));
        }
    }
}
