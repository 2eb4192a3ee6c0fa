using System;
using System.Configuration;
using System.IO;
using System.Linq;

namespace GalraRo.Core.Logging
{
    /// <summary>
    /// The program's log: lines with level, time, module and tags, queued and written by
    /// LogRequests to one file per day in the folder of the "logMU.pasta" setting (else the
    /// temporary folder). With escreverLogNomeUsuario each line starts with the name of the user
    /// signed in when it is written.
    /// </summary>
    public class LogMU : LogRequests
    {
        private readonly bool _escreverLogNomeUsuario;

        public LogMU(string module, string[] tags = null, bool escreverLogRise = false, bool escreverLogNomeUsuario = false, string classe = null, bool createInternalMemoryLog = false)
            : base(module, (tags ?? new string[] { }).Concat(new[] { classe }).Where(t => !string.IsNullOrEmpty(t)).ToArray(), true, Arquivo())
        {
            _escreverLogNomeUsuario = escreverLogNomeUsuario;
        }

        public LogMU(string module, params string[] tags) : this(module, tags, false)
        {
        }

        public new void Debug(string message) => base.Debug(ComUsuario(message));
        public new void Info(string message) => base.Info(ComUsuario(message));
        public new void Warn(string message) => base.Warn(ComUsuario(message));
        public new void Error(string message) => base.Error(ComUsuario(message));
        public void Performance(string message) => base.Info($"PERFORMANCE {ComUsuario(message)}");

        private string ComUsuario(string message)
        {
            var nome = _escreverLogNomeUsuario ? ObterUsuarioLogado?.Invoke()?.Name : null;
            return string.IsNullOrEmpty(nome) ? message : $"[{nome}] {message}";
        }

        private static readonly Lazy<string> _pasta = new Lazy<string>(() =>
            ConfigurationManager.AppSettings["logMU.pasta"] ?? Path.Combine(Path.GetTempPath(), "GalraRo"));

        private static string Arquivo() => Path.Combine(_pasta.Value, $"MuVendas-{DateTime.Now:yyyy-MM-dd}.log");
    }
}
