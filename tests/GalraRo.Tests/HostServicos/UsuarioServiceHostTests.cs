using System;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Core.Security.Cryptography;
using GalraRo.Seguranca.Contratos;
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
        // The Fenix component's user class (fenix.Usuario) saves a user's groups (GRUPOUSUARIO), main group (ITEM.RESCOPO)
        // and new password (USUARIO.SENHA, in the form the login compares); the listings and the password check read them
        // back. A user whose stored main group is a reserved OID (up to 7, not 1) is refused.
        [Fact]
        public void SalvarKeepsTheGroupsMainGroupAndPasswordThatTheListingsAndThePasswordCheckReadBack()
        {
            _banco.UsuarioNaFilial(31001, 31022, "32", 31032);
            foreach (var (oid, nome, grupo) in new[] { (31011, "GRP31011", (int?)1), (31012, "GRP31012", 1), (31001, "USU31001", null), (31002, "USU31002", 5) })
            {
                _banco.Executar("insert into item (oid, nome, rescopo, atualizadopor) values (@p0, @p1, @p2, 1)", oid, nome, (object)grupo ?? DBNull.Value);
                _banco.Executar("insert into usuario (oid, senha) values (@p0, @p1) on conflict (oid) do update set senha = excluded.senha", oid, MuCriptografia.Criptografar(nome + "velha", 11));
            }
            UsuarioEdicaoContract Usuario(int codigo) => new UsuarioEdicaoContract { Codigo = codigo, Senha = "nova31", OidGrupoPrincipal = 31012,
                Grupos = new List<UsuarioContract> { new UsuarioContract { Codigo = 31011, novo = true }, new UsuarioContract { Codigo = 31012, novo = true } } };

            Assert.Equal("31001", ClienteUsuario.Chamar<IUsuarioService>(31001, s => s.Salvar(Usuario(31001)).Codigo.ToString()));
            Assert.Equal("DomainLayerException: Grupo principal do usuário não foi definido", ClienteUsuario.Chamar<IUsuarioService>(31001, s => s.Salvar(Usuario(31002)).Codigo.ToString()));

            Assert.Equal("31012", _banco.Executar("select rescopo::text from item where oid = 31001"));
            Assert.Equal("GRP31011,GRP31012", HostFixture.Chamar<IUsuarioService>(s => string.Join(",", s.ListarGruposUsuario(31001).Select(g => g.Nome))));
            Assert.Equal("True,False,False", HostFixture.Chamar<IUsuarioService>(s =>
                $"{s.ValidarSenhaUsuario("usu31001", "nova31")},{s.ValidarSenhaUsuario("usu31001", "velha")},{s.ValidarSenhaUsuario("usu31002", "nova31")}"));
            Assert.Equal("USU31001,USU31002:2", HostFixture.Chamar<IUsuarioService>(s => s.Listar("usu310", 1, 10) is var p ? string.Join(",", p.Entities.Select(u => u.Nome)) + ":" + p.RowsCount : null));
            Assert.Equal("31011,31012", HostFixture.Chamar<IUsuarioService>(s => string.Join(",", s.ListarGruposPrincipais().Select(g => g.Codigo).Where(c => c / 100 == 310))));
        }

        // The user of the session (its SESSAOAPLICATIVO row), as the Fenix component's user class gives it: with the
        // company and the branch it works in.
        [Fact]
        public void ObterGivesTheSessionsUserWithItsCompanyAndBranch()
        {
            _banco.UsuarioNaFilial(31003, 31021, "31", 31031);
            _banco.Executar("insert into item (oid, nome) values (31003, 'OBT31003')");
            _banco.Executar("insert into empresacad (oid, codigo, nome) values (31031, '310', 'Empresa 310')");
            _banco.Executar("insert into sessaoaplicativo (oid, rusuario, rsessaodeuso, raplicativo) values (1, 31003, 7, 7) on conflict (oid) do update set rusuario = excluded.rusuario");

            Assert.Equal("31003:OBT31003:31021:31:Filial 31:31031", HostFixture.Chamar<IUsuarioService>(s =>
                s.Obter() is var u ? $"{u.Codigo}:{u.Nome}:{u.OidFilial}:{u.CodigoFilial}:{u.Filial}:{u.OidEmpresa}" : null));
        }
    }
}
