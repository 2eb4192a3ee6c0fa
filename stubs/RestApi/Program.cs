// Stand-in for the REST API at AuthConfig.RestApiBaseAddress that GalraRo.Web (012) and the host manager (016) call.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Npgsql;

/// <summary>
/// Listens on localhost (the setting "url", or the first argument) and answers, one request at a time:
/// the OAuth web-server flow for the one configured client (oauth/authorize signs a user in by login and sends back a
/// code; oauth/token exchanges the code for an access token), the tokens it issued (api/seguranca/validarToken,
/// api/integracao/validarToken, api/seguranca/usuario with the token as Bearer, api/seguranca/validarSessaoAplicativo)
/// and api/sessaoAplicativo from the program's table SESSAOAPLICATIVO. Codes and tokens live as long as the process.
/// </summary>
static class Program
{
    private class Autorizacao
    {
        public string RedirectUri;
        public string Login;
        public DateTime Validade;
    }

    private class Resposta
    {
        public int Status = 200;
        public string Tipo = "application/json; charset=utf-8";
        public string Corpo = "";
        public string Destino;
    }

    private static readonly NameValueCollection Config = ConfigurationManager.AppSettings;
    private static readonly Dictionary<string, Autorizacao> Codigos = new Dictionary<string, Autorizacao>();
    private static readonly Dictionary<string, string> LoginPorToken = new Dictionary<string, string>();

    private const string Formulario =
        "<!DOCTYPE html><html><body><form method=\"post\"><label>Usuário <input name=\"login\" autofocus></label> " +
        "<button type=\"submit\">Entrar</button></form></body></html>";

