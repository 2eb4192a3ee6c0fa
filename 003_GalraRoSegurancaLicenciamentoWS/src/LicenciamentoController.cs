/*
 * Answers a local licensing query by working out which Windows user, remote client machine and
 * session are behind the incoming connection, serialising them to JSON and returning the
 * AES-encrypted string. There are two flows. In the two-step flow, ObterPorta returns the port of
 * the host held by WebApiHostManager, Obter is then called with that port, and its finally block
 * stops every port the manager holds. With port null, the request arrives on the fixed port and
 * the session is found from the client's source port through _ObterPortaDoCliente. Both actions
 * accept any origin through CORS.
 */
using Microsoft.Owin;
using GalraRo.Core.Net;
using GalraRo.Core.Security.Cryptography;
using GalraRo.Windows;
using GalraRo.Web.WebApi;
using Newtonsoft.Json;
using Serilog;
using System;
using System.Net.Http;
using System.Security.Principal;
using System.Web.Http;
using System.Web.Http.Cors;

namespace GalraRo.Seguranca.Licenciamento.WS
{
    public class LicenciamentoController : ApiController
    {
        [HttpGet]
        [EnableCors(origins: "*" /* origins */, headers: "*" /* headers */, methods: "*" /* methods */)]
        public int? ObterPorta()
        {
            Log.Information("\n\n LicenciamentoController- ObterPorta INICIO - versao=" + VersaoServico.Atual + " (fluxo antigo: o cliente vai repetir a chamada na porta devolvida) \n");

            WebApiHost<Startup> host = null;

            // Host() is tried twice. A failure the first time is only logged, and the second
            // attempt swallows its exception, so the method returns null rather than throwing when
            // no host can be had.
            try
            {
                host = WebApiHostManager<Startup>.Current.Host();
            }
            catch (Exception ex)
            {
                Log.Information($"Licenciamento ObterPorta host = erro {ex} \n");
            }

            Log.Information("Licenciamento ObterPorta host = " + host + " \n");

            if (host == null)
            {
                try
                {
                    host = WebApiHostManager<Startup>.Current.Host();
                }
                catch { }
            }

            Log.Information("Licenciamento ObterPorta host = " + host + " \n");

            if (host == null)
            {
                Log.Information("Licenciamento - Obteve porta: Erro");
                Log.Error("Obteve porta: Erro");
            }

            Log.Information($"Licenciamento ObterPorta FIM host porta = {host?.Port} \n");

            // Null when both attempts failed, so the response then carries no port.
            return host?.Port;
        }

