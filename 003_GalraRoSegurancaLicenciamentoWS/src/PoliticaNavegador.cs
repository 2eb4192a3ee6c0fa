/*
 * Manages two browser policies under HKLM that list the URLs allowed local and loopback network
 * access, with one list per browser path per policy. Each list is a registry key whose values are
 * named 1, 2, 3 and so on. Aplicar merges URLs into every list and Remover takes them out; both go
 * through _ParaCadaPolitica, so a failure on one key does not stop the others. URLs are normalised
 * first and compared case-insensitively, and every write renumbers the list from 1 through
 * _Regravar. ObterUrlsConfiguradas supplies the URLs from the installer argument or, failing that,
 * from the service's config file.
 */
using Microsoft.Win32;
using Serilog;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace GalraRo.Seguranca.Licenciamento.WS
{
    /// <summary>
    /// Libera o acesso a rede local para as paginas da aplicacao Web abertas no navegador.
    /// </summary>
    /// <remarks>
    /// Grava as politicas LocalNetworkAccessAllowedForUrls e LoopbackNetworkAccessAllowedForUrls
    /// nas chaves do Chrome e do Edge. As URLs vem do instalador (MSI); o app.config serve de
    /// reserva quando o instalador nao as informa.
    /// </remarks>
    internal static class PoliticaNavegador
    {
        // Chaves de politica do Chrome e do Edge.
        private static readonly string[] CaminhosDeNavegador = new[]
        {
            @"SOFTWARE\Policies\Google\Chrome",
            @"SOFTWARE\Policies\Microsoft\Edge",
        };

        /// <summary>
        /// Each policy name becomes a subkey under each browser path, giving four keys in all.
        /// </summary>
        private static readonly string[] Politicas = new[]
        {
            @"LocalNetworkAccessAllowedForUrls",
            @"LoopbackNetworkAccessAllowedForUrls",
        };

        // Chave do app.config, usada quando o instalador nao passa as URLs.
        private const string ChaveAppConfig = "urlsSite";

        /// <summary>
        /// Grava as URLs na politica, mantendo o que ja estiver la.
        /// </summary>
        public static void Aplicar(IEnumerable<string> urls)
        {
            var listaUrls = _Normalizar(urls);

            if (!listaUrls.Any())
            {
                Log.Information("PoliticaNavegador.Aplicar: nenhuma URL configurada, nada a fazer");
                return;
            }

            _ParaCadaPolitica((caminho, politica) =>
            {
                // CreateSubKey opens the key or creates it along with any missing parents, and
                // needs write access to HKLM.
                using (var chave = Registry.LocalMachine.CreateSubKey($@"{caminho}\{politica}"))
                {
                    if (chave == null) return;

                    var existentes = _LerValores(chave);
                    // Existing entries keep their order and new ones are appended after them, so
                    // repeated installs never duplicate a URL.
                    var novas = listaUrls
                        .Where(url => !existentes.Contains(url, StringComparer.OrdinalIgnoreCase))
                        .ToList();

                    // When there is nothing new, the key is left as it is and not rewritten.
                    if (!novas.Any()) return;

                    _Regravar(chave, existentes.Concat(novas).ToList());
                    Log.Information($"PoliticaNavegador.Aplicar: {caminho}\\{politica} += {string.Join(";", novas)}");
                }
            });
        }

        /// <summary>
        /// Retira as URLs da politica, deixando entradas de outras fontes intactas.
        /// Apaga a chave so quando ela fica vazia.
        /// </summary>
        public static void Remover(IEnumerable<string> urls)
        {
            var listaUrls = _Normalizar(urls);

            if (!listaUrls.Any()) return;

            _ParaCadaPolitica((caminho, politica) =>
            {
                // Opened without creating, so uninstalling leaves absent keys absent.
                using (var chave = Registry.LocalMachine.OpenSubKey($@"{caminho}\{politica}", writable: true))
                {
                    if (chave == null) return;

                    // Entries from other sources stay; only the given normalised URLs are dropped,
                    // compared case-insensitively.
                    var manter = _LerValores(chave)
                        .Where(url => !listaUrls.Contains(url, StringComparer.OrdinalIgnoreCase))
                        .ToList();

                    _Regravar(chave, manter);
                }

                // Checked after the using block has closed the writable handle, with a fresh
                // read-only open. Only an empty policy key is deleted, and its parent browser key
                // stays.
                if (!_TemValor($@"{caminho}\{politica}"))
                {
                    try { Registry.LocalMachine.DeleteSubKey($@"{caminho}\{politica}", throwOnMissingSubKey: false); }
                    catch (Exception ex) { Log.Information($"PoliticaNavegador.Remover: nao apagou {caminho}\\{politica} - {ex.Message}"); }
                }
            });
        }

        /// <summary>
        /// Le as URLs: prioridade pro que veio do MSI, app.config como reforco.
        /// </summary>
        public static IEnumerable<string> ObterUrlsConfiguradas(string urlsDoInstalador = null)
        {
            // The installer string wins. Otherwise the config is read from this assembly's own
            // .config file, so the service's settings are used even when another process, such as
            // the installer, runs this code.
            var vindoDoMsi = !string.IsNullOrWhiteSpace(urlsDoInstalador)
                ? urlsDoInstalador
                : ConfigurationManager.OpenExeConfiguration(typeof(PoliticaNavegador).Assembly.Location).AppSettings.Settings[ChaveAppConfig]?.Value;

            if (!string.IsNullOrWhiteSpace(vindoDoMsi))
                return vindoDoMsi.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);

            return Enumerable.Empty<string>();
        }

        private static List<string> _Normalizar(IEnumerable<string> urls)
        {
            return (urls ?? Enumerable.Empty<string>())
                .Select(url => url?.Trim().TrimEnd('/'))
                .Where(url => !string.IsNullOrEmpty(url))
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();
        }

        /// <summary>
        /// Valores em ordem numerica crescente dos nomes ("1", "2", ...), que e
        /// como o navegador espera que a lista esteja numerada.
        /// </summary>
        private static List<string> _LerValores(RegistryKey chave)
        {
            // Names that are not numbers sort last, and empty or non-string values are skipped.
            // For example, names "10", "2" and "x" are read in the order 2, 10, x.
            return chave.GetValueNames()
                .OrderBy(nome => int.TryParse(nome, out int numero) ? numero : int.MaxValue)
                .Select(nome => chave.GetValue(nome) as string)
                .Where(valor => !string.IsNullOrWhiteSpace(valor))
                .ToList();
        }

        /// <summary>
        /// Apaga todos os nomes e regrava a lista compacta e numerada a partir de 1.
        /// </summary>
        private static void _Regravar(RegistryKey chave, IList<string> urls)
        {
            // Every value is deleted before rewriting, so gaps and non-numeric names disappear. A
            // list of three URLs is always written as 1, 2, 3.
            foreach (var nome in chave.GetValueNames())
                chave.DeleteValue(nome, throwOnMissingValue: false);

            for (var i = 0; i < urls.Count; i++)
                chave.SetValue((i + 1).ToString(), urls[i], RegistryValueKind.String);
        }

        private static bool _TemValor(string caminhoCompleto)
        {
            // A missing key counts as having no values.
            using (var chave = Registry.LocalMachine.OpenSubKey(caminhoCompleto))
                return chave != null && chave.GetValueNames().Any();
        }

        private static void _ParaCadaPolitica(Action<string, string> acao)
        {
            foreach (var caminho in CaminhosDeNavegador)
                foreach (var politica in Politicas)
                {
                    // Each key is handled on its own; an error is logged and the loop moves on, so
                    // callers never see a registry exception.
                    try { acao(caminho, politica); }
                    catch (Exception ex) { Log.Error($"PoliticaNavegador: falha em {caminho}\\{politica} - {ex}"); }
                }
        }
    }
}
