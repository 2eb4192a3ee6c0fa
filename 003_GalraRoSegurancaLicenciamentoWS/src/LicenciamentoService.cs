/*
 * Windows service shell. OnStart brings up the OWIN Web API on localhost and then starts the
 * periodic server registration, and OnStop tears them down. The port comes from the appSettings
 * key "port", with 4444 as the default.
 */
using Microsoft.Owin.Hosting;
using Serilog;
using System;
using System.ComponentModel;
using System.Configuration;
using System.ServiceProcess;

namespace GalraRo.Seguranca.Licenciamento.WS
{
    public class LicenciamentoService : ServiceBase
    {
        private IDisposable _webApp;
        private RegistroNoServidor _registroNoServidor;
        private IContainer components;

        public LicenciamentoService()
        {
            InitializeComponent();
        }

        protected override void OnStart(string[] args)
        {
            this.StartService();
        }

        protected override void OnStop()
        {
            this.StopService();
        }

        public void StartService()
        {
            Log.Information("\n\n LicenciamentoService- StartService INICIO - versao=" + VersaoServico.Atual);

            try
            {
                var port = ConfigurationManager.AppSettings["port"];
                var baseAddress = "http://localhost:" + (!string.IsNullOrEmpty(port) ? port : "4444") + "/";

                Log.Information("LicenciamentoService- StartService port=[" + port + "] -" + "baseAddress=[" + baseAddress + "]");

                // Registration starts only after the web app is up. If anything here throws, it is
                // logged and rethrown, and the service start fails.
                _webApp = WebApp.Start<Startup>(url: baseAddress);
                _registroNoServidor = new RegistroNoServidor();
                _registroNoServidor.Iniciar();
            }
            catch (Exception ex)
            {
                Log.Information($"\n\n LicenciamentoService- StartService ERRO {ex}");
                Log.Error("StartService - " + ex);
                throw;
            }

            Log.Information("\n\n LicenciamentoService- StartService FIM - versao=" + VersaoServico.Atual + " no ar");
        }

        private void StopService()
        {
            // Registration stops first, then the hosts held by WebApiHostManager, then the
            // fixed-port app.
            _registroNoServidor?.Dispose();
            _registroNoServidor = null;

            GalraRo.Web.WebApi.WebApiHostManager<Startup>.Current?.Dispose();
            _webApp?.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The installed service name comes from ProjectInstaller.NomeServico, not from the name
        /// set here.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            this.ServiceName = "Service1";
        }
    }
}