        [HttpGet]
        [EnableCors(origins: "*" /* origins */, headers: "*" /* headers */, methods: "*" /* methods */)]
        public string Obter(int? port = null)
        {
            // The explicit port wins, then the port the request was addressed to, and 0 only when
            // neither exists. For example, a call to the fixed port 4444 with no port argument
            // yields 4444 and takes the single-call branch.
            var portaDaConexao = port ?? Request?.RequestUri?.Port ?? 0;

            string caminho = (port != null)
                ? $"porta dedicada {portaDaConexao} (fluxo antigo, em duas etapas)"
                : $"porta fixa {portaDaConexao} (chamada unica)";

            Log.Information($"\n\n Licenciamento Obter INICIO - versao={VersaoServico.Atual} caminho={caminho} port={port} portaDaConexao={portaDaConexao}\n");

            try
            {
                // These are the defaults when no terminal-service session is resolved: sessionId
                // -1 and no remote machine. nomeMaquina carries a user name and usuario the
                // machine name, and both are used that way down to the returned data and logs.
                TerminalServiceData terminalServiceData = null;
                var nomeMaquina = WindowsHelper.GetCurrentUserName();
                string nomeMaquinaRemota = null;
                var usuario = Environment.MachineName;
                int sessionId = -1;
                bool temSessaoTerminalService = false;

                // WMI Win32_ComputerSystem.UserName = o usuario INTERATIVO da estacao (sessao 1),
                // nunca o usuario de uma sessao de terminal service remoto. E usado so como
                // fallback caso a sessao da conexao nao seja identificada aqui em baixo.
                var origemDaMaquina = "WMI Win32_ComputerSystem (usuario interativo da estacao)";

                // Diagnostic output only; none of these values feeds the returned data.
                Log.Information("Licenciamento Obter Environment.MachineName=" + Environment.MachineName + "\n");
                Log.Information("Licenciamento Obter Environment.UserName=" + Environment.UserName + "\n");
                Log.Information("Licenciamento Obter GetEnvironmentVariable_ClienteNaME=" + Environment.GetEnvironmentVariable("CLIENTNAME") + "\n");
                Log.Information($"Licenciamento Obter WindowsIdentity.GetCurrent=" + WindowsIdentity.GetCurrent()?.Name + "\n");
                Log.Information($"Licenciamento Obter WindowsIdentity.GetCurrent=" + WindowsIdentity.GetCurrent()?.Name + "\n");
                Log.Information($"Licenciamento Obter System.Environment.MachineName=" + Environment.MachineName + "\n");
                Log.Information($"Licenciamento Obter System.Net.Dns.GetHostName()=" + System.Net.Dns.GetHostName() + "\n");

                Log.Information($"Licenciamento Obter COMPUTERNAME=" + Environment.GetEnvironmentVariable("COMPUTERNAME") + "\n");
                Log.Information($"Licenciamento Obter WindowsHelper.GetCurrentUserName=" + WindowsHelper.GetCurrentUserName() + "\n");

                // If the session query fails, the machine is treated as a plain workstation and
                // the WMI user path below is taken.
                try
                {
                    temSessaoTerminalService = WindowsHelper.HasTerminalServiceSessions();
                }
                catch
                {
                    temSessaoTerminalService = false;
                }

                if (temSessaoTerminalService)
                {
                    try
                    {
                        // Na chamada com porta dedicada a sessao sai da porta de DESTINO; na chamada
                        // unica, da porta de ORIGEM da conexao.
                        var sessionIdConexao = port != null
                            ? NetworkHelper.GetSessionIdFromConnection(portaDaConexao)
                            : NetworkHelper.GetSessionIdFromLocalPort(_ObterPortaDoCliente());

                        // A null session is turned into an exception so that it takes the same
                        // fallback as a failed lookup.
                        if (sessionIdConexao == null)
                            throw new Exception("Nao identifiquei a sessao dona da conexao");

                        sessionId = sessionIdConexao.Value;
                        origemDaMaquina = port != null
                            ? $"terminal service: sessao {sessionId} achada pela porta de DESTINO {portaDaConexao}"
                            : $"terminal service: sessao {sessionId} achada pela porta de ORIGEM da conexao";
                    }
                    catch (Exception ex)
                    {
                        Log.Error("GetSessionIdFromConnection - " + ex);

                        temSessaoTerminalService = false;
                        origemDaMaquina = "WMI Win32_ComputerSystem (nao identifiquei a sessao da conexao, caiu no usuario interativo)";

                        // In the dedicated-port flow the ports are stopped here already, and the
                        // finally block stops them again afterwards.
                        if (port != null)
                        {
                            WebApiHostManager<Startup>.Current.StopTodasAsPortas();
                            Log.Error("Mandou Fechar todas as portas, agora nao deveria dar mais erro");
                        }
                    }

                    // Only a positive session id is looked up. sessionId is then reset to -1 and
                    // gets a real value back only when the session reports a client IP, so a local
                    // console session is returned as -1 with no remote machine.
                    if (temSessaoTerminalService && sessionId > 0)
                    {
                        terminalServiceData = WindowsHelper.GetTerminalServiceData(sessionId);
                        sessionId = -1;

                        nomeMaquina = terminalServiceData.UserName;

                        if (terminalServiceData != null && !string.IsNullOrEmpty(terminalServiceData.ClienteIp))
                        {
                            nomeMaquinaRemota = terminalServiceData.MachineName;
                            origemDaMaquina += $" + sessao remota, maquina {terminalServiceData.MachineName} (cliente {terminalServiceData.ClienteIp})";
                            sessionId = terminalServiceData.SessionId ?? -1;
                        }
                    }
                }

                // Reached both when there are no terminal-service sessions and when the session
                // lookup failed, since that catch clears the flag.
                if (!temSessaoTerminalService)
                {
                    Log.Information("Licenciamento Obter NAO temSessaoTerminalService\n");

                    try
                    {
                        nomeMaquina = WindowsHelper.GetCurrentUserName();
                    }
                    catch { }

                    Log.Information("Licenciamento Obter NAO temSessaoTerminalServic -  usuario=" + nomeMaquina + "\n");
                }

                // These property names form the JSON the caller decrypts.
                // RegistroNoServidor._MontarCorpo builds the same shape, so a rename has to be
                // made in both places.
                var data = new { Maquina = Environment.MachineName, MaquinaRemota = nomeMaquinaRemota, Usuario = nomeMaquina, SessionId = sessionId };

                Log.Information("Licenciamento Obter b nomeMaquina=" + usuario + "\n");
                Log.Information("Licenciamento Obter b nomeMaquinaRemota=" + nomeMaquinaRemota + "\n");
                Log.Information("Licenciamento Obter b SessionId=" + sessionId + "\n");
                Log.Information("Licenciamento Obter b usuario=" + nomeMaquina + "\n");
                Log.Information($"Licenciamento Obter FIM - versao={VersaoServico.Atual} caminho={caminho} origem=[{origemDaMaquina}] maquina={usuario} maquinaRemota={nomeMaquinaRemota} usuario={nomeMaquina} sessionId={sessionId}\n");

                // Encrypted with AESCryptor under a fixed key string; RegistroNoServidor uses the
                // same call and key.
                return AESCryptor.Encrypt(JsonConvert.SerializeObject(data), "<chave-de-licenciamento>");
            }
            catch (Exception ex)
            {
                // Errors are logged and rethrown to Web API after the finally block has run, so
                // the caller gets an error response instead of data.
                Log.Error("Obter - " + ex);
                throw;
            }
            finally
            {
                // So na chamada ANTIGA: ali a porta dedicada subiu so para este pedido e precisa
                // ser derrubada aqui. Na chamada nova a porta e fixa, continua no ar.
                if (port != null)
                    WebApiHostManager<Startup>.Current.StopTodasAsPortas();
            }
        }

        /// <summary>
        /// Porta TCP local do cliente que abriu a conexao neste endpoint = porta de ORIGEM da
        /// socket. E essa que identifica a sessao: uma estacao nao pode ter duas sessoes abrindo
        /// conexao TCP pela mesma porta local.
        /// </summary>
        private int _ObterPortaDoCliente()
        {
            try
            {
                // RemotePort is read from the OWIN context. A missing request or context gives 0,
                // and so does any exception; the caller passes that 0 on to the session lookup.
                var portaDoCliente = Request?.GetOwinContext()?.Request?.RemotePort ?? 0;

                Log.Information($"Licenciamento Obter portaDoCliente={portaDoCliente}");

                return portaDoCliente;
            }
            catch (Exception ex)
            {
                Log.Error("ObterPortaDoCliente - " + ex);
                return 0;
            }
        }
    }
}
