/*
 * Installer for the Windows service. It registers the service under NomeServico to run as
 * NetworkService with automatic start, and starts it right after install. Before install and
 * uninstall it stops any running instance so the old process releases its port. After install or
 * uninstall it writes or removes the browser local-network policy through PoliticaNavegador,
 * taking the URLs from the installer's urlsite parameter or from the config. Every extra step
 * swallows its errors, so none of them can roll back the installation.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace GalraRo.Seguranca.Licenciamento.WS
{
    [System.ComponentModel.RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        // Nome do servico registrado pelo ServiceInstaller; trocar aqui cria um servico novo
        // em paralelo.
        internal const string NomeServico = "GalraRo - Licenciamento";

        private IContainer components;
        private ServiceProcessInstaller serviceProcessInstaller;
        private ServiceInstaller serviceInstaller;

        public ProjectInstaller()
        {
            InitializeComponent();
        }

        protected override void OnBeforeInstall(IDictionary savedState)
        {
            // The old service is stopped before the base call, so it is down before registration
            // or files change.
            _PararServicoExistente();
            base.OnBeforeInstall(savedState);
        }

        protected override void OnBeforeUninstall(IDictionary savedState)
        {
            _PararServicoExistente();
            base.OnBeforeUninstall(savedState);
        }
        protected override void OnAfterInstall(IDictionary savedState)
        {
            base.OnAfterInstall(savedState);

            // Grava a politica de rede local do Chrome/Edge com as URLs do site.
            // Sem o parametro urlsite do instalador, cai no urlsSite do App.config.
            try
            {
                // Context.Parameters holds the installer's arguments. A missing urlsite gives
                // null, which makes ObterUrlsConfiguradas fall back to the config file.
                PoliticaNavegador.Aplicar(PoliticaNavegador.ObterUrlsConfiguradas(Context?.Parameters["urlsite"]));
            }
            catch { }
        }

        protected override void OnAfterUninstall(IDictionary savedState)
        {
            base.OnAfterUninstall(savedState);

            // Uninstall: retira as chaves da politica gravadas pelo Install.
            try
            {
                // Uses the same URL source as install, so only matching entries are removed.
                PoliticaNavegador.Remover(PoliticaNavegador.ObterUrlsConfiguradas(Context?.Parameters["urlsite"]));
            }
            catch { }
        }

        /// <summary>
        /// O WebApp.Start do servico novo nao sobe com a porta ocupada pelo servico antigo.
        /// Pede a parada e espera ate o prazo; qualquer falha e ignorada.
        /// </summary>
        private void _PararServicoExistente()
        {
            try
            {
                using (var servico = _ObterServico())
                {
                    if (servico == null)
                        return;

                    if (servico.Status == ServiceControllerStatus.Stopped)
                        return;

                    // A stop already in progress is not requested again. The wait covers both
                    // cases, and its timeout exception is ignored by the catch.
                    if (servico.Status != ServiceControllerStatus.StopPending)
                        servico.Stop();

                    servico.WaitForStatus(ServiceControllerStatus.Stopped, EsperaParada);
                }
            }
            catch { }
        }

        private ServiceController _ObterServico()
        {
            // Every controller except the match is disposed here; the returned one is disposed by
            // the caller's using block.
            foreach (var servico in ServiceController.GetServices())
            {
                if (string.Equals(servico.ServiceName, NomeServico, StringComparison.OrdinalIgnoreCase))
                    return servico;

                servico.Dispose();
            }

            return null;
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
        /// The service runs as NetworkService, so no credentials are stored, and the display name
        /// differs from the registered NomeServico.
        /// </summary>
        private void InitializeComponent()
        {
            serviceProcessInstaller = new ServiceProcessInstaller();
            serviceInstaller = new ServiceInstaller();

            serviceProcessInstaller.Account = ServiceAccount.NetworkService;
            serviceProcessInstaller.Password = null;
            serviceProcessInstaller.Username = null;

            serviceInstaller.DisplayName = "GalraRo - Licenciamento - Versão: 3.02";
            serviceInstaller.ServiceName = NomeServico;
            serviceInstaller.Description = NomeServico;
            serviceInstaller.StartType = ServiceStartMode.Automatic;

            Installers.AddRange(new Installer[] { serviceProcessInstaller, serviceInstaller });

            serviceInstaller.AfterInstall += ServiceInstaller_AfterInstall;
        }

        /// <summary>
        /// Start failures are ignored, which leaves the service installed but stopped.
        /// </summary>
        private void ServiceInstaller_AfterInstall(object sender, InstallEventArgs e)
        {
            try
            {
                using (var servico = new ServiceController(NomeServico))
                {
                    servico.Start();
                }
            }
            catch { }
        }

        /// <summary>
        /// The longest time _PararServicoExistente waits for the old service to reach Stopped.
        /// </summary>
        private static readonly TimeSpan EsperaParada = TimeSpan.FromSeconds(30);
    }
}
