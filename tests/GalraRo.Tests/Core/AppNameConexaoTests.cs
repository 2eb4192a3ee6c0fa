/*
 * Checks how AppNameConexao stamps an application name onto connection strings, using a name
 * overridden for the test and restored afterwards.
 */
using GalraRo.Core;
using Xunit;

namespace GalraRo.Tests.Core
{
    public class AppNameConexaoTests
    {
        [Fact]
        public void AplicarPreencheAppVazioPreservaODoDevEAcrescentaQuandoFalta()
        {
            // The semicolon in the override becomes a hyphen, so the name cannot split the
            // connection string into extra keys.
            AppNameConexao.SobrescreverNomeApp("Orca;mento");
            try
            {
                Assert.Equal("Orca-mento", AppNameConexao.NomeApp);
                // A blank Application Name is filled with the name, a value the developer set is
                // kept, and a missing one is appended with a trailing semicolon.
                Assert.Equal("Server=x;APP=Orca-mento;Database=y", AppNameConexao.Aplicar("Server=x;Application Name= ;Database=y"));
                Assert.Equal("Server=x;App=Meu", AppNameConexao.Aplicar("Server=x;App=Meu"));
                Assert.Equal("Server=x;APP=Orca-mento;", AppNameConexao.Aplicar("Server=x"));
                Assert.Equal("", AppNameConexao.Aplicar(""));
            }
            finally
            {
                // Clears the static override so later tests see the default name again.
                AppNameConexao.SobrescreverNomeApp(null);
            }
        }
    }
}
