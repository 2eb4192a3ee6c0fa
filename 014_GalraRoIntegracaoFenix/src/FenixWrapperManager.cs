/*
 * Starts, finds, pings and stops FenixWrapper.exe helper processes, one per FenixWrapperId, whose
 * text form is passed as the process argument and appended to the pipe names. Started processes
 * are recorded in a process-wide map from id text to process id, which CreateFenixWrapperProcess
 * fills and StopFenixWrapperProcess reads and clears; running processes can also be found by
 * parsing their command lines. Liveness is checked by a PING/PONG exchange over a pair of named
 * pipes using BinaryFormatter, where this side is the client on the request pipe and the server on
 * the response pipe.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using GalraRo.Core;
using GalraRo.Core.Logging;
using GalraRo.Infrastructure.CC.Core;
using GalraRo.Infrastructure.CC.Core.FunctionalUtils;

namespace GalraRo.Integracao.Fenix
{
    public class FenixWrapperManager
    {
        /// <summary>
        /// Keyed by FenixWrapperId.ToString(), so a null and an empty suffix share one key; it
        /// holds only processes started by this process.
        /// </summary>
        static ConcurrentDictionary<string, int> fenixWrappersRunning = new ConcurrentDictionary<string, int>();

        /// <summary>
        /// Cria processo FenixWrapper.exe para a sessão e o sufixo informados
        /// </summary>
        /// <exception cref="Exception">Lançada caso comunicacao com o depurador nao seja bem sucedida</exception>
        public static bool CreateFenixWrapperProcess(FenixWrapperId fenixWrapperId, bool debug = false)
        {
            LogMU log = new LogMU("CreateFenixWrapperProcess");
        
            try
            {
                // Starts the exe directly, and an absolute FenixWrapperExePath is used unchanged
                // by Path.Combine. Returns the new process id without waiting for startup.
                Func<int> start = () =>
                {
                    ProcessStartInfo startInfo = new ProcessStartInfo()
                    {
                        // A relative path is taken from the application's folder.
                        FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FenixConfig.FenixWrapperExePath),
                        Arguments = string.Format("{0}", fenixWrapperId),
                        CreateNoWindow = true,
                        UseShellExecute = false
                    };

                    Process p = Process.Start(startInfo);

                    return p.Id;
                };

                // Asks an external debugger process to start the wrapper and report its process
                // id, over the pipes fenixDebuggerPipeRequest and fenixDebuggerPipeResponse.
                Func<int> startDebugging = () =>
                {
                    NamedPipeClientStream sender = null;
                    NamedPipeServerStream receiver = null;

                    Action resetar_scripts = () =>
                    {
                        /*
                         * Script para resetar a pasta spl, que guarda as classes de modulos fp9, limpando os arquivos fxp
                         */
                        Process cmd = new Process();

                        cmd.StartInfo.FileName = @"cmd.exe";
                        String tools = @"c:\trabalho\ProjetoWeb\tools\scripts\fenix\removerTodosFxp.ps1";

                        cmd.StartInfo.Arguments = "/c powershell -File " + tools;
                        cmd.StartInfo.UseShellExecute = false;
                        cmd.StartInfo.RedirectStandardOutput = true;
                        cmd.StartInfo.CreateNoWindow = true;

                        cmd.Start();
                        cmd.StandardOutput.ReadToEnd();

                        cmd.WaitForExit();
                    };

                    Action fechar_cmd = () =>
                    {
                        foreach (Process cmdprocess in Process.GetProcessesByName("vfp9"))
                        {
                            cmdprocess.Kill();
                        }
                    };

                    // Before the request, all vfp9 processes are killed and the reset script is
                    // run; failures of either are ignored, so the debug start still proceeds.
                    IgnoreException._(fechar_cmd);
                    IgnoreException._(resetar_scripts);

                    try
                    {
                        var binaryFormatter = new BinaryFormatter();

                        sender = new NamedPipeClientStream("fenixDebuggerPipeRequest");
                        // The response server pipe is created before the request is sent, so it
                        // exists when the debugger connects back.
                        receiver = new NamedPipeServerStream("fenixDebuggerPipeResponse");

                        // Connect has no timeout here, so this blocks until the debugger's request
                        // pipe is available.
                        sender.Connect();
                        
                        binaryFormatter.Serialize(sender,
                            new FenixDebuggerMessageRequest
                            {
                                Action =
                                    FenixDebuggerMessageRequestAction.START_FENIX_WRAPPER_FOR_DEBUG,
                                FenixWrapperExePath = FenixConfig.FenixWrapperExePath,
                                SessionId = fenixWrapperId.SessaoAplicativo,
                                Suffix = fenixWrapperId.Suffix
                            });

                        receiver.WaitForConnection();

                        var response = (FenixDebuggerMessageResponse) binaryFormatter.Deserialize(receiver);

                        // An error reply becomes an exception carrying the remote exception type
                        // and stack trace; the finally block disposes both pipes in every case.
                        if (response.Status == FenixDebuggerMessageResponseStatus.ERROR)
                        {
                            throw new Exception(string.Format(
                                "Falha ao iniciar FenixWrapper {0}. Tipo da excecao: {1} Stack trace: {2}",
                                fenixWrapperId,
                                response.ExceptionType, response.StackTrace));

                        }
                        else return response.ProcessId.Value;
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                    finally
                    {
                        sender?.Dispose();
                        receiver?.Dispose();
                    }
                };

                // The debugger path is taken only when debug is true and the id is session 0 with
                // no suffix; every other id starts the exe directly.
                Func<bool> reservado = () => fenixWrapperId.SessaoAplicativo == 0 && String.IsNullOrEmpty(fenixWrapperId.Suffix);

                int pid = (debug && reservado()) ? startDebugging() : start();
                
                // A pid already recorded for the same id text is replaced, without stopping that
                // older process.
                if (fenixWrappersRunning.ContainsKey(fenixWrapperId.ToString()))
                {
                    int _;
                    fenixWrappersRunning.TryRemove(fenixWrapperId.ToString(), out _);
                }

                fenixWrappersRunning.TryAdd(fenixWrapperId.ToString(), pid);

                // Waits up to about 3 seconds for the wrapper to answer the ping; a false return
                // still keeps the pid recorded.
                if (!_NamedPipeIsAlive(fenixWrapperId, 3000))
                {
                    log.Warn(String.Format("Apos 3 segundos o FenixWrapper {0} nao respondeu", fenixWrapperId));
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                log.Error(String.Format("Falha ao criar FenixWrapper {0}", fenixWrapperId));
                log.Error(ObterStackTraceCompleta.Obter(ex));
                throw;
            }
        }

        public static void StopFenixWrapperProcess(FenixWrapperId fenixWrapperId)
        {
            LogMU log = new LogMU("StopFenixWrapperProcess");
            
            try
            {
                // Only processes recorded by CreateFenixWrapperProcess are stopped; an unknown id
                // does nothing.
                bool hasProcessId = fenixWrappersRunning.TryGetValue(fenixWrapperId.ToString(), out var processId);

                if (hasProcessId)
                {
                    // GetProcessById throws when the process has already exited; the error is
                    // logged and swallowed, and the map entry then stays in place.
                    Process.GetProcessById(processId).Kill();

                    int _;
                    fenixWrappersRunning.TryRemove(fenixWrapperId.ToString(), out _);
                }                                
            }
            catch (Exception ex)
            {
                log.Error(String.Format("Falha ao parar FenixWrapper {0}", fenixWrapperId));
                log.Error(ObterStackTraceCompleta.Obter(ex));
            }
        }

        public static FenixWrapperId _GetFenixWrapperIdFromCommandLine(string commandLine)
        {
            // Reads the number after FenixWrapper.exe (with an optional closing quote), ignoring
            // case. When nothing matches, the group value is empty and Convert.ToInt32 fails on
            // it.
            Func<int?> getSessaoAplicativo = () =>
                new Regex(@".*\\FenixWrapper.exe""? ([-]?[0-9]+)", RegexOptions.IgnoreCase).Match(commandLine).Groups[1]
                    ?.Value
                    .Pipe(Convert.ToInt32);
            
            // The suffix is taken only when it has GUID shape 8-4-4-4-12 after the underscore;
            // otherwise the group value is an empty string.
            Func<string> getSuffix = () =>
                new Regex(@".*\\FenixWrapper.exe""? [-]?[0-9]+_(\w{8}-\w{4}-\w{4}-\w{4}-\w{12})",
                        RegexOptions.IgnoreCase)
                    .Match(commandLine).Groups[1]?.Value;


            int? sessaoAplicativo = IgnoreException._(getSessaoAplicativo);
            string suffix = IgnoreException._(getSuffix);

            // An id is built only when a session number came back; otherwise the command line
            // yields null.
            return sessaoAplicativo.HasValue
                ? new FenixWrapperId(sessaoAplicativo.Value, suffix)
                : null;
        }

        /// <summary>
        /// Pairs each process named FenixWrapper with its command line, whichever program started
        /// it.
        /// </summary>
        public static List<(int, string)> _GetAllRunningFenixWrapperProcessIdAndCommandLine() =>
            Process.GetProcessesByName("FenixWrapper")
                .Select(p => (p.Id, p.GetCommandLine()))
                .ToList();

        /// <summary>
        /// Scans running processes rather than the map, so it also finds wrappers started
        /// elsewhere; command lines that cannot be parsed are skipped.
        /// </summary>
        public static List<int> _GetProcessesIdsFromSessaoAplicativo(int sessaoAplicativo, string suffix = null)
        {
            var result = new List<int>();

            var runningProcesses = _GetAllRunningFenixWrapperProcessIdAndCommandLine();

            foreach (var (processId, commandLine) in runningProcesses)
            {
                var id = _GetFenixWrapperIdFromCommandLine(commandLine);

                if (id is null) continue;

                if (id.SessaoAplicativo == sessaoAplicativo)
                {
                    // A null suffix matches any suffix for the session. A given suffix must match
                    // exactly, so an empty string matches ids whose suffix was not found.
                    if (suffix is null)
                        result.Add(processId);
                    else if (id.Suffix == suffix)
                        result.Add(processId);
                }
            }

            return result;
        }


        public static bool ThereIsFenixWrapperRunning2(FenixWrapperId fenixWrapperId)
        {
            return _NamedPipeIsAlive(fenixWrapperId, FenixConfig.TimeoutVerificacaoNamedPipeEstaAtivo);
        }

        /// <summary>
        /// Repeats the ping exchange until a PONG arrives or the attempts run out. The attempt
        /// count is timeout / 10: for 3000 that is 300, and because the counter is compared only
        /// after it reaches that value, up to 301 failed attempts happen before false is returned.
        /// A timeout under 10 allows one attempt.
        /// </summary>
        public static bool _NamedPipeIsAlive(FenixWrapperId fenixWrapperId, int timeout)
        {
            //o processo precisa de pelo menos 2,8 segundos para inicializar, e mais uns milisegundos para criar os NamedPipeServer iniciais (antes da alteracao pra gerar um novo sob demanda)
            int timeToWaitInMilisecondsPerLoop = 10;
            var loops = timeout / timeToWaitInMilisecondsPerLoop;

            int currentLoop = 0;
            bool wanderingExceptionsHadOccoured = false, ret = false;
            do
            {
                NamedPipeClientStream sender = null;
                NamedPipeServerStream receiver = null;

                try
                {
                    sender =
                        new NamedPipeClientStream(string.Format("fenixPipeRequest-{0}", fenixWrapperId));
                    receiver = new NamedPipeServerStream(string.Format("fenixPipeResponse-{0}", fenixWrapperId));
                    var binaryFormatter = new BinaryFormatter();


                    // Each attempt waits at most 10 ms for the wrapper's request pipe. This is the
                    // only wait in a loop, so a retry after an IOException starts at once.
                    sender.Connect(timeToWaitInMilisecondsPerLoop);

                    binaryFormatter.Serialize(sender,
                        new FenixWrapperMessageRequest { Action = FenixWrapperMessageRequestAction.PING });

                    // After sending, this side waits with no timeout for the wrapper to connect to
                    // the response pipe.
                    receiver.WaitForConnection();
                    var response = (FenixWrapperMessageResponse)binaryFormatter.Deserialize(receiver);
                    // Only a string result equal to PONG counts as alive.
                    ret = response.Result is string && (response.Result as string) == "PONG";
                }
                catch (TimeoutException)
                {
                    /*
                     * O processo nao foi iniciado na Sessao correspondente, ou inicializou um inicializacao anterior.
                     *
                     * A variavel wanderingExceptionsHadOccoured guarda isso. Se aconteceu, retorna falso. 
                     */
                    if (currentLoop == loops)
                    {
                        // Reached when the last allowed attempt also timed out, which ends the
                        // loop with false.
                        wanderingExceptionsHadOccoured = true;
                    }
                    else
                    {
                        currentLoop = currentLoop + 1;

                        sender?.Dispose();
                        receiver?.Dispose();
                    }
                }
                catch (IOException)
                {
                    // An IOException, such as a broken pipe or a response pipe name already in
                    // use, is retried and counted like a timeout.
                    ret = false;

                    if (currentLoop == loops)
                    {
                        wanderingExceptionsHadOccoured = true;
                    }
                    else
                    {
                        currentLoop = currentLoop + 1;
                    }
                }
                finally
                {
                    sender?.Dispose();
                    receiver?.Dispose();
                }

            } while (ret == false && wanderingExceptionsHadOccoured == false);

            return ret;
        }
    }
}
