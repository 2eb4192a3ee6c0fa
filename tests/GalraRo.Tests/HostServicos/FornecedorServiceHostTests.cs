/*
 * Checks the supplier service against rows each test inserts. The service reads suppliers by code,
 * by CPF/CNPJ and by search filters; lists supplier orders with quantities still to receive; saves
 * new suppliers with their additional data; and adds or changes addresses and contacts. It also
 * lists the suppliers for the Antecipa integration. Each test uses its own OID range, so rows from
 * other tests in the shared host collection do not disturb the results. Outcomes, including
 * exceptions, are compared as the strings that HostFixture.Chamar returns.
 */
using System.Linq;
using GalraRo.Comum;
using GalraRo.Comum.Contratos;
using GalraRo.Fornecedor.Contratos;
using GalraRo.Fornecedor.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class FornecedorServiceHostTests
    {
        private readonly HostFixture _banco;

        public FornecedorServiceHostTests(HostFixture banco) => _banco = banco;

        // Getting a supplier by its code reads the database through the program's own mappings.
        [Fact]
        public void GivesASupplierByItsCodeAndNothingForAnUnknownCode()
        {
            // The name is read from ITEM and the corporate name and document from PESSOA. Both
            // rows share OID 6191, and that shared key is how the mapping joins them.
            _banco.Executar("insert into item (oid, nome) values (@p0, 'Fornecedor 6191')", 6191);
            _banco.Executar("insert into pessoa (oid, identificador, razaosocial) values (@p0, '12345678000190', 'Fornecedor Ltda')", 6191);

            Assert.Equal("6191:Fornecedor 6191:Fornecedor Ltda:12345678000190", HostFixture.Chamar<IFornecedorService>(s =>
                s.Obter(6191) is var f ? $"{f.Codigo}:{f.Nome}:{f.RazaoSocial}:{f.CpfCnpj}" : null));
            // Obter returns null for an unknown code, so the null-conditional falls back to
            // "nenhum".
            Assert.Equal("nenhum", HostFixture.Chamar<IFornecedorService>(s => s.Obter(6199)?.Nome ?? "nenhum"));
        }

        // The Fenix component's supplier search reads FORNECEDOR_R by the filters given (the document by its digits, the
        // name in part); a search that finds none is the program's "not found".
        [Fact]
        public void PesquisarFornecedorFindsSuppliersByDocumentAndName()
        {
            // The documents are stored with punctuation, while the first search below passes only
            // digits.
            _banco.Executar("insert into fornecedor_r (oid, nome, identificador, razaosocial) values (@p0, 'Tintas Sul 9401', '12.345.678/0001-90', 'Tintas Sul Ltda'), " +
                            "(@p1, 'Tintas Norte 9402', '98.765.432/0001-10', 'Tintas Norte Ltda')", 9401, 9402);

            Assert.Equal("9401:Tintas Sul Ltda:12.345.678/0001-90", HostFixture.Chamar<IFornecedorService>(s => string.Join(",",
                s.PesquisarFornecedor(new PesquisaFornecedorContract { CnpjCpf = "12345678000190", NumeroPagina = 1, TamanhoPagina = 10 }).Entities
                    .Select(f => $"{f.CodigoInterno}:{f.RazaoSocial}:{f.CnpjCpf}"))));
            // "tintas" in lower case matches both names, so the name match ignores case. The
            // assert also fixes the order as 9402, then 9401.
            Assert.Equal("9402,9401", HostFixture.Chamar<IFornecedorService>(s => string.Join(",",
                s.PesquisarFornecedor(new PesquisaFornecedorContract { Nome = "tintas", NumeroPagina = 1, TamanhoPagina = 10 }).Entities.Select(f => f.CodigoInterno))));
            // With no match, the call throws before RowsCount is read, and Chamar returns the
            // exception's type and message instead.
            Assert.Equal("RegisterNotFoundException: Registro não encontrado.", HostFixture.Chamar<IFornecedorService>(s =>
                s.PesquisarFornecedor(new PesquisaFornecedorContract { Nome = "nenhum 9409", NumeroPagina = 1, TamanhoPagina = 10 }).RowsCount.ToString()));
        }

        // The Fenix component's supplier orders that still have a product to receive (PEDIFORCAD, ITEMFORCAD).
        [Fact]
        public void ConsultarPedidoFornecedorListsTheOrdersStillToReceiveAProduct()
        {
            _banco.Executar("insert into fornecedor_r (oid, nome) values (@p0, 'Fornecedor 3251')", 3251);
            _banco.Inserir("produtocad", "codpro, descr", "P3251", "Tinta 3251");
            // Both orders are for 10 units; one has received 4 and the other all 10.
            foreach (var (pedido, recebida) in new[] { (3252, 4.0), (3253, 10.0) })
            {
                _banco.Inserir("pediforcad", "numped, codfor, filial, dtpedido", pedido, 3251, "32", new System.DateTime(2026, 3, 1));
                _banco.Inserir("itemforcad", "numped, codpro, quant, quantrec", pedido, "P3251", 10.0, recebida);
            }

            // Only order 3252 is listed, with 10 − 4 = 6 outstanding. Order 3253 is fully received
            // and is left out.
            Assert.Equal("3252:Fornecedor 3251:6", HostFixture.Chamar<IFornecedorService>(s => string.Join(",",
                s.ConsultarPedidoFornecedor(new PesquisaPedidoFornecedorContract { CodigoProduto = "P3251", CodigoFilial = "32", NumeroPagina = 1, TamanhoPagina = 10 })
                    .Entities.Select(p => $"{p.NumeroPedido}:{p.Nome}:{p.QuantidadeNaoEntregue}"))));
        }

        // A new supplier saved through the program (a person of the supplier category, its CNPJ and state registration as
        // additional data, ADITIVO) is found again by its CNPJ.
        [Fact]
        public void SalvarKeepsANewSupplierWithItsCnpj()
        {
            // The statement inserts the definitions 9038 and 3009 only when they are missing, so
            // it can run again on a database that already has them.
            _banco.Executar("insert into dadoadicional (oid, rtipo) select d, d from unnest(array[9038, 3009]) d where not exists (select 1 from dadoadicional where oid = d)");
            // Salvar returns the new supplier's code. It is kept as a string so it can be
            // compared, and later parsed for the ADITIVO query.
            var codigo = HostFixture.Chamar<IFornecedorService>(s =>
                s.Salvar(new FornecedorContract { Nome = "Ferragens 27", RazaoSocial = "Ferragens 27 Ltda", CpfCnpj = "27.027.027/0001-27", InscricaoEstadual = "27027" }).ToString());

            Assert.Equal(codigo + ":Ferragens 27:Ferragens 27 Ltda:27.027.027/0001-27", HostFixture.Chamar<IFornecedorService>(s =>
                s.ObterPorCpfCnpj("27.027.027/0001-27") is var f ? $"{f.Codigo}:{f.Nome}:{f.RazaoSocial}:{f.CpfCnpj}" : null));
            // Sorting by rdefinicao descending puts 9038 before 3009. The expected output shows
            // the CNPJ stored under 9038 and the state registration under 3009.
            Assert.Equal("27.027.027/0001-27,27027", _banco.Executar("select string_agg(svalor, ',' order by rdefinicao desc) from aditivo where ritem = @p0", int.Parse(codigo)));
        }

        // A saved supplier's new address is stored under its own OID and the supplier (ENDERECO.RITEM), so Obter lists it;
        // sent again with its code, it is changed in place.
        [Fact]
        public void AtualizarEnderecoStoresTheSuppliersNewAddressAndChangesItByItsCode()
        {
            // One ITEM row each for the supplier, the city, the state and the country gives each
            // its name. The supplier also needs a PESSOA row under the same OID.
            _banco.Executar("insert into item (oid, nome) values (@p0, 'Fornecedor 4541'), (@p1, 'Cidade 4542'), (@p2, 'Paraná 4543'), (@p3, 'Brasil 4544'); " +
                            "insert into pessoa (oid) values (@p0)", 4541, 4542, 4543, 4544);
            // The country, state and city are chained by OID (city → state → country), so the
            // address's city 4542 resolves.
            _banco.Inserir("pais", "oid, sigla", 4544, "BR");
            _banco.Inserir("provincia_r", "oid, sigla, rpais", 4543, "PR", 4544);
            _banco.Inserir("cidade_r", "oid, nome, rprovincia", 4542, "Cidade 4542", 4543);
            // Reads the addresses back through Obter. "Codigo > 0" shows that each address was
            // given its own OID rather than being left at zero.
            string Enderecos() => HostFixture.Chamar<IFornecedorService>(s => string.Join(", ", s.Obter(4541).Enderecos.Select(e => $"{e.Codigo > 0} {e.Rua} {e.Cidade.Nome}")));

            // No Codigo is sent, so the address is added as a new row.
            HostFixture.Chamar<IFornecedorService>(s => { s.AtualizarEndereco(4541, new EnderecoPessoaContract { Rua = "Rua F 45", Cidade = new CidadeContract { Codigo = 4542 } }); return ""; });
            Assert.Equal("True Rua F 45 Cidade 4542", Enderecos());

            HostFixture.Chamar<IFornecedorService>(s =>
            {
                // The first address's code is sent, so that row is changed. The next assert still
                // shows a single address.
                s.AtualizarEndereco(4541, new EnderecoPessoaContract { Codigo = s.Obter(4541).Enderecos[0].Codigo, Rua = "Rua G 45", Cidade = new CidadeContract { Codigo = 4542 } });
                return "";
            });
            Assert.Equal("True Rua G 45 Cidade 4542", Enderecos());
        }

        // A saved supplier's two new contacts (a phone, then an e-mail) are two rows under their own OIDs and the supplier,
        // which Obter lists; the phone sent again with its code is changed in place.
        [Fact]
        public void AtualizarComunicacaoStoresTheSuppliersNewContactsAndChangesOneByItsCode()
        {
            _banco.Executar("insert into item (oid, nome) values (@p0, 'Fornecedor 4551'); insert into pessoa (oid) values (@p0)", 4551);
            // Sorting by Tipo keeps the output order independent of the order the rows come back
            // in.
            string Comunicacoes() => HostFixture.Chamar<IFornecedorService>(s => string.Join(", ", s.Obter(4551).Comunicacoes.OrderBy(c => c.Tipo).Select(c => $"{c.Codigo > 0} {c.Tipo} {c.Valor}")));

            HostFixture.Chamar<IFornecedorService>(s => { s.AtualizarComunicacao(4551, new ComunicacaoContract { Tipo = TipoComunicacao.Telefone, Valor = "4551-0001" }); return ""; });
            HostFixture.Chamar<IFornecedorService>(s => { s.AtualizarComunicacao(4551, new ComunicacaoContract { Tipo = TipoComunicacao.EmailComunicacao, Valor = "compras@f4551" }); return ""; });
            Assert.Equal("True Telefone 4551-0001, True EmailComunicacao compras@f4551", Comunicacoes());

            HostFixture.Chamar<IFornecedorService>(s =>
            {
                // Single also checks that exactly one phone exists before its code is reused.
                var telefone = s.Obter(4551).Comunicacoes.Single(c => c.Tipo == TipoComunicacao.Telefone).Codigo;
                s.AtualizarComunicacao(4551, new ComunicacaoContract { Codigo = telefone, Tipo = TipoComunicacao.Telefone, Valor = "4551-0002" });
                return "";
            });
            Assert.Equal("True Telefone 4551-0002, True EmailComunicacao compras@f4551", Comunicacoes());
        }

        // The suppliers for Antecipa (ADITIVO 39982 "S", as UTILIZA_INTEGRACAO_ANTECIPA is not "S", with a CNPJ and an open
        // confirmed payable in no bordereau) with their name, corporate name, addresses and phone/e-mail contacts, read in
        // the service's transaction; supplier 39102, whose payable is not open, is left out.
        [Fact]
        public void ObterFornecedoresParaIntegracaoAntecipaGivesTheSupplierWithAnOpenPayableWithItsAddressAndContacts()
        {
            // The branch OID 39110 is the first argument of the call below.
            _banco.Inserir("filialcad", "oid, filial, nome, oidempresa", 39110, "F391", "Filial 391", 39111);
            foreach (var (fornecedor, situacao) in new[] { (39101, 2347), (39102, 2348) })
            {
                // The document is built from the OID's last digit. For 39101, 39101 % 10 = 1 gives
                // "39.101.100/0001-00"; for 39102 it gives "39.101.200/0001-00".
                _banco.Inserir("fornecedor_r", "oid, nome, identificador, razaosocial", fornecedor, "Fornecedor " + fornecedor, $"39.101.{fornecedor % 10}00/0001-00", "Fornecedor Ltda " + fornecedor);
                // From each supplier's OID, the ADITIVO gets OID + 10, and the ITEM_R and
                // DOCDEORIGEM rows get OID + 20. The two suppliers differ only in the situation,
                // 2347 or 2348.
                _banco.Executar("insert into aditivo (oid, ritem, rdefinicao, svalor) values (@p0 + 10, @p0, 39982, 'S'); " +
                                "insert into item_r (oid, codigo) values (@p0 + 20, 'CP ' || @p0); insert into docdeorigem (oid, rsituacao, rfornecedor) values (@p0 + 20, @p1, @p0)", fornecedor, situacao);
                // The payable reuses the origin document's OID. rgrupodebordero 0 puts it in no
                // bordereau.
                _banco.Inserir("contaapagar", "oid, rdocdeorigem, situacaoprevisao, rgrupodebordero", fornecedor + 20, fornecedor + 20, 3, 0);
            }
            // Only 39101 gets ITEM and PESSOA rows, and an address and contacts below.
            _banco.Executar("insert into item (oid, nome) values (39101, 'Fornecedor 39101'), (39106, 'Cidade 391'), (39107, 'Paraná 391'), (39104, 'Brasil 391'); insert into pessoa (oid) values (39101)");
            _banco.Inserir("pais", "oid, sigla", 39104, "BR");
            _banco.Inserir("provincia_r", "oid, sigla, rpais", 39107, "PR", 39104);
            _banco.Inserir("cidade_r", "oid, nome, rprovincia", 39106, "Cidade 391", 39107);
            _banco.Inserir("endereco", "oid, ritem, rua, numero, bairro, cep, rcidade", 39105, 39101, "Rua 391", "10", "Centro", "39100-000", 39106);
            _banco.Inserir("comunicacao", "oid, ritem, rtipo, valor", 39108, 39101, 1071, "3910-1000");
            _banco.Inserir("comunicacao", "oid, ritem, rtipo, valor", 39109, 39101, 1073, "compras@f391");

            // The expected Document is the digits of "39.101.100/0001-00", namely 39101100000100.
            // The Where filter keeps only OIDs 39100 to 39199, the ones this test inserted.
            Assert.Equal("39101 39101100000100 Fornecedor 39101 / Fornecedor Ltda 39101: Rua 391 10 Cidade 391 PR Brasil 391; Telefone 3910-1000, EmailComunicacao compras@f391",
                HostFixture.Chamar<IFornecedorService>(s => string.Join(",", s.ObterFornecedoresParaIntegracaoAntecipa(39110, "", null, null, 0, 1, 100).Where(f => f.Oid / 100 == 391)
                    .Select(f => $"{f.Id} {f.Document} {f.Name} / {f.CorporateName}: {string.Join(",", f.Addresses.Select(a => $"{a.Street} {a.Number} {a.City} {a.State} {a.Country}"))}; " +
                                 string.Join(", ", f.Contacts.Select(c => $"{c.Type} {c.Value}"))))));
        }
    }
}
