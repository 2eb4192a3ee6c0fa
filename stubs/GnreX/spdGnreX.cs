// Stand-in for spdGnreX, the GNRE component (GnreX) that sends a GNRE (state tax payment form) built from an NF-e XML and
// a tx2 complement, and answers receipt queries. Submitted forms are kept in this process and checked as the state's
// service would check them: a tx2 without INCLUIR/SALVAR is rejected, and a payment date (c33_dataPagamento or dPag)
// on a Saturday or Sunday is refused as "not a business day".
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Linq;

namespace GnreX
{
    public class spdGnreX
    {
        static readonly ConcurrentDictionary<string, string> lotes = new ConcurrentDictionary<string, string>();
        static int ultimoRecibo;

        public string CnpjSoftwareHouse { get; private set; }
        public string NomeCertificado { get; private set; }
        public string DiretorioTemplates { get; private set; }

        public void ConfigurarSoftwareHouse(string cnpj, string token) => CnpjSoftwareHouse = cnpj;

        /// <summary>Reads the component's .ini file (key=value lines); a missing file throws.</summary>
        public void LoadConfig(string arquivo)
        {
            var valores = File.ReadAllLines(arquivo).Select(l => l.Split(new[] { '=' }, 2)).Where(p => p.Length == 2)
                .ToDictionary(p => p[0].Trim(), p => p[1].Trim(), StringComparer.OrdinalIgnoreCase);
            NomeCertificado = valores.TryGetValue("NomeCertificado", out var certificado) ? certificado : null;
            DiretorioTemplates = valores.TryGetValue("DiretorioTemplates", out var templates) ? templates : null;
        }

        public string ListarCertificados(string separador)
        {
            using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadOnly);
                return string.Join(separador, store.Certificates.Cast<X509Certificate2>().Select(c => c.Subject));
            }
        }

        public string ExtrairUFDestinatario(string xmlNota) =>
            Elemento(XDocument.Parse(xmlNota), "enderDest").Elements().First(e => e.Name.LocalName == "UF").Value;

        /// <summary>Takes the form (NF-e XML plus tx2 complement) and answers with the receipt of the batch.</summary>
        public string EnviarGuia(string xmlNota, string tx2, string tipo)
        {
            var linhas = tx2.Split(new[] { Environment.NewLine, "\n" }, StringSplitOptions.RemoveEmptyEntries);
            if (!linhas.Contains("INCLUIR") || !linhas.Contains("SALVAR"))
                throw new ArgumentException("tx2 invalido: falta INCLUIR/SALVAR", nameof(tx2));
            var campos = linhas.Select(l => l.Split(new[] { '=' }, 2)).Where(p => p.Length == 2);
            var guia = new XElement("guia", new XElement("tipo", tipo), new XElement("ufFavorecida", ExtrairUFDestinatario(xmlNota)),
                campos.Select(p => new XElement(p[0], p[1])));
            var recibo = System.Threading.Interlocked.Increment(ref ultimoRecibo).ToString("D10");
            lotes[recibo] = guia.ToString();
            return new XElement("TRetLote_GNRE", new XElement("recibo", new XElement("numero", recibo))).ToString();
        }

        public string ExtrairNumeroRecibo(string retornoEnvio) => Elemento(XDocument.Parse(retornoEnvio), "numero").Value;

        public string ConsultaReciboGuia(string recibo, string uf, string cnpjDestinatario)
        {
            if (!lotes.TryGetValue(recibo, out var lote))
                return Situacao("Recibo nao encontrado");
            var guia = XElement.Parse(lote);
            var pagamento = guia.Elements().FirstOrDefault(e => e.Name == "c33_dataPagamento" || e.Name == "dPag")?.Value;
            var dia = pagamento == null ? (DayOfWeek?)null : DateTime.Parse(pagamento).DayOfWeek;
            return dia == DayOfWeek.Saturday || dia == DayOfWeek.Sunday
                ? Situacao("A data de pagamento informada nao e dia util")
                : Situacao("Lote Processado com sucesso", guia);
        }

        /// <summary>Prints to a file printer: the guide is appended to the file the printer names.</summary>
        public void ImprimirGnre(string xmlResultado, string modelo, string impressora, string parametros) =>
            File.AppendAllText(impressora, xmlResultado + Environment.NewLine);

        static XElement Elemento(XDocument documento, string nome) => documento.Descendants().First(e => e.Name.LocalName == nome);

        static string Situacao(string descricao, XElement guia = null) =>
            new XElement("TResultLote_GNRE", new XElement("situacaoProcess", new XElement("descricao", descricao)), guia).ToString();
    }
}
