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
