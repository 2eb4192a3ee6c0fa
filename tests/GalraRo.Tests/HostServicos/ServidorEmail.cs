/*
 * Runs the Python SMTP script as a child process on port 25025 and parses the .eml files it writes
 * into a temporary folder. Iniciar gives back the process and the folder; Recebidas reads the
 * files in numeric order of name and builds a Mensagem from each. Mensagem splits the headers from
 * the body, cuts a multipart body on its boundary, decodes base64 parts, and files each part
 * either as an attachment or as body text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    /// <summary>
    /// The mail server's stand-in (stubs/smtp/smtp-server.py, on localhost:25025, where the tests' e-mail parameters point)
    /// and the messages it keeps, one .eml file each.
    /// </summary>
    internal static class ServidorEmail
    {
        /// <summary>Starts the stand-in, taking the login given and keeping the mail in a new folder, and waits for its first line.</summary>
        public static Process Iniciar(string usuario, string senha, out string pasta)
        {
            var net48 = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // Five parents up from the test output folder is the repository root that holds
            // stubs/smtp.
            var script = Path.Combine(net48.Parent.Parent.Parent.Parent.Parent.FullName, "stubs", "smtp", "smtp-server.py");
            pasta = Path.Combine(Path.GetTempPath(), "smtp-" + Guid.NewGuid().ToString("N"));
            // The arguments are the port, the quoted folder, and the login; UseShellExecute must
            // be false for the redirects to work.
            var processo = Process.Start(new ProcessStartInfo("/usr/bin/python3", $"\"{script}\" 25025 \"{pasta}\" {usuario} {senha}")
                { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            // Standard error is drained asynchronously so that a full pipe cannot block the script
            // while the first stdout line is awaited.
            var erros = processo.StandardError.ReadToEndAsync();
            // A null line means standard output closed before printing anything, so the script's
            // errors are reported.
            if (processo.StandardOutput.ReadLine() == null)
                Assert.Fail("smtp-server.py: " + erros.Result);
            return processo;
        }

        /// <summary>The messages kept in the folder, in the order they came.</summary>
        public static List<Mensagem> Recebidas(string pasta) =>
            Directory.GetFiles(pasta, "*.eml").OrderBy(f => int.Parse(Path.GetFileNameWithoutExtension(f))).Select(f => new Mensagem(File.ReadAllText(f))).ToList();

        /// <summary>A message as it came: its headers (encoded words decoded), the text of its body and its attachments by name.</summary>
        public class Mensagem
        {
            public readonly Dictionary<string, string> Cabecalhos;
            public readonly string Corpo;
            public readonly Dictionary<string, string> Anexos = new Dictionary<string, string>();

            public Mensagem(string eml)
            {
                var (cabecalhos, conteudo) = Partir(eml);
                Cabecalhos = cabecalhos;
                // With no boundary in Content-Type, the whole message is treated as one part.
                var limite = Regex.Match(cabecalhos["content-type"], "boundary=\"?([^\";]+)").Groups[1].Value;
                var partes = limite.Length == 0 ? new[] { (cabecalhos, conteudo) }
                    : conteudo.Split(new[] { "--" + limite }, StringSplitOptions.None).Skip(1).Where(p => !p.StartsWith("--")).Select(p => Partir(p.TrimStart('\r', '\n'))).ToArray();
                foreach (var (c, texto) in partes)
                {
                    // Parts that are not base64 are taken as their text encoded in UTF-8.
                    var bytes = c.TryGetValue("content-transfer-encoding", out var codificacao) && codificacao == "base64"
                        ? Convert.FromBase64String(texto) : Encoding.UTF8.GetBytes(texto);
                    var nome = Regex.Match(c.TryGetValue("content-disposition", out var d) ? d : "", "filename=\"?([^\";]+)").Groups[1].Value;
                    // A part with a filename becomes an attachment; the others are appended to
                    // Corpo, which starts as null.
                    if (nome.Length > 0)
                        Anexos[nome] = Encoding.UTF8.GetString(bytes);
                    else
                        Corpo += Encoding.UTF8.GetString(bytes);
                }
            }

            private static (Dictionary<string, string>, string) Partir(string texto)
            {
                var fim = texto.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                // Folded header lines are joined first; each line splits at its first colon only,
                // so values that contain colons stay whole; for a repeated header, the first value
                // is kept.
                var cabecalhos = Regex.Split(texto.Substring(0, fim).Replace("\r\n\t", " ").Replace("\r\n ", " "), "\r\n")
                    .Select(l => l.Split(new[] { ':' }, 2)).GroupBy(l => l[0].ToLowerInvariant()).ToDictionary(g => g.Key, g => Decodificar(g.First()[1].Trim()));
                // The +4 skips the blank line's CRLF CRLF.
                return (cabecalhos, texto.Substring(fim + 4));
            }

            // =?charset?B?...?= and =?charset?Q?...?= (RFC 2047)
            private static string Decodificar(string valor) => Regex.Replace(valor, @"=\?([^?]+)\?([BbQq])\?([^?]*)\?=", m => Encoding.GetEncoding(m.Groups[1].Value).GetString(
                m.Groups[2].Value.ToUpperInvariant() == "B" ? Convert.FromBase64String(m.Groups[3].Value)
                    : Regex.Matches(m.Groups[3].Value.Replace('_', ' '), "=([0-9A-Fa-f]{2})|.").Cast<Match>()
                        .Select(c => c.Groups[1].Success ? Convert.ToByte(c.Groups[1].Value, 16) : (byte)c.Value[0]).ToArray()));
        }
    }
}
