/*
 * Writes log lines to files through one process-wide queue, and a single background thread drains
 * that queue. Each instance holds a module name, tags, an enabled flag and a target file. The
 * level methods and the Tap helpers format a line and add it to the queue, so callers never wait
 * on disk. The thread takes one message at a time, creates the folder when needed, appends the
 * text and retries when that fails. All instances share the one queue and the one consumer, so
 * lines reach disk in the order they were queued, even across different files.
 */
using System;
using System.IO;
using System.Threading;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.Collections.Concurrent;
using System.Diagnostics;
using GalraRo.Core.Security.Credentials;

namespace GalraRo.Core.Logging
{
    /// <summary>
    /// Registra mensagens de log em arquivo, por meio de uma fila gravada por uma thread própria.
    /// </summary>
    public class LogRequests
    {
        //      PROPRIEDADES
        public string Module { get; set; }
        public string[] Tags { get; set; }
        public bool IsJobLog { get; set; }
        public bool Enabled { get; set; }
        public string FilePath { get; set; }

        /// <summary>
        /// This is shared by the whole process, and each call to DefinirFuncaoObterUsuarioLogado
        /// replaces the delegate for every instance.
        /// </summary>
        private static Func<UserCredential> obterUsuarioLogado;

        
        /// <summary>
        /// Static, so every instance feeds the same queue that the one writer thread consumes.
        /// </summary>
        private static BlockingCollection<LogData> MessageQueue { get; set; }
        private static ConcurrentDictionary<string, PerformanceData> PerformanceDictData { get; set; }

        public static Func<UserCredential> ObterUsuarioLogado { get => obterUsuarioLogado; }

        public static void DefinirFuncaoObterUsuarioLogado(Func<UserCredential> obterUsuarioLogado_)
        {
            LogRequests.obterUsuarioLogado = obterUsuarioLogado_;
        }

        static LogRequests()
        {
            MessageQueue = new BlockingCollection<LogData>();
            PerformanceDictData = new ConcurrentDictionary<string, PerformanceData>();
            // The thread is started in the static constructor and its loop never ends; it runs in the background, so that it
            // does not keep a program from ending (what is still queued then is not written).
            new Thread(delegate ()
            {
                while (true)
                {
                    // Take blocks the thread until a message arrives, so an idle logger uses no
                    // CPU.
                    var logData = MessageQueue.Take();
                    var consegui = false;
                    var maxTentativas = 20;
                    var tempoEsperaEmMilissegundos = 1000;
                    var tentativas = 0;

                    // Because of the <= check, one message gets up to 21 attempts one second
                    // apart. After that it is dropped without notice and the loop moves to the
                    // next message.
                    while (consegui == false && tentativas <= maxTentativas)
                    {
                        try
                        {
                            // The folder is created on demand, so the default c:\temp path works
                            // even when the folder is absent.
                            if (!Directory.Exists(Path.GetDirectoryName(logData.FilePath)))
                            {
                                Directory.CreateDirectory(Path.GetDirectoryName(logData.FilePath));
                            }

                            // Each Message already ends with "\n", so lines are not joined
                            // together in the file.
                            File.AppendAllText(logData.FilePath, logData.Message);

                            consegui = true;
                        }
                        catch (Exception)
                        {
                            consegui = false;
                            tentativas++;

                            Thread.Sleep(tempoEsperaEmMilissegundos);
                        }
                    }
                }
            }) { IsBackground = true }.Start();
        }

        public LogRequests(string module, string[] tags = null, bool enabled = true, string filePath = null)
        {
            var dataAgora = DateTime.Now;

            this.Module = module;
            this.Tags = tags ?? new string[] { };
            this.Enabled = enabled;
            // The date and hour are read once, at construction. An instance that lives past the
            // hour keeps writing to the file of the hour it was created in.
            this.FilePath = !string.IsNullOrEmpty(filePath) ? filePath : $@"c:\temp\MuVendasRequests-{dataAgora.ToString("yyyy-MM-dd")}----{dataAgora.ToString("HH")}Horas.log";
        }

        public void Debug(string message)
        {
            this.EnqueueLog(message, "DEBUG", this.IsJobLog);
        }
        public void Error(string message)
        {
            this.EnqueueLog(message, "ERROR", this.IsJobLog);
        }
        public void Warn(string message)
        {
            this.EnqueueLog(message, "WARN", this.IsJobLog);
        }
        public void Info(string message)
        {
            this.EnqueueLog(message, "INFO", this.IsJobLog);
        }

        public void InfoLivre(string message)
        {
            this.EnqueueLog(message, "LIVRE", this.IsJobLog);
        }

        /// <summary>
        /// Runs fn, logs its result at DEBUG and returns it unchanged. If fn throws, the exception
        /// propagates and nothing is logged.
        /// </summary>
        public T Tap<T>(Func<T> fn)
        {
            var r = fn();

            this.Debug($@"{r}");

            return r;
        }

        public T Tap<T>(string message, Func<T> fn)
        {
            var r = fn();

            this.Debug($@"{message} {r}");

            return r;
        }

        public T Tap<T>(T value)
        {
            this.Debug($@"{value}");

            return value;
        }

        public T Tap<T>(string message, T value)
        {
            this.Debug($@"{message} {value}");

            return value;
        }

        //      MÉTODOS UTILITÁRIOS

        private void EnqueueLog(string message, string logType = "DEBUG", bool isJobLog = false)
        {
            // Tags {"a","b"} aggregate to " a b", and Substring(1) drops the leading space, giving
            // "[a b]". Null or no tags give "[]".
            Func<string[], string> getTagsFormatted = (tags_) => (tags_ ?? new string[] { }).Length == 0 ?
                "[]" :
                $@"[{tags_.Aggregate("", (acc, cur) => $"{acc} {cur}").Substring(1)}]";

            // LIVRE lines are written raw with only a newline, without the level, timestamp,
            // module or tags.
            Func<string> _montarMessage = () => logType == "LIVRE" ?
                $"{message}\n" :
                $"{logType} {DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")} {Module} {getTagsFormatted(Tags)} {message}\n";

            // When the instance is disabled, the line is neither built nor queued.
            if (this.Enabled)
            {
                MessageQueue.Add(
                    new LogData
                    {
                        Message = _montarMessage(),
                        IsJobLog = isJobLog,
                        FilePath = this.FilePath
                    }
                );
            }
        }
    }

    public class PerformanceData
    {
        public Stopwatch Stopwatch { get; set; }
    }

}
