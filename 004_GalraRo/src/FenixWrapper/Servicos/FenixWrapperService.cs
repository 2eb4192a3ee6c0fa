/*
 * Finds running FenixWrapper processes, reads each one's id from its command line, and stops those
 * whose application session the user repository reports as invalid. Processes with no parsable id,
 * a session of zero or a non-empty suffix are left running. Every decision, including the starting
 * process count, is written to a debug log created for this run.
 */
using System;
using GalraRo.Core.Logging;
using GalraRo.Entidades.Seguranca;
using GalraRo.Integracao.Fenix;
using GalraRo.Regras.Seguranca;
using GalraRo.Repositorios.Seguranca;
using GalraRo.Spring.Data;

namespace GalraRo.FenixWrapper.Servicos
{
    public class FenixWrapperService : IFenixWrapperService
    {
        public void FinalizarFenixWrappersSessoesExpiradas()
        {
            // criando log
            LogMU log = new LogMU($"{nameof(FenixWrapperService)}.{nameof(FinalizarFenixWrappersSessoesExpiradas)}", createInternalMemoryLog: true);
            //get all runningFenixWrapper processes
            var runningFenixWrappersProcesses = FenixWrapperManager._GetAllRunningFenixWrapperProcessIdAndCommandLine();
            log.Debug($"Existem {runningFenixWrappersProcesses.Count} FenixWrapper em execucao");
            // verificando se a sessao do aplicativo de cada runningFenixWrapper processes é invalida e se sim mata os FenixWrapper que estão com sessao invalida
            runningFenixWrappersProcesses.ForEach(fw =>
            {
                FenixWrapperId fenixWrapperId = FenixWrapperManager._GetFenixWrapperIdFromCommandLine(fw.Item2);
                // fenixWrapperId is null when the command line yields no id; the null test must
                // come first or the property reads would throw. A non-empty Suffix is the case the
                // log calls a REST FenixWrapper.
                if (fenixWrapperId is null || fenixWrapperId.SessaoAplicativo == 0 || !(String.IsNullOrEmpty(fenixWrapperId.Suffix)))
                { log.Debug($"FenixWrapper {fenixWrapperId} nao sera finalizado (sessao == 0 ou FenixWrapper do REST)"); return; }

                int sessaoAplicativo = fenixWrapperId.SessaoAplicativo;
                // Each remaining process costs one repository call to validate its session number.
                var valid = DomainBase<Usuario, IUsuarioRepository, IUsuarioRules>.Repository.ValidaSessaoAplicativo(sessaoAplicativo);

                if (!valid)
                {
                    // The process is stopped through an id built from the session number alone,
                    // not through the parsed id.
                    FenixWrapperManager.StopFenixWrapperProcess(new FenixWrapperId(sessaoAplicativo));
                    log.Debug($"Sessao invalida para FenixWrapper {fenixWrapperId}. Finalizado");
                }
                else
                { log.Debug($"Sessao valida para FenixWrapper {fenixWrapperId}"); }
            });
        }
    }
}
