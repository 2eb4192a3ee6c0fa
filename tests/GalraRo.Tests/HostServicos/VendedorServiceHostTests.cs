/*
 * Seeds seller, branch, order and password rows in the host database shared through HostFixture,
 * then calls IVendedorService through HostFixture.Chamar, which returns either the call's string
 * or the thrown exception's type name and message, so each assertion compares one string. The
 * Vendedor helper fills every column a full VENDEDOCAD row needs, while the other tests insert
 * only chosen columns with Inserir. The last test changes static FenixConfig settings and the
 * thread's credential, and restores both in a finally block, because those settings are seen by
 * every other test.
 */
using System.Linq;
using GalraRo.Core.Security.Cryptography;
using GalraRo.Vendedor.Contratos;
using GalraRo.Vendedor.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    /// <summary>
    /// Being in the HostCollection means these tests share one HostFixture instance, and xUnit does
    /// not run them in parallel with the other tests of that collection.
    /// </summary>
    [Collection(nameof(HostCollection))]
    public class VendedorServiceHostTests
    {
        private readonly HostFixture _banco;

        public VendedorServiceHostTests(HostFixture banco) => _banco = banco;

        /// <summary>
        /// Enumerable.Range adds twelve monthly column pairs (m = 1 gives "acucomis01,
        /// acuvenda01"), which are matched by the 24 repeated zeros; a null manager is sent as
        /// DBNull.Value.
        /// </summary>
        private void Vendedor(string codigo, string nome, string filial, string gerente) =>
            _banco.Executar("insert into vendedocad (codvend, nome, filial, codger, rpessoa, tipocomi, perccomind, perccomidr, " +
                            string.Join(", ", Enumerable.Range(1, 12).Select(m => $"acucomis{m:00}, acuvenda{m:00}")) +
                            ", percomfat, percomrec, percommetaatingida, percommetanatingida) values (@p0, @p1, @p2, @p3, 0, 'I', 0, 0, " +
                            string.Join(", ", Enumerable.Repeat("0", 24)) + ", 0, 0, 0, 0)", codigo, nome, filial, (object)gerente ?? System.DBNull.Value);

        // The Fenix component's seller class lists the sellers of a branch and those a manager leads (VENDEDOCAD);
        // a branch with none is the program's "not found".
        [Fact]
        public void ListsTheSellersOfABranchAndOfAManager()
        {
            // Ana has no manager, Bruno is under Ana in branch 91, and Carla is under Ana but in
            // branch 92.
            _banco.Executar("insert into filialcad (oid, filial, nome) values (@p0, @p1, 'Filial 91')", 9101, "91");
            Vendedor("V9101", "Ana 9101", "91", null);
            Vendedor("V9102", "Bruno 9102", "91", "V9101");
            Vendedor("V9103", "Carla 9103", "92", "V9101");

            // Only Ana is the manager of other sellers, so only she shows True; Filial comes out
            // as branch code, a dash and the FILIALCAD name.
            Assert.Equal("V9101:Ana 9101:91:91-Filial 91:True,V9102:Bruno 9102:91:91-Filial 91:False",
                HostFixture.Chamar<IVendedorService>(s => string.Join(",", s.ListarPorFilial("91")
                    .Select(v => $"{v.Codigo}:{v.Nome}:{v.CodigoFilial}:{v.Filial}:{v.GerenciaOutrosVendedores}"))));
            // Subordinates are found across branches, so Carla in 92 is listed; the per-branch
            // call below keeps only branch 91.
            Assert.Equal("V9102,V9103", HostFixture.Chamar<IVendedorService>(s => string.Join(",", s.ListarSubordinadosVendedor("V9101").Select(v => v.Codigo))));
            Assert.Equal("V9102", HostFixture.Chamar<IVendedorService>(s => string.Join(",", s.ListarSubordinadosVendedorPorFilial("V9101", "91").Select(v => v.Codigo))));
            // ListarPorFilial throws before Count is read, so the expected string is the exception
            // itself.
            Assert.Equal("RegisterNotFoundException: Registro não encontrado.", HostFixture.Chamar<IVendedorService>(s => s.ListarPorFilial("99").Count.ToString()));
        }

        // The sellers load through the program's own mapping (VENDEDOCAD): a branch's sellers by name, each with the branch
        // of its latest order (VendedorMap's TOP 1 formula); sellers whose name, or whose person's name (ITEM), starts with
        // a text.
        [Fact]
        public void ObterAndListarPorNomeLoadTheSellersWithTheBranchOfTheirLatestOrder()
        {
            _banco.Executar("insert into filialcad (oid, filial, nome) values (@p0, @p1, 'Filial 94')", 9121, "94");
            // Olinda is in branch 95, so Obter("94") leaves her out, but she still matches the
            // name search below.
            foreach (var (codigo, nome, filial, pessoa) in new[] { ("V9121", "Olga 9121", "94", 9121), ("V9122", "Nair 9122", "94", 9122), ("V9123", "Olinda 9123", "95", 9123) })
            {
                _banco.Inserir("vendedocad", "codvend, nome, filial, rpessoa", codigo, nome, filial, pessoa);
                _banco.Executar("insert into pessoa (oid) values (@p0)", pessoa);
            }
            // Only Nair's person row gets an ITEM name, which differs from her seller name, so
            // that the person-name search is tested apart from the seller-name search.
            _banco.Executar("insert into item (oid, nome) values (@p0, 'Orlanda 9122')", 9122);
            // Olga has orders in branches 94 and 96, and the expected branch is 96, the branch of
            // order 9126; Nair has no order, so her value is empty.
            _banco.Inserir("pediclicad", "numped, codvend, filial", 9125, "V9121", "94");
            _banco.Inserir("pediclicad", "numped, codvend, filial", 9126, "V9121", "96");

            Assert.Equal("V9122:Nair 9122:94:, V9121:Olga 9121:94:96", HostFixture.Chamar<IVendedorService>(s =>
                string.Join(", ", s.Obter("94").Select(v => $"{v.Codigo}:{v.Nome}:{v.CodigoFilial}:{v.FilialUltimoPedido}"))));
            // "ol" matches Olga and Olinda regardless of case, but not Orlanda, which is only a
            // person's name; the test sorts the codes itself, so the service's order does not
            // matter.
            Assert.Equal("V9121,V9123", HostFixture.Chamar<IVendedorService>(s => string.Join(",", s.ListarPorNome("ol").Select(v => v.Codigo).OrderBy(c => c))));
            Assert.Equal("V9122:9122", HostFixture.Chamar<IVendedorService>(s => string.Join(",", s.ListarPorNomePessoa("orlanda").Select(v => v.Codigo + ":" + v.Oid))));
        }

        // A seller changes the password: the new one is kept and recorded in its history (CONTROLESENHAVENDEDOR), and a
        // password already in the history is refused.
        [Fact]
        public void AlterarSenhaKeepsTheNewPasswordInTheHistoryAndRefusesOneUsedBefore()
        {
            // "N" turns on the check that refuses a password already in the history.
            _banco.Parametro(9131, "PERMITE_INFORMAR_SENHA_UTILIZADA_TROCA_SENHA_VENDEDOR", "N");
            _banco.Inserir("vendedocad", "codvend, nome, senhaven", "V9131", "Paula 9131", "a9131");
            // The history keeps the MUCryptor form, while SENHAVEN holds the plain text, so u9131
            // is found in the history only when encrypted the same way.
            _banco.Executar("insert into controlesenhavendedor (codvend, senhaven, datatroca) values ('V9131', @p0, now())", MUCryptor.Crypt("u9131", 11));

            Assert.Equal("DomainLayerException: Senha informada deve ser diferente das senhas já utilizadas", HostFixture.Chamar<IVendedorService>(s =>
            {
                // a9131 is the current password, and u9131 is the one already in the history.
                s.AlterarSenha("a9131", "u9131");
                return "";
            }));
            Assert.Equal("", HostFixture.Chamar<IVendedorService>(s =>
            {
                s.AlterarSenha("a9131", "b9131");
                return "";
            }));
            // This confirms that SENHAVEN now holds b9131 and that exactly one encrypted b9131 row
            // was added to the history.
            Assert.Equal("b9131:1", _banco.Executar("select senhaven || ':' || (select count(*) from controlesenhavendedor where codvend = v.codvend and senhaven = @p0) " +
                                                   "from vendedocad v where codvend = 'V9131'", MUCryptor.Crypt("b9131", 11)));
        }

        // The seller class logs a seller in by the password (VENDEDOCAD.SENHAVEN); with no password change required
        // (NUMERO_DIAS_TROCA_SENHA_VENDEDOR 0) the service gives the seller and its branch; a password no seller has is
        // refused as a wrong password.
        [Fact]
        public void AutenticarLogsASellerInByPasswordAndRefusesAWrongOne()
        {
            // With 0 days there is no password-age check, so the login returns the seller without
            // asking for a password change.
            _banco.Parametro(9111, "NUMERO_DIAS_TROCA_SENHA_VENDEDOR", "0");
            _banco.Executar("insert into filialcad (oid, filial, nome) values (@p0, @p1, 'Filial 93')", 9112, "93");
            _banco.Inserir("vendedocad", "codvend, nome, filial, senhaven", "V9113", "Dora 9113", "93", "s9113");

            // OidFilial 9112 is found through the seller's branch code 93 in FILIALCAD; the second
            // argument is null.
            Assert.Equal("V9113:Dora 9113:9112:Filial 93", HostFixture.Chamar<IVendedorService>(s =>
                s.Autenticar(new VendedorContract { SenhaVendedor = "s9113" }, null) is var v ? $"{v.Codigo}:{v.Nome}:{v.OidFilial}:{v.Filial}" : null));
            // The exception is thrown before Codigo is read.
            Assert.Equal("DomainLayerException: Senha de vendedor inválida.", HostFixture.Chamar<IVendedorService>(s =>
                s.Autenticar(new VendedorContract { SenhaVendedor = "x9113" }, null).Codigo));
        }
        // The Fenix component's related sellers: those VENDEDOCAD marks as related (RELACIONA 'S').
        [Fact]
        public void ListarVendedoresRelacionadosGivesTheSellersMarkedAsRelated()
        {
            // V3101 and V3103 are marked 'S', and V3102 is not; the "V310" filter below ignores
            // sellers left by other tests.
            _banco.Inserir("vendedocad", "codvend, nome, relaciona", "V3101", "Rita 31001", "S");
            _banco.Inserir("vendedocad", "codvend, nome, relaciona", "V3102", "Saulo 31002", "N");
            _banco.Inserir("vendedocad", "codvend, nome, relaciona", "V3103", "Lia 31003", "S");

            // Lia comes before Rita, so the expected list is in name order, not code order.
            Assert.Equal("V3103:Lia 31003,V3101:Rita 31001", HostFixture.Chamar<IVendedorService>(s =>
                string.Join(",", s.ListarVendedoresRelacionados().Where(v => v.Codigo.StartsWith("V310")).Select(v => v.Codigo + ":" + v.Nome))));
        }

        // The seller repository's wrapper form (FenixConfig.UsarFenixWrapper), here through the Fenix wrapper process of a
        // session: Listar with a seller's code gives that seller, ListarVendedoresRelacionados the sellers marked as related.
        [Fact]
        public void TheWrapperRepositoryListsTheSellerOfTheCodeAndTheRelatedSellers()
        {
            Vendedor("V9141", "Ivo 9141", "914", null);
            Vendedor("V9142", "Joel 9142", "914", null);
            _banco.Executar("update vendedocad set relaciona = 'S' where codvend = 'V9141'");
            // Keeps the two static settings so that the finally block can put them back for the
            // other tests.
            var configuracao = (GalraRo.Core.FenixConfig.FenixWrapperExePath, GalraRo.Core.FenixConfig.ConnectionString);
            GalraRo.Core.FenixConfig.FenixWrapperExePath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "FenixWrapper.exe");
            GalraRo.Core.FenixConfig.ConnectionString = "Host=localhost;Database=galraro;Username=galraro;Password=galraro";
            // Session 9141 on the thread context selects the wrapper process that is stopped at
            // the end of the test.
            GalraRo.Core.Contexts.ThreadContext.AddUserCredential(new GalraRo.Core.Security.Credentials.UserCredential { SessionId = 9141 });
            try
            {
                var repositorio = new GalraRo.Vendedor.Repositorios.VendedorRepositoryFenixWrapper();
                // Both sellers are in branch 914, but the code filter gives only V9142.
                Assert.Equal("V9142", string.Join(",", repositorio.Listar(
                    new GalraRo.Comum.Contratos.FiltrosListarVendedoresContract { Codigo = "V9142", NumeroPagina = 1, TamanhoPagina = 10 }).Entities.Select(v => v.Codigo)));
                Assert.Equal("V9141", string.Join(",", repositorio.ListarVendedoresRelacionados().Select(v => v.Codigo).Where(c => c.StartsWith("V914"))));
            }
            finally
            {
                // Stops the wrapper process started for session 9141 and clears the thread
                // context, so that neither carries over to the next test.
                GalraRo.Integracao.Fenix.FenixWrapperManager.StopFenixWrapperProcess(new GalraRo.Integracao.Fenix.FenixWrapperId(9141));
                GalraRo.Core.Contexts.ThreadContext.RemoveCurrent();
                (GalraRo.Core.FenixConfig.FenixWrapperExePath, GalraRo.Core.FenixConfig.ConnectionString) = configuracao;
            }
        }
    }
}
