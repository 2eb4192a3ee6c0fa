/*
 * Process entry point. It reads the log retention days, deletes old log files, configures Serilog
 * with a console sink and a rolling file sink, schedules a daily purge and runs
 * LicenciamentoService under the service control manager. The purge runs before the logger is
 * built so the sink's file-count limit applies only to files inside the retention window.
 * Log.CloseAndFlush runs once ServiceBase.Run returns after the service stops.
 */
using Serilog;
using System;
using System.Configuration;
using System.IO;
using System.ServiceProcess;
using System.Threading;

namespace GalraRo.Seguranca.Licenciamento.WS
{
    static class Program
    {
        // Valor padrao de diasRetencaoLogs: usado quando o App.config nao traz a config ou traz
        // algo invalido, para o limpador nunca ficar desligado.
        private const int DiasRetencaoLogsPadrao = 30;


        /// <summary>
        /// Kept in a static field so the timer stays referenced, and keeps firing, for the life of
        /// the process.
        /// </summary>
        private static System.Threading.Timer _timerExpurgoLogs;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            var diasRetencao = _ObterDiasRetencaoLogs();

            // Antes de configurar o RollingFile: os .log mais antigos que o prazo saem os PRIMEIROS,
            // e assim o retainedFileCountLimit conta so os que sobraram.
            _ExcluirLogsAntigos(diasRetencao);

            // The file path comes from logsFolderPath; the purge treats a {Date} token in its file
            // name as a wildcard.
            Log.Logger = new Serilog.LoggerConfiguration().MinimumLevel.Debug()
                .WriteTo
                .LiterateConsole()
                .WriteTo
                .RollingFile(
                    ConfigurationManager.AppSettings["logsFolderPath"],
                    outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level}] {Message}{NewLine}{Exception}",
                    // +1 de folga: o arquivo do dia de hoje nao deve comer uma vaga dos de retencao.
                    retainedFileCountLimit: diasRetencao + 1)
                .CreateLogger();

            _AgendarExpurgoLogs(diasRetencao);

            ServiceBase[] services = new ServiceBase[]
            {
                new LicenciamentoService(),
            };

            ServiceBase.Run(services);
            Log.CloseAndFlush();
        }

        /// <summary>
        /// Le o prazo de retencao dos logs do App.config. Ausente, vazio ou invalido (zero,
        /// negativo, texto): cai no padrao. Nunca retorna zero.
        /// </summary>
        private static int _ObterDiasRetencaoLogs()
        {
            // For example, "7" gives 7, while "0", "-3", "abc" or a missing key give 30.
            if (!int.TryParse(ConfigurationManager.AppSettings["diasRetencaoLogs"], out var dias) || dias <= 0)
                dias = DiasRetencaoLogsPadrao;

            return dias;
        }

        /// <summary>
        /// O expurgo no boot so roda quando o servico (re)inicia; este timer repete o expurgo
        /// a cada 24h enquanto o servico estiver no ar.
        /// </summary>
        private static void _AgendarExpurgoLogs(int diasRetencao)
        {
            var intervalo = TimeSpan.FromDays(1);
            // The first timed run comes one day after start, because startup has already purged.
            // The day count is passed as the timer state and cast back in the callback.
            _timerExpurgoLogs = new System.Threading.Timer(_ => _ExcluirLogsAntigos((int)_), diasRetencao, intervalo, intervalo);
        }

        /// <summary>
        /// Apaga em disco os .log do RollingFile mais antigos que os dias configurados,
        /// comparando pela data de modificacao.
        /// </summary>
        private static void _ExcluirLogsAntigos(int diasRetencao)
        {
            // Every failure is swallowed, so a purge error never stops the service from starting
            // or the timer from firing again.
            try
            {
                var pathForLogs = ConfigurationManager.AppSettings["logsFolderPath"];

                if (string.IsNullOrEmpty(pathForLogs))
                    return;

                // Only the folder part is used for listing; a missing folder ends the purge
                // quietly.
                var pasta = Path.GetDirectoryName(pathForLogs);

                if (string.IsNullOrEmpty(pasta) || !Directory.Exists(pasta))
                    return;

                // For example, a setting of C:\Logs\log-{Date}.txt gives the search pattern
                // log-*.txt in C:\Logs.
                var nomeBase = Path.GetFileName(pathForLogs).Replace("{Date}", "*");
                // With 30 days, a file last written 31 days ago is deleted and one written 29 days
                // ago stays.
                var limite  = DateTime.Now.AddDays(-diasRetencao);

                foreach (var arquivo in Directory.GetFiles(pasta, nomeBase))
                {
                    try
                    {
                        if (File.GetLastWriteTime(arquivo) >= limite)
                            continue;

                        File.Delete(arquivo);
                    }
                    catch
                    {
                        // Arquivo em uso (o proprio log atual, se aberto sem compartilhamento):
                        // sera varrido no proximo ciclo, depois que fechar.
                    }
                }
            }
            catch
            {
            }
        }
    }
}
