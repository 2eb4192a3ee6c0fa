using System.IO;
using GalraRo.EmissorGNRE.Library.Services;
using GalraRo.Tests.HostServicos;
using GalraRo.Tests.Spring;
using Xunit;

namespace GalraRo.Tests.Gnre
{
    // GNREService.EnviarGuias in an AppDomain configured by gnre-test.config: the program's FiscalService from the
    // program's container lists the NF-e notes of the configured branches (DADOSNOTANFE of model 55 to emit a GNRE, but
    // not to the states of ESTADOS_NAO_GERAM_GNRE_AUTOMATICA), reads their XML (NOTA_ELETRONICA_XML) and the GNRE product
    // codes of their items' classes, and keeps the receipt of the GnreX stand-in; the guide is printed to the file
    // printer gnre-impressora.txt.
    [Collection(nameof(HostCollection))]
    public class GnreServiceTests
    {
        private readonly HostFixture _banco;

        public GnreServiceTests(HostFixture banco)
        {
            _banco = banco;
            _banco.Parametro(83900, "ESTADOS_NAO_GERAM_GNRE_AUTOMATICA", "MG, RJ");
            _banco.Executar("insert into filialcad (oid, filial, nome) values (83905, 'F839', 'Filial 839'), (83906, 'G839', 'Filial G839') on conflict do nothing");
        }

        private static string EnviarGuias()
        {
            File.Delete("gnre-impressora.txt");
            new GNREService().EnviarGuias();
            return File.Exists("gnre-impressora.txt") ? File.ReadAllText("gnre-impressora.txt") : "";
        }

        private void Nota(int codigo, string filial, string uf, string recibo)
        {
            _banco.Executar("insert into nfsaidacad (numord, oiddocdeorigem, filial, estado) values (@p0, @p0, @p1, @p2)", codigo, filial, uf);
            _banco.Executar("insert into dadosnotanfe (numord, mod, emitirgnre, recibognre) values (@p0, '55', 1, @p1)", codigo, (object)recibo ?? System.DBNull.Value);
            _banco.Executar("insert into nota_eletronica_xml (numord, tipo_operacao, tipoxml, arq_xml) values (@p0, 1, 1, @p1)", codigo,
                $"<NFe><infNFe><ide><serie>1</serie><nNF>{codigo}</nNF></ide><dest><enderDest><UF>{uf}</UF></enderDest></dest></infNFe></NFe>");
        }

        private string Recibo(int codigo) => $"{_banco.Executar("select recibognre from dadosnotanfe where numord = @p0", codigo)} {_banco.Executar("select emitirgnre from dadosnotanfe where numord = @p0", codigo)}";

        [Fact]
        public void EnviarGuiasSendsTheGuideBuiltFromTheNoteAndStoresTheComponentsReceipt()
        {
            Nota(83901, "F839", "SP", null);
            Nota(83902, "F839", "MG", null);
            _banco.Executar("insert into itnfsaicad (numord, item, id, codpro) values (83901, '1', 83901, '83903')");
            _banco.Executar("insert into produtocad (codpro, clasprod, qtultcomp, icmultcomp) values ('83903', '839', 0, 0)");
            _banco.Executar("insert into classifcad (clasprod, codigo_gnre) values ('839', 31)");

            var impresso = SpringDomain.Run(EnviarGuias, "Gnre/gnre-test.config");

            Assert.Matches("^[0-9]{10} 2$", Recibo(83901));
            Assert.Equal(" 1", Recibo(83902));
            Assert.Contains("<ufFavorecida>SP</ufFavorecida>", impresso);
            Assert.Contains("<c26_produto>31</c26_produto>", impresso);
        }

        // A stored receipt whose guide the component does not find is cleared, so that the next run sends the guide again.
        [Fact]
        public void EnviarGuiasClearsAStoredReceiptTheComponentDoesNotKnow()
        {
            Nota(83904, "G839", "SP", "0000000000");

            SpringDomain.Run(EnviarGuias, "Gnre/gnre-test.config");

            Assert.Equal(" 1", Recibo(83904));
        }
    }
}
