/*
 * Serves the program settings as static properties. Each getter first looks in an in-memory
 * override table keyed by the property name. Only when no override was ever set does it read the
 * "fenix" section, and it reads it again on every such call. A setter writes an override, which
 * then wins for the rest of the process; nothing removes it, so the configuration is not consulted
 * again for that key. A missing section or key gives null for text, false for flags and null or 0
 * for numbers.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.Configuration;

namespace GalraRo.Core
{
    /// <summary>
    /// Settings of the program and of its calls to the Fenix components, read from the "fenix"
    /// section (key/value pairs) of the configuration file; a value set here replaces the
    /// configured one. Estacao defaults to this machine's name.
    /// </summary>
    public static class FenixConfig
    {
        /// <summary>
        /// Overrides keyed by the property name (nameof), holding boxed values of each property's
        /// own type. It is a ConcurrentDictionary, so setters and getters on different threads can
        /// meet here. Storing null is an override too: setting CaminhoArquivos to null hides the
        /// configured path.
        /// </summary>
        private static readonly ConcurrentDictionary<string, object> _valores = new ConcurrentDictionary<string, object>();

        /// <summary>
        /// Null when the section is absent or is not a key/value collection, which is why every
        /// reader below uses Config?[...].
        /// </summary>
        public static NameValueCollection Config => ConfigurationManager.GetSection("fenix") as NameValueCollection;

        public static string Sistema { get => Valor(nameof(Sistema), () => Config?["sistema"] ?? string.Empty); set => _valores[nameof(Sistema)] = value; }
        public static bool UsarFenixWrapper { get => Valor(nameof(UsarFenixWrapper), () => Flag("usarFenixWrapper")); set => _valores[nameof(UsarFenixWrapper)] = value; }
        /// <summary>
        /// A missing or non-numeric value becomes 0 here, unlike TamanhoPagina, which keeps null to
        /// mean not configured.
        /// </summary>
        public static int RestApiTamanhoMaximoPaginaWMS { get => Valor(nameof(RestApiTamanhoMaximoPaginaWMS), () => Number("restApiTamanhoMaximoPaginaWMS") ?? 0); set => _valores[nameof(RestApiTamanhoMaximoPaginaWMS)] = value; }
        public static string CaminhoArquivos { get => Valor(nameof(CaminhoArquivos), () => Config?["caminhoArquivos"]); set => _valores[nameof(CaminhoArquivos)] = value; }
        public static string TipoRetornoDados { get => Valor(nameof(TipoRetornoDados), () => Config?["tipoRetornoDados"]); set => _valores[nameof(TipoRetornoDados)] = value; }
        public static string VersaoAplicacao { get => Valor(nameof(VersaoAplicacao), () => Config?["versaoAplicacao"]); set => _valores[nameof(VersaoAplicacao)] = value; }
        public static string VersaoDll { get => Valor(nameof(VersaoDll), () => Config?["versaoDll"]); set => _valores[nameof(VersaoDll)] = value; }
        public static bool LogarChamadas { get => Valor(nameof(LogarChamadas), () => Flag("logarChamadas")); set => _valores[nameof(LogarChamadas)] = value; }
        public static string ConnectionString { get => Valor(nameof(ConnectionString), () => Config?["connectionString"]); set => _valores[nameof(ConnectionString)] = value; }
        public static int? TamanhoPagina { get => Valor(nameof(TamanhoPagina), () => Number("tamanhoPagina")); set => _valores[nameof(TamanhoPagina)] = value; }
        public static bool Teste { get => Valor(nameof(Teste), () => Flag("teste")); set => _valores[nameof(Teste)] = value; }
        public static bool ParametroSemCache { get => Valor(nameof(ParametroSemCache), () => Flag("parametroSemCache")); set => _valores[nameof(ParametroSemCache)] = value; }
        public static bool Debug { get => Valor(nameof(Debug), () => Flag("debug")); set => _valores[nameof(Debug)] = value; }
        public static bool UsarSTA { get => Valor(nameof(UsarSTA), () => Flag("usarSTA")); set => _valores[nameof(UsarSTA)] = value; }
        public static string UrlImagensProdutos { get => Valor(nameof(UrlImagensProdutos), () => Config?["urlImagensProdutos"]); set => _valores[nameof(UrlImagensProdutos)] = value; }
        public static string CaminhoBaseImagensProdutos { get => Valor(nameof(CaminhoBaseImagensProdutos), () => Config?["caminhoBaseImagensProdutos"]); set => _valores[nameof(CaminhoBaseImagensProdutos)] = value; }
        public static string PastaLog { get => Valor(nameof(PastaLog), () => Config?["pastaLog"]); set => _valores[nameof(PastaLog)] = value; }
        public static string FenixWrapperExePath { get => Valor(nameof(FenixWrapperExePath), () => Config?["fenixWrapperExePath"]); set => _valores[nameof(FenixWrapperExePath)] = value; }
        public static int TimeoutVerificacaoNamedPipeEstaAtivo { get => Valor(nameof(TimeoutVerificacaoNamedPipeEstaAtivo), () => Number("timeoutVerificacaoNamedPipeEstaAtivo") ?? 0); set => _valores[nameof(TimeoutVerificacaoNamedPipeEstaAtivo)] = value; }
        public static string ImpressaoOrcamento { get => Valor(nameof(ImpressaoOrcamento), () => Config?["impressaoOrcamento"]); set => _valores[nameof(ImpressaoOrcamento)] = value; }
        public static string Estacao { get => Valor(nameof(Estacao), () => Config?["estacao"] ?? Environment.MachineName); set => _valores[nameof(Estacao)] = value; }

        /// <summary>
        /// The stored object is cast back to T, and the cast matches because each key is written
        /// only by its own typed setter. The configuration delegate runs only when no override
        /// exists, so every get of a property that was never set reads the section again.
        /// </summary>
        private static T Valor<T>(string nome, Func<T> configurado) =>
            _valores.TryGetValue(nome, out var valor) ? (T)valor : configurado();

        /// <summary>
        /// Only "true", in any casing, gives true; "1", "yes", an empty value or a missing key all
        /// give false.
        /// </summary>
        private static bool Flag(string key) => string.Equals(Config?[key], "true", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Uses int.TryParse with the current culture: "25" gives 25, while "25.0", a blank value
        /// or a missing key give null.
        /// </summary>
        private static int? Number(string key) => int.TryParse(Config?[key], out var value) ? value : (int?)null;
    }
}