    static void Main(string[] args)
    {
        var url = args.Length > 0 ? args[0] : Config["url"];
        var listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        Console.WriteLine("RestApi ouvindo em " + url);

        while (true)
        {
            var context = listener.GetContext();
            Resposta resposta;
            try
            {
                resposta = Atender(context.Request);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                resposta = Texto(500, e.Message);
            }
            Console.WriteLine($"{DateTime.Now:s} {context.Request.HttpMethod} {context.Request.Url.AbsolutePath} {resposta.Status}");

            var bytes = Encoding.UTF8.GetBytes(resposta.Corpo);
            context.Response.StatusCode = resposta.Status;
            context.Response.ContentType = resposta.Tipo;
            if (resposta.Destino != null)
                context.Response.RedirectLocation = resposta.Destino;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    private static Resposta Atender(HttpListenerRequest request)
    {
        var query = request.QueryString;
        switch (request.Url.AbsolutePath.TrimEnd('/').ToLowerInvariant())
        {
            case "/oauth/authorize":
                return Autorizar(request);
            case "/oauth/token":
                return EmitirToken(request);
            case "/api/seguranca/usuario":
                var autorizacao = request.Headers["Authorization"] ?? "";
                return Credencial(autorizacao.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? autorizacao.Substring(7).Trim() : null);
            case "/api/seguranca/validartoken":
            case "/api/integracao/validartoken":
                return Credencial(query["token"]);
            case "/api/seguranca/validarsessaoaplicativo":
                return Json(200, Login(query["token"]) != null);
            case "/api/sessaoaplicativo":
                return SessaoAplicativo(query["oidSessaoAplicativo"]);
            default:
                return Texto(404, "Rota desconhecida.");
        }
    }

    /// <summary>
    /// GET shows the sign-in form; its POST (login) sends the browser back to redirect_uri with a code, for the
    /// configured client only.
    /// </summary>
    private static Resposta Autorizar(HttpListenerRequest request)
    {
        var query = request.QueryString;
        if (query["response_type"] != "code" || query["client_id"] != Config["ClientIdentifier"]
            || !Uri.TryCreate(query["redirect_uri"], UriKind.Absolute, out var volta))
            return Texto(400, "Pedido de autorização inválido: response_type=code, client_id do cliente configurado e redirect_uri.");

        var login = request.HttpMethod == "POST" ? Campos(request)["login"]?.Trim() : null;
        if (string.IsNullOrEmpty(login))
            return new Resposta { Tipo = "text/html; charset=utf-8", Corpo = Formulario };

        var codigo = NovoSegredo();
        Codigos[codigo] = new Autorizacao { RedirectUri = volta.AbsoluteUri, Login = login, Validade = DateTime.Now.AddMinutes(10) };
        return new Resposta
        {
            Status = 302,
            Tipo = "text/plain; charset=utf-8",
            Destino = volta.AbsoluteUri + (string.IsNullOrEmpty(volta.Query) ? "?" : "&") + "code=" + Uri.EscapeDataString(codigo)
        };
    }

    /// <summary>A code is taken once, by the configured client with its secret, for the redirect_uri it was given for.</summary>
    private static Resposta EmitirToken(HttpListenerRequest request)
    {
        if (request.HttpMethod != "POST")
            return Texto(405, "Use POST.");
        var campos = Campos(request);
        if (campos["client_id"] != Config["ClientIdentifier"] || campos["client_secret"] != Config["ClientSecret"])
            return Json(401, new { error = "invalid_client" });
        if (campos["grant_type"] != "authorization_code")
            return Json(400, new { error = "unsupported_grant_type" });

        var codigo = campos["code"] ?? "";
        Codigos.TryGetValue(codigo, out var autorizacao);
        Codigos.Remove(codigo);
        if (autorizacao == null || autorizacao.Validade < DateTime.Now
            || !Uri.TryCreate(campos["redirect_uri"], UriKind.Absolute, out var volta) || volta.AbsoluteUri != autorizacao.RedirectUri)
            return Json(400, new { error = "invalid_grant" });

        var token = NovoSegredo();
        LoginPorToken[token] = autorizacao.Login;
        return Json(200, new { access_token = token });
    }

    /// <summary>The user's credential for a token this process issued; any other token is refused.</summary>
    private static Resposta Credencial(string token)
    {
        var login = Login(token);
        return login == null ? Texto(401, "Token inválido.") : Json(200, new { Login = login, Token = token });
    }

    private static string Login(string token) =>
        token != null && LoginPorToken.TryGetValue(token, out var login) ? login : null;

    /// <summary>The session's end (TERMINO) from SESSAOAPLICATIVO; a session without a row is not found.</summary>
    private static Resposta SessaoAplicativo(string oidSessaoAplicativo)
    {
        if (!int.TryParse(oidSessaoAplicativo, out var oid))
            return Texto(400, "oidSessaoAplicativo inválido.");

        using (var conexao = new NpgsqlConnection(Config["connectionString"]))
        using (var comando = new NpgsqlCommand("select TERMINO from SESSAOAPLICATIVO where OID = @oid", conexao))
        {
            comando.Parameters.AddWithValue("oid", oid);
            conexao.Open();
            using (var leitor = comando.ExecuteReader())
            {
                if (!leitor.Read())
                    return Texto(404, "Sessão de aplicativo não encontrada.");
                return Json(200, new { TerminoSessao = leitor.IsDBNull(0) ? (DateTime?)null : leitor.GetDateTime(0) });
            }
        }
    }

    private static NameValueCollection Campos(HttpListenerRequest request)
    {
        using (var leitor = new StreamReader(request.InputStream, request.ContentEncoding))
            return HttpUtility.ParseQueryString(leitor.ReadToEnd());
    }

    private static string NovoSegredo()
    {
        var bytes = new byte[32];
        using (var aleatorio = RandomNumberGenerator.Create())
            aleatorio.GetBytes(bytes);
        return HttpServerUtility.UrlTokenEncode(bytes);
    }

    private static Resposta Json(int status, object valor) => new Resposta { Status = status, Corpo = JsonConvert.SerializeObject(valor) };

    private static Resposta Texto(int status, string mensagem) =>
        new Resposta { Status = status, Tipo = "text/plain; charset=utf-8", Corpo = mensagem };
}
