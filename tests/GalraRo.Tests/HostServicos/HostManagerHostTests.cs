using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GalraRo.Comum.Servicos;
using GalraRo.Core.Security.Credentials;
using GalraRo.Spring.Services;
using GalraRo.Tests.Spring;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // HostManager's idle check by session end: the REST API stand-in (stubs/RestApi, started on the RestApiBaseAddress of
    // host-test.config) answers api/sessaoAplicativo from SESSAOAPLICATIVO.TERMINO.
    [Collection(nameof(HostCollection))]
    public class HostManagerHostTests
    {
        private static readonly string Config = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "host-test.config");

        private readonly HostFixture _banco;

        public HostManagerHostTests(HostFixture banco) => _banco = banco;

        // Session 1's host stays (the stand-in has no row for it); once session 8101 has ended, the first call of session
        // 8102, which has no host yet, stops session 8101's host and is answered by a host started for it on the freed
        // ports. Each call checks the other sessions' hosts, so the REST API is asked more than once.
        [Fact]
        public void AnotherSessionsCallStopsTheHostOfASessionThatHasEnded()
        {
            _banco.Executar("insert into sessaoaplicativo (oid, rsessaodeuso, raplicativo, rusuario) values (@p0, 0, 0, 0), (@p1, 0, 0, 0)", 8101, 8102);
            var restApi = IniciarRestApi();
            try
            {
                Assert.Equal("True", HostFixture.Chamar<IComumService>(s => s.EstouVivo().ToString()));
                Assert.Equal("True", SpringDomain.Run(new Sessao { Id = 8101 }.EstouVivo, Config));
                Assert.True(HostDaSessaoRodando(8101));

                _banco.Executar("update sessaoaplicativo set termino = @p0 where oid = @p1", DateTime.Now, 8101);

                Assert.Equal("True", SpringDomain.Run(new Sessao { Id = 8102 }.EstouVivo, Config));
                Assert.False(HostDaSessaoRodando(8101));
                Assert.True(HostDaSessaoRodando(8102));
            }
            finally
            {
                if (!restApi.HasExited) restApi.Kill();
            }
        }

        private static Process IniciarRestApi()
        {
            var url = ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap { ExeConfigFilename = Config },
                ConfigurationUserLevel.None).AppSettings.Settings["RestApiBaseAddress"].Value;
            return HostFixture.IniciarStandIn("RestApi", url);
        }

        // HostManager starts a session's host with the arguments "sessionId wcfPort wcfMexPort".
        private static bool HostDaSessaoRodando(int sessao)
        {
            var host = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GalraRo.Venda.Orcamento.Host.exe") + "\0" + sessao + "\0";
            return Directory.GetDirectories("/proc").Select(Path.GetFileName).Where(p => p.All(char.IsDigit)).Any(p =>
            {
                try { return File.ReadAllText($"/proc/{p}/cmdline").Contains(host); }
                catch (IOException) { return false; }
            });
        }

        [Serializable]
        private class Sessao
        {
            public int Id;

            public string EstouVivo()
            {
                using (var contexto = new ServiceContext<IComumService>(new UserCredential { Id = 1, Login = "teste", Name = "teste", SessionId = Id }))
                    return contexto.Service.EstouVivo().ToString();
            }
        }
    }
}
