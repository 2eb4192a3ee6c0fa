using System;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web.Hosting;

namespace GalraRo.Core
{
    /// <summary>
    /// Normaliza a chave "App"/"Application Name" (SQL Profiler) das conexoes.
    /// Aplicar preenche a chave App vazia com <c>NomeApp</c> (preserva um valor
    /// escrito pelo dev; se nao houver chave App, acrescenta ao final da string).
    /// NomeApp = nome base (sobrescrito, appName do FenixConfig, site IIS ou executavel)
    /// + versaoAplicacao (FenixConfig), truncado a 100 caracteres (limite do campo
    /// APP no SQL Server).
    /// </summary>
    public static class AppNameConexao
    {
        /// <summary>
        /// Cap on the APP value, applied both in sanitizing and when the version suffix is added.
        /// </summary>
        const int _tamanhoMaximo = 100;
        const string _prefixo = "MuWeb-";
        const string _separadorVersao = "-";

        static string _nomeApp;
        static string _nomeAppSobrescrito;
        static string _nomeAppComVersao;

        /// <summary>
        /// Nome final para a conexao: nome base (sobrescrito, explicito ou
        /// automatico) + versaoAplicacao do FenixConfig -- ajuda a correlacionar
        /// processo SQL com versao em logs de erro. Truncado a 100 caracteres.
        /// </summary>
        public static string NomeApp =>
            _nomeAppComVersao ?? (_nomeAppComVersao = AcrescentarVersao(_NomeSemVersao()));

        /// <summary>
        /// Override first, then the cached automatic name; _Resolver runs at most once per cached
        /// value.
        /// </summary>
        static string _NomeSemVersao() =>
            _nomeAppSobrescrito ?? _nomeApp ?? (_nomeApp = _Resolver());

        /// <summary>
        /// Sobrescreve o nome base (sem versao). null/vazio volta ao automatico.
        /// </summary>
        public static void SobrescreverNomeApp(string nome)
        {
            _nomeAppSobrescrito = string.IsNullOrWhiteSpace(nome) ? null : _Sanitizar(nome);
            // The cache is cleared so the next read joins the new base name with the version.
            _nomeAppComVersao = null;
        }

        /// <summary>
        /// Preenche a chave App vazia com NomeApp e preserva um valor ja existente;
        /// se nao houver chave App, acrescenta "APP=..." ao final.
        /// </summary>
        public static string Aplicar(string stringDeConexao)
        {
            // Null, empty or whitespace strings come back unchanged, as does the input when no
            // name can be resolved.
            if (string.IsNullOrWhiteSpace(stringDeConexao))
                return stringDeConexao;

            var app = NomeApp;
            if (string.IsNullOrEmpty(app))
                return stringDeConexao;

            var partes = stringDeConexao.Split(';');
            var indiceApp = -1;

            for (var i = 0; i < partes.Length; i++)
            {
                var separador = partes[i].IndexOf('=');
                // Parts with no '=' or with a leading '=' are not key/value pairs and are skipped.
                if (separador <= 0) continue;

                if (_EhChaveDeApp(partes[i].Substring(0, separador)))
                {
                    // Chave existente com valor explicito: respeita o do dev.
                    if (partes[i].Substring(separador + 1).Trim().Length > 0)
                        return stringDeConexao;

                    // Only the first App-type key is considered; an empty one is replaced by
                    // APP=name.
                    indiceApp = i;
                    break;
                }
            }

            if (indiceApp >= 0)
            {
                partes[indiceApp] = "APP=" + app;
                return string.Join(";", partes);
            }

            // Nao havia chave App: acrescenta ao final.
            var baseTrimada = stringDeConexao.TrimEnd();
            return (baseTrimada.EndsWith(";") ? baseTrimada : baseTrimada + ";") + "APP=" + app + ";";
        }

        /// <summary>
        /// Acrescenta versao ao nome, truncando no máximo de 100 caracteres (limite do campo
        /// APP no SQL Server). Usa o campo versaoAplicacao do FenixConfig. Se a versao vier
        /// vazia ou não-resolvida (contem '{'), retorna o nome como está.
        /// </summary>
        public static string AcrescentarVersao(string nome)
        {
            if (string.IsNullOrWhiteSpace(nome)) return nome;
            var versao = FenixConfig.Config?["versaoAplicacao"];
            // A version still holding '{' counts as an unreplaced placeholder and is left off.
            if (string.IsNullOrWhiteSpace(versao) || versao.IndexOf('{') >= 0) return nome;
            var sufixo = _separadorVersao + _Sanitizar(versao);
            // Example: with suffix "-1.2.3" (6 characters) the name keeps at most 94 characters,
            // so the total stays at 100.
            var espacoParaNome = _tamanhoMaximo - sufixo.Length;
            var nomeTrunc = nome.Length > espacoParaNome ? nome.Substring(0, espacoParaNome) : nome;
            return nomeTrunc + sufixo;
        }

        /// <summary>
        /// Keys are compared after trimming and lowercasing, so "Application Name" and "APP" both
        /// match.
        /// </summary>
        static readonly string[] _chavesDeApp = new[] { "app", "application name", "applicationname" };

        static bool _EhChaveDeApp(string chave)
        {
            var chaveNormalizada = chave.Trim().ToLowerInvariant();
            for (var i = 0; i < _chavesDeApp.Length; i++)
            {
                if (_chavesDeApp[i] == chaveNormalizada) return true;
            }
            return false;
        }

        /// <summary>
        /// Order: explicit appName, then IIS site and virtual path, then entry assembly name, then
        /// AppDomain name; the last three get the prefix.
        /// </summary>
        static string _Resolver()
        {
            var explicito = FenixConfig.Config?["appName"];
            if (!string.IsNullOrWhiteSpace(explicito))
                return _Sanitizar(explicito);

            if (HostingEnvironment.IsHosted)
            {
                var site = _Concatenar(
                    HostingEnvironment.SiteName,
                    HostingEnvironment.ApplicationVirtualPath?.Trim('/')
                );
                if (!string.IsNullOrWhiteSpace(site))
                    return _Sanitizar(_prefixo + site);
            }

            var exe = Assembly.GetEntryAssembly()?.GetName()?.Name;
            if (!string.IsNullOrWhiteSpace(exe))
                return _Sanitizar(_prefixo + exe);

            return _Sanitizar(_prefixo + AppDomain.CurrentDomain.FriendlyName);
        }

        static string _Concatenar(string site, string caminhoVirtual)
        {
            if (string.IsNullOrWhiteSpace(site)) return caminhoVirtual;
            if (string.IsNullOrWhiteSpace(caminhoVirtual)) return site;
            return site + "/" + caminhoVirtual;
        }

        static string _Sanitizar(string nome)
        {
            if (string.IsNullOrWhiteSpace(nome)) return null;

            var sb = new StringBuilder(nome.Trim());
            // These characters would break connection-string parsing or quoting, so each one
            // becomes '-'.
            var reservados = new[] { ';', '=', '\'', '"', '{', '}' };
            for (var i = 0; i < reservados.Length; i++)
            {
                sb.Replace(reservados[i], '-');
            }

            var resultado = sb.ToString();
            return resultado.Length > _tamanhoMaximo ? resultado.Substring(0, _tamanhoMaximo) : resultado;
        }
    }
}
