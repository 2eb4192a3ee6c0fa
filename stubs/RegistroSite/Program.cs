// Stand-in for the web sites that RegistroNoServidor (003) posts to: listens on localhost, takes
// POST /Licenciamento/RegistrarAgente, prints each body it got and lists them all on GET /Licenciamento/RegistrarAgente;
// GET of any other path answers the site's file of that path under the folder given second (the report templates of the
// host's storages/template: /templates/19480.docx is <folder>/templates/19480.docx).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

static class Program
{
    static void Main(string[] args)
    {
        var url = args.Length > 0 ? args[0] : "http://localhost:5080/";
        var pasta = Path.GetFullPath(args.Length > 1 ? args[1] : "site");
        var recebidos = new List<string>();
        var listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        Console.WriteLine("RegistroSite ouvindo em " + url);

        while (true)
        {
            var context = listener.GetContext();
            var request = context.Request;
            var status = 200;
            var resposta = "";
            byte[] arquivo = null;

            if (request.Url.AbsolutePath.TrimEnd('/') != "/Licenciamento/RegistrarAgente")
            {
                var caminho = Path.GetFullPath(Path.Combine(pasta, Uri.UnescapeDataString(request.Url.AbsolutePath).TrimStart('/')));
                if (request.HttpMethod == "GET" && caminho.StartsWith(pasta + Path.DirectorySeparatorChar) && File.Exists(caminho))
                    arquivo = File.ReadAllBytes(caminho);
                else
                    status = 404;
            }
            else if (request.HttpMethod == "POST")
            {
                var corpo = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
                lock (recebidos) recebidos.Add(corpo);
                Console.WriteLine(DateTime.Now.ToString("s") + " " + request.RemoteEndPoint + " " + corpo);
            }
            else
                lock (recebidos) resposta = "[" + string.Join(",", recebidos) + "]";

            var bytes = arquivo ?? Encoding.UTF8.GetBytes(resposta);
            context.Response.StatusCode = status;
            context.Response.ContentType = arquivo != null ? "application/octet-stream" : "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
