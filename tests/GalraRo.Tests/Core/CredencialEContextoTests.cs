/*
 * Exercises UserCredential and the per-thread ThreadContext. A shared credential builder feeds
 * tests that read its extra data by name and as dynamic members, and that round-trip it through
 * DataContractSerializer and Json.NET. Other tests check that the thread context reports errors
 * ahead of warnings and adds up call timings. Every context test runs on a fresh thread through
 * RodarEmOutraThread and calls RemoveCurrent, so no context is left on the xUnit worker thread.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Threading;
using GalraRo.Core.Contexts;
using GalraRo.Core.Exceptions;
using GalraRo.Core.Security.Credentials;
using Newtonsoft.Json;
using Xunit;

namespace GalraRo.Tests.Core
{
    public class CredencialEContextoTests
    {
        /// <summary>
        /// OidUsuario is added twice, and the tests expect the first value, 5, to be kept while 99
        /// is ignored.
        /// </summary>
        private static UserCredential Credencial()
        {
            var credencial = new UserCredential { Id = 5, Login = "ana", Name = "Ana", SessionId = 321 };
            credencial.AddData("OidUsuario", 5);
            credencial.AddData("CodigoFilial", "F3");
            credencial.AddData("OidUsuario", 99);
            return credencial;
        }

        [Fact]
        public void DadosDaCredencialGuardamOPrimeiroValorELeemPorNomeOuMembro()
        {
            var credencial = Credencial();
            Assert.Equal(5, credencial.GetData<int>("OidUsuario"));
            Assert.Equal(5, credencial.OidUsuario);
            Assert.Equal("F3", (string)credencial.Data.CodigoFilial);
            // A missing key gives default(T): 0 for int and null for string, and the dynamic Data
            // member is null as well.
            Assert.Equal(0, credencial.GetData<int>("OidEmpresa"));
            Assert.Null(credencial.GetData<string>("CodigoVendedor"));
            Assert.Null(credencial.Data.CodigoVendedor);
        }

        [Fact]
        public void CredencialAtravessaOCabecalhoWcfEOJsonComOsDados()
        {
            var serializador = new DataContractSerializer(typeof(UserCredential));
            var memoria = new MemoryStream();
            serializador.WriteObject(memoria, Credencial());
            // Rewinds the stream so ReadObject starts at the written XML rather than at its end.
            memoria.Position = 0;
            var pelaRede = (UserCredential)serializador.ReadObject(memoria);

            var peloJson = JsonConvert.DeserializeObject<UserCredential>(JsonConvert.SerializeObject(Credencial()));

            foreach (var credencial in new[] { pelaRede, peloJson })
            {
                Assert.Equal(321, credencial.SessionId);
                // Assigning the dynamic member to an int shows that the number survives both
                // serializers in a form that converts to int.
                int oidUsuario = credencial.Data.OidUsuario;
                Assert.Equal(5, oidUsuario);
                Assert.Equal("F3", credencial.GetData<string>("CodigoFilial"));
            }
        }

        [Fact]
        public void ContextoDaThreadLevantaErrosAntesDeAvisos()
        {
            var excecao = RodarEmOutraThread(() =>
            {
                ThreadContext.AddUserCredential(Credencial());
                var contexto = ThreadContext.Current;
                contexto.WarnMessages.Add("aviso");
                contexto.ErrorMessages.Add("erro 1");
                contexto.ErrorMessages.Add("erro 2");
                try
                {
                    // With two errors and one warning, the exception has Error level, starts with
                    // the first error, includes the second, leaves out the warning and carries the
                    // passed object as DomainData.
                    contexto.ThrowDomainExceptionsIfExists("dados");
                    return null;
                }
                catch (DomainLayerException e) { return e; }
                finally { ThreadContext.RemoveCurrent(); }
            });

            Assert.Equal(ErrorLevel.Error, excecao.Level);
            Assert.StartsWith("erro 1", excecao.Message);
            Assert.Contains("erro 2", excecao.Message);
            Assert.DoesNotContain("aviso", excecao.Message);
            Assert.Equal("dados", excecao.DomainData);
        }

        [Fact]
        public void ContextoEDaThreadEMedeOTempoDasChamadas()
        {
            var visto = RodarEmOutraThread(() =>
            {
                ThreadContext.AddUserCredential(Credencial());
                // Timings under the same key add up, so 10 + 5 gives 15 for key A, while
                // AddInvokeContextTime alone gives 7.
                ThreadContext.Current.AddInvokeContext2Time(10, "A");
                ThreadContext.Current.AddInvokeContext2Time(5, "A");
                ThreadContext.Current.AddInvokeContextTime(7);
                var tempos = $"{ThreadContext.Current.GetInvokeContext2Time("A", "x")} {ThreadContext.Current.GetInvokeContextTime()}";
                // A nested thread sees no credential, which shows the context belongs to one
                // thread; it removes its own context before returning.
                var credencialEmOutra = RodarEmOutraThread(() => { var nome = ThreadContext.Current.UserCredential?.Name ?? "nenhuma"; ThreadContext.RemoveCurrent(); return nome; });
                ThreadContext.RemoveCurrent();
                // After RemoveCurrent the credential is gone and the name falls back to
                // "removida"; the second RemoveCurrent leaves the thread without a context before
                // it ends.
                var depois = ThreadContext.Current.UserCredential?.Name ?? "removida";
                ThreadContext.RemoveCurrent();
                return $"{tempos} {credencialEmOutra} {depois}";
            });

            Assert.Equal("15 7 nenhuma removida", visto);
        }

        /// <summary>
        /// Runs the delegate on a new thread and blocks on Join. Any exception is rethrown on the
        /// caller wrapped in a new Exception, so an assertion failure inside still fails the test.
        /// </summary>
        private static T RodarEmOutraThread<T>(System.Func<T> acao)
        {
            var resultado = default(T);
            System.Exception falha = null;
            var thread = new Thread(() =>
            {
                try { resultado = acao(); }
                catch (System.Exception e) { falha = e; }
            });
            thread.Start();
            thread.Join();
            if (falha != null) throw new System.Exception("falhou na thread", falha);
            return resultado;
        }
    }
}
