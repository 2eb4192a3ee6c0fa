using System;
using GalraRo.Core.Security.Cryptography;
using GalraRo.Seguranca.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class UsuarioServiceHostTests
    {
        private readonly HostFixture _banco;

        public UsuarioServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void ObterTamanhoFonteGridGivesTheUsersFontSizeAndAGridWithoutNameIsAnError()
        {
            Assert.EndsWith(": Nome do grid não foi informado", HostFixture.Chamar<IUsuarioService>(s => s.ObterTamanhoFonteGrid(7601, "", "orcamento").ToString()));

            _banco.Executar("insert into web.\"Grid\" (codigo, nome, modulo) values (@p0, @p1, @p2)", 7601, "gridItens7601", "orcamento");
            _banco.Executar("insert into web.usuariogrid (id, codigogrid, codigousuario, tamanhofonte) values (@p0, @p1, @p2, @p3)", 7601, 7601, 7601, (short)16);

            Assert.Equal("16", HostFixture.Chamar<IUsuarioService>(s => s.ObterTamanhoFonteGrid(7601, "gridItens7601", "").ToString()));
        }

        // An application session's renewal: the first one puts it among the active sessions for three minutes
        // (SESSAOAPLICATIVOATIVAS, dateadd(minute, +3, GETDATE())), each later one gives it one minute from then.
        [Fact]
        public void RenovarSessaoAplicativoKeepsTheSessionActiveThreeMinutesThenOneMinuteFromEachRenewal()
        {
            const string minutos = "select string_agg(round(extract(epoch from dataexpiracao - now()) / 60)::text, ',') from sessaoaplicativoativas where codigosessaoaplicativo = @p0";

            Assert.Equal("True", HostFixture.Chamar<IUsuarioService>(s => s.RenovarSessaoAplicativo(7631).ToString()));
            Assert.Equal("3", _banco.Executar(minutos, 7631));
            Assert.Equal("True", HostFixture.Chamar<IUsuarioService>(s => s.RenovarSessaoAplicativo(7631).ToString()));
            Assert.Equal("1", _banco.Executar(minutos, 7631));
        }

        // A user's token gives the company (EMPRESACAD) and the document of the branch (FILIAL_R) the user works in
        // (UTILIZACAO); a token no user has gives none.
        [Fact]
        public void ObterDadosFilialPorTokenUsuarioGivesTheCompanyAndBranchDocumentOfTheTokensUser()
        {
            _banco.Executar("insert into empresacad (oid, codigo, nome) values (@p0, '764', 'Empresa 764 Ltda')", 7641);
            _banco.Executar("insert into filial_r (oid, rescopo, identificador) values (@p0, @p1, '12.345.678/0001-95')", 7642, 7641);
            _banco.Executar("insert into utilizacao (oid, runidade, rutilizado, ritem) values (@p0, 10449, @p1, @p2)", 7643, 7642, 7644);
            _banco.Executar("insert into web.\"TokenUsuario\" (hash, codigousuario) values ('token7644', @p0)", 7644);

            Assert.Equal("Empresa 764 Ltda 12.345.678/0001-95", HostFixture.Chamar<IUsuarioService>(s =>
                s.ObterDadosFilialPorTokenUsuario("token7644") is var d ? d.RazaoSocial + " " + d.CNPJ : null));
            Assert.Equal("True", HostFixture.Chamar<IUsuarioService>(s => (s.ObterDadosFilialPorTokenUsuario("token7645") == null).ToString()));
        }

        // Login (UsuarioRules.FazerLoginUsuario): the user and password pass, then the application's licence counts the
        // open sessions of use: a station without one of its own is refused at the limit; a wrong password before that.
        [Fact]
        public void AutenticarRefusesAWrongPasswordAndANewStationAtTheSessionLimit()
        {
            _banco.Executar("insert into item (oid, nome) values (@p0, @p1)", 7611, "VENDEDOR7611");
            _banco.Executar("insert into usuario (oid, senha) values (@p0, @p1)", 7611, MuCriptografia.Criptografar("VENDEDOR7611" + "segredo", 11));
            _banco.Executar("insert into aplicativo (oid, limitedesessoes, validade, chave) values (15892, 1, @p0, '')", DateTime.Today.AddDays(30));
            _banco.Executar("insert into sessaodeuso (oid, situacao) values (@p0, 1)", 7612);

            Assert.Equal("DomainLayerException: Usuário ou senha inválidos.",
                HostFixture.Chamar<IUsuarioService>(s => s.Autenticar("vendedor7611", "errada", "EST7611", "127.0.0.1", 0).Login));
            Assert.Equal("DomainLayerException: Número máximo de usuários atingido.",
                HostFixture.Chamar<IUsuarioService>(s => s.Autenticar("vendedor7611", "segredo", "EST7611", "127.0.0.1", 0).Login));
        }
    }
}
