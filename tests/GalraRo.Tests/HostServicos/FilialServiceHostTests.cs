using System;
using System.IO;
using System.Linq;
using GalraRo.Empresa.Contratos;
using GalraRo.Empresa.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class FilialServiceHostTests
    {
        private readonly HostFixture _banco;

        public FilialServiceHostTests(HostFixture banco) => _banco = banco;

        // The branches the logged-in user may use (UTILIZACAO): the test's credential carries no OidUsuario/OidEmpresa,
        // so the user and company are 0; a branch without a UTILIZACAO row is left out.
        [Fact]
        public void ListarFiliaisDadosBasicosListsTheBranchesOfTheUser()
        {
            _banco.Executar("insert into filialcad (oid, filial, nome, cgc, oidempresa) values (@p0, @p1, @p2, @p3, 0), (@p4, @p5, @p6, @p3, 0)",
                7401, "F7401", "Filial 7401", "11222333000181", 7402, "F7402", "Filial 7402");
            _banco.Executar("insert into utilizacao (oid, rutilizado, ritem) values (@p0, @p1, 0)", 7401, 7401);

            Assert.Equal("7401:F7401:Filial 7401:11222333000181", HostFixture.Chamar<IFilialService>(s =>
                string.Join(",", s.ListarFiliaisDadosBasicos().Where(f => f.Oid / 100 == 74).Select(f => f.Oid + ":" + f.Codigo + ":" + f.Nome + ":" + f.Identificador))));
        }

        // ObterFilial reads the branch with its company's name (FilialOrcamentoMap's RazaoSocial formula: SELECT TOP 1 on
        // PESSOA_R, ISNULL); an unknown branch gives nothing.
        [Fact]
        public void ObterFilialGivesTheBranchWithItsCompanyName()
        {
            _banco.Executar("insert into filialcad (oid, filial, nome, cgc) values (@p0, '868', 'Filial 868', '11222333000262')", 86801);
            _banco.Executar("insert into pessoa (oid, razaosocial) values (@p0, 'Tintas 868 Ltda')", 86801);

            Assert.Equal("86801:868:Filial 868:11222333000262:Tintas 868 Ltda", HostFixture.Chamar<IFilialService>(s =>
                s.ObterFilial(86801) is var f ? $"{f.Oid}:{f.Codigo}:{f.Nome}:{f.Identificador}:{f.RazaoSocial}" : null));
            Assert.Equal("True", HostFixture.Chamar<IFilialService>(s => (s.ObterFilial(86809) == null).ToString()));
        }

        // The logo's address comes from the container's IStorageGateway (none outside a web request).
        [Fact]
        public void ObterConfiguracaoGivesTheColourOfTheBranch()
        {
            _banco.Executar("insert into web.configuracaofilial (codigofilial, cor, extensaologo) values (@p0, @p1, @p2)", "F7403", "#123456", "png");

            Assert.Equal("#123456:", HostFixture.Chamar<IFilialService>(s =>
            {
                var configuracao = s.ObterConfiguracao("F7403");
                return configuracao.Cor + ":" + configuracao.LogoUrl;
            }));
        }

        // A logo saved with the branch's colour goes through the container's IStorageGateway (WebStorageGateway) into the
        // host's storage folder (App.config storages/localServer), under filiais/ as logo-filial-{branch}{extension}.
        [Fact]
        public void SalvarConfiguracaoSavesTheLogoInTheStorageFolder()
        {
            var arquivo = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "storage", "filiais", "logo-filial-F391.png");
            File.Delete(arquivo);

            Assert.Equal("#336699:.png", HostFixture.Chamar<IFilialService>(s =>
                s.SalvarConfiguracao(new ConfiguracaoFilialContract { CodigoFilial = "F391", Cor = "#336699", ExtensaoLogo = ".png", Logo = new byte[] { 137, 80, 78, 71 } })
                    is var c ? c.Cor + ":" + c.ExtensaoLogo : null));
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(arquivo));
            Assert.Equal("#336699", _banco.Executar("select cor from web.configuracaofilial where codigofilial = 'F391'"));
        }
    }
}
