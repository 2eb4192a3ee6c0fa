// Stand-in for the web sites that RegistroNoServidor (003) posts to: listens on localhost, takes
// POST /Licenciamento/RegistrarAgente, prints each body it got and lists them all on GET /Licenciamento/RegistrarAgente.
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

            if (request.Url.AbsolutePath.TrimEnd('/') != "/Licenciamento/RegistrarAgente")
                status = 404;
            else if (request.HttpMethod == "POST")
            {
                var corpo = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
                lock (recebidos) recebidos.Add(corpo);
                Console.WriteLine(DateTime.Now.ToString("s") + " " + request.RemoteEndPoint + " " + corpo);
            }
            else
                lock (recebidos) resposta = "[" + string.Join(",", recebidos) + "]";

            var bytes = Encoding.UTF8.GetBytes(resposta);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
