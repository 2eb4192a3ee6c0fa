// Stand-in for fenix.ConfiguracaoFenix, the configuration object of the Fenix system's COM library.
namespace fenix
{
    public class ConfiguracaoFenix
    {
        public string TipoRetornoDados { get; private set; }
        public int TamanhoPagina { get; private set; }
        public bool LogsAtivos { get; private set; }

        public void DefinirTipoRetornoDados(string tipo) => TipoRetornoDados = tipo;

        public void DefinirTamanhoPagina(int tamanho) => TamanhoPagina = tamanho;

        /// <summary>Toggles the logs and tells whether they are now on (1) or off (0).</summary>
        public int AtivarDesativarLogs()
        {
            LogsAtivos = !LogsAtivos;
            return LogsAtivos ? 1 : 0;
        }
    }
}
