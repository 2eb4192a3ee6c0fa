using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GalraRo.Core.Security.Credentials;
using GalraRo.Spring.Services;
using GalraRo.Tests.Mappings;
using GalraRo.Tests.Spring;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // The host's database (schema public of the PostgreSQL stand-in) made anew by the host's CriarBanco; each test puts
    // its rows in with Executar and calls a service as a client does: ServiceContext with WCF on, HostManager starting
    // the Orcamento host program for the session. The host is stopped when the tests end.
    public class HostFixture : SchemaExportFixture, IDisposable
    {
        // The foreign keys that SchemaExport draws from the mappings are dropped, so that a test puts in only the rows its
        // service reads. The schema is "public", where the host's connection string looks, unless GALRARO_TESTS_SCHEMA
        // names another.
        public HostFixture() : base(Environment.GetEnvironmentVariable("GALRARO_TESTS_SCHEMA") ?? "public")
        {
            var chaves = Executar("select string_agg(format('alter table %s drop constraint %I', conrelid::regclass, conname), ';') from pg_constraint " +
                                  "where contype = 'f' and connamespace in (current_schema()::regnamespace, 'web'::regnamespace)");
            if (chaves is string sql) Executar(sql);
        }

        /// <summary>The call's result as text, or the name and message of the exception it ends in.</summary>
        public static string Chamar<T>(Func<T, string> chamada) =>
            SpringDomain.Run(new Cliente<T> { Chamada = chamada }.Executar,
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "host-test.config"));

        /// <summary>
        /// Starts the stand-in program stubs/{nome} (built beside the tests' configuration) with the arguments and waits for
        /// its first line, which it writes once it listens; when it ends at once, its error output says why.
        /// </summary>
        public static Process IniciarStandIn(string nome, string argumentos)
        {
            var net48 = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            var exe = Path.Combine(net48.Parent.Parent.Parent.Parent.Parent.FullName, "stubs", nome, "bin", net48.Parent.Name, "net48", nome + ".exe");
            var processo = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" {argumentos}") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            var erros = processo.StandardError.ReadToEndAsync();
            if (processo.StandardOutput.ReadLine() == null)
                Assert.Fail(nome + ": " + erros.Result);
            processo.StandardOutput.ReadToEndAsync();
            return processo;
        }

        // Stops the hosts that HostManager started from this folder, and the Fenix wrapper processes they started.
        public void Dispose()
        {
            var executaveis = new[] { "GalraRo.Venda.Orcamento.Host.exe", "FenixWrapper.exe" }.Select(e => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, e)).ToArray();
            foreach (var processo in Directory.GetDirectories("/proc").Select(Path.GetFileName).Where(p => p.All(char.IsDigit)))
            {
                try
                {
                    if (executaveis.Any(File.ReadAllText($"/proc/{processo}/cmdline").Contains))
                        Process.GetProcessById(int.Parse(processo)).Kill();
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is InvalidOperationException)
                {
                    // gone meanwhile
                }
            }
        }

        [Serializable]
        private class Cliente<T>
        {
            public Func<T, string> Chamada;

            public string Executar()
            {
                try
                {
                    using (var contexto = new ServiceContext<T>(new UserCredential { Id = 1, Login = "teste", Name = "teste", SessionId = 1 }))
                        return Chamada(contexto.Service);
                }
                catch (Exception e)
                {
                    return e.GetType().Name + ": " + e.Message;
                }
            }
        }
    }

    [CollectionDefinition(nameof(HostCollection), DisableParallelization = true)]
    public class HostCollection : ICollectionFixture<HostFixture>
    {
    }
}
