/*
 * Tests WebStorageGateway, WebHelper and EmailGateway against this machine only. The web-bound
 * bodies run through WebDomain.Run. The download test answers from an HttpListener on
 * WebDomain.Port. The e-mail tests start ServeSmtp on a TcpListener bound to port 0, which lets
 * the OS choose a free port, read back from LocalEndpoint.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using GalraRo.Core.Exceptions;
using GalraRo.Web;
using GalraRo.Web.Gateways;
using Xunit;

namespace GalraRo.Tests.Web
{
    /// <summary>The storage and e-mail gateways and the download helper, against this machine only.</summary>
    public class GatewayTests
    {
        [Fact]
        public void WebStorageGateway_writes_under_the_configured_folder_and_answers_its_url() => WebDomain.Run(WebStorageUpload);

        private static void WebStorageUpload()
        {
            // A current HttpContext is created before Upload runs.
            WebDomain.NewHttpContext();
            string url = new WebStorageGateway().Upload("filiais", "logo.png", new byte[] { 1, 2, 3 });

            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(WebDomain.Dir, "filiais", "logo.png")));
            // Only the part up to "timestamp=" is compared, since the query value varies from run
            // to run.
            Assert.StartsWith($"http://localhost:{WebDomain.Port}/arquivos/filiais/logo.png?timestamp=", url);
        }

        [Fact]
        public void WebHelper_downloads_bytes_and_last_modified() => WebDomain.Run(WebHelperDownload);

        private static void WebHelperDownload()
        {
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://localhost:{WebDomain.Port}/");
            listener.Start();
            // The thread answers exactly two requests, one for DownloadAllBytes and one for
            // GetLastModifiedDateTimeFromUrl; a third would never be answered. Being a background
            // thread, it does not keep the process alive.
            new Thread(() =>
            {
                for (int i = 0; i < 2; i++)
                {
                    var context = listener.GetContext();
                    context.Response.Headers[HttpResponseHeader.LastModified] = "Tue, 02 Jan 2024 10:00:00 GMT";
                    context.Response.OutputStream.Write(new byte[] { 9, 8, 7 }, 0, 3);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
            using (listener)
            {
                string url = $"http://localhost:{WebDomain.Port}/foto.jpg";
                Assert.Equal(new byte[] { 9, 8, 7 }, WebHelper.DownloadAllBytes(url, null));
                // Converting to UTC before comparing makes the check independent of the machine's
                // time zone.
                Assert.Equal(new DateTime(2024, 1, 2, 10, 0, 0, DateTimeKind.Utc), WebHelper.GetLastModifiedDateTimeFromUrl(url).Value.ToUniversalTime());
            }
        }

        [Fact]
        public void EmailGateway_sends_through_plain_smtp_only_with_ssl_turned_off()
        {
            var smtp = new TcpListener(IPAddress.Loopback, 0);
            smtp.Start();
            var received = new List<string>();
            var server = new Thread(() => ServeSmtp(smtp, received)) { IsBackground = true };
            server.Start();
            var port = ((IPEndPoint)smtp.LocalEndpoint).Port;

            // The first send leaves SSL on and is expected to throw SmtpException before any DATA
            // reaches the server. ServeSmtp then accepts the second connection, where Ssl(false)
            // sends in plain text.
            Assert.Throws<System.Net.Mail.SmtpException>(() => EmailGateway.New("localhost", port)
                .From("vendas@example.com").To("cliente@example.com").Subject("Orcamento 1000").Body("Segue o orcamento.")
                .Send());
            EmailGateway.New("localhost", port).Ssl(false)
                .From("vendas@example.com").To("cliente@example.com").Subject("Orcamento 1001").Body("Segue o orcamento.")
                .Send();

            // The second send's QUIT makes ServeSmtp return, which ends the thread; the 10-second
            // limit stops a stuck server from hanging the test.
            server.Join(10000);
            smtp.Stop();
            Assert.Contains("RCPT TO:<cliente@example.com>", received);
            // The refused message's subject must not appear among the lines the server received.
            Assert.DoesNotContain(received, l => l.Contains("Subject: Orcamento 1000"));
            Assert.Contains(received, l => l.Contains("Subject: Orcamento 1001"));
        }

        [Fact]
        public void EmailGateway_refuses_invalid_addresses_and_missing_fields()
        {
            // To rejects a malformed address at once. Send with a sender but no recipients is
            // expected to fail with a message naming the missing recipients.
            Assert.Throws<DomainLayerException>(() => EmailGateway.New("localhost").To("nao-e-email"));
            var missing = Assert.Throws<DomainLayerException>(() => EmailGateway.New("localhost").From("a@example.com").Send());
            Assert.Contains("Informe o(s) destinatário(s)", missing.Message);
        }

        /// <summary>A minimal SMTP server: refuses STARTTLS, accepts one plain message.</summary>
        private static void ServeSmtp(TcpListener smtp, List<string> received)
        {
            // Each pass serves one connection. A connection that ends by STARTTLS or by the client
            // closing (ReadLine returning null) leads to the next accept, and only QUIT ends the
            // loop.
            while (true)
            {
                using (var client = smtp.AcceptTcpClient())
                using (var stream = client.GetStream())
                {
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    // SMTP lines end in CRLF, and AutoFlush sends each reply as soon as it is
                    // written, so the client never waits on buffered text.
                    var writer = new StreamWriter(stream, Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" };
                    writer.WriteLine("220 localhost");
                    string line;
                    bool inData = false;
                    while ((line = reader.ReadLine()) != null)
                    {
                        // Every line is recorded, including message headers inside DATA and the
                        // closing ".", which is how the Subject checks find their header.
                        received.Add(line);
                        if (inData)
                        {
                            // Inside DATA only a lone "." ends the message; other lines are taken
                            // as content without a reply.
                            if (line == ".") { inData = false; writer.WriteLine("250 queued"); }
                        }
                        else if (line.StartsWith("EHLO")) writer.WriteLine("250 localhost");
                        else if (line.StartsWith("STARTTLS")) { writer.WriteLine("454 TLS not available"); break; }
                        else if (line.StartsWith("DATA")) { inData = true; writer.WriteLine("354 go on"); }
                        else if (line.StartsWith("QUIT")) { writer.WriteLine("221 bye"); return; }
                        else writer.WriteLine("250 ok");
                    }
                }
            }
        }
    }
}
