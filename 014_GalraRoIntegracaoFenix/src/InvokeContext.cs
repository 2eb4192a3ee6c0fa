/*
 * Runs calls against a dynamic, COM-backed object obtained from a FenixContext and turns its logs
 * and exception data into accumulated messages or typed exceptions. Each access goes through one
 * dispatcher chosen at construction: either run directly, or queued on the context's action list
 * while the caller waits. Call, Execute and List run a caller delegate, read the object's
 * LogUsuario, LogAviso and Log, and buffer them as user messages, warnings and errors. Failures go
 * through HandleError, which inspects the object's oExcecao. Callers then check the Has* flags or
 * call the Throw*IfExists methods; every call adds its elapsed time to ThreadContext.Current.
 */
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Core.Logging;
using GalraRo.Core.Performance;
using GalraRo.Core.Contexts;
using GalraRo.Data.Pagging;
using GalraRo.Integracao.Fenix.Exceptions;
using GalraRo.Security;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using ObterStackTraceCompleta = GalraRo.Infrastructure.CC.Core.ObterStackTraceCompleta;

namespace GalraRo.Integracao.Fenix
{
    public class InvokeContext : IDisposable
    {
        /// <summary>
        /// Single entry point for every touch of the COM object; it is fixed once in the base
        /// constructor from FenixConfig.UsarSTA.
        /// </summary>
        private Action<Action> _fazerChamadaDllFenix;
        private Action<Action> _fazerChamadaComThreadSTA;
        private Action<Action> _fazerChamadaSemThreadSTA;

        /// <summary>
        /// Starts true; Call clears it whenever useDefaultValue is false, and once false nothing
        /// here sets it back.
        /// </summary>
        public bool SupressErrors { get; set; } = true;

        /// <summary>
        /// The three text buffers stay null until their first message; the Has* properties treat
        /// null and empty alike.
        /// </summary>
        private StringBuilder _errors;
        private List<FenixException> _exceptions;
        private StringBuilder _userMessage;
        private StringBuilder _warnMessage;

        public InvokeContext(FenixContext context)
        {
            // Throws whenever FenixConfig.UsarFenixWrapper is set, so every constructor fails in
            // that mode because the others chain here.
            if (FenixConfig.UsarFenixWrapper)
            {
                throw new Exception("FenixWrapper ativado. InvokeContext nao pode usado");
            }

            Context = context;

            // Queues the work on Context.Actions and blocks on Context.Mre until it is signalled;
            // the Reset after Wait re-arms the event so the next queued call blocks again instead
            // of passing straight through. Context is read when the lambda runs, so replacing the
            // Context property redirects later calls.
            _fazerChamadaComThreadSTA = new Action<Action>(fn =>
                {
                    Context.Actions.Add(fn);
                    Context.Mre.Wait();
                    Context.Mre.Reset();
                });

            // Runs the work on the calling thread, so exceptions surface directly to the caller.
            _fazerChamadaSemThreadSTA = new Action<Action>(fn =>
            {
                fn();
            });

            _fazerChamadaDllFenix = FenixConfig.UsarSTA ? _fazerChamadaComThreadSTA : _fazerChamadaSemThreadSTA;
        }

        /// <summary>
        /// Creates the object by class name through the context, timing the whole step into the
        /// thread's invoke time.
        /// </summary>
        public InvokeContext(FenixContext context, string className, bool cacheInstance = false) : this(context)
        {
            var log = new LogMU("InvokeContext.constructor");
            var elapsedMilliseconds = MeasureExecutionTime.Execute(() =>
            {
                CreateInstance(className, cacheInstance);
                // Only uncached instances are marked as owned, so Dispose releases just those.
                // CreateInstance handles InicializarInstanciaException itself, so this line still
                // runs after such a failure.
                HasCreatedInstance = !cacheInstance;
            });
            ThreadContext.Current.AddInvokeContextTime(elapsedMilliseconds);
        }

        /// <summary>
        /// Wraps an object supplied by the caller; HasCreatedInstance stays false, so Dispose never
        /// releases it.
        /// </summary>
        public InvokeContext(FenixContext context, dynamic dynamicInstance, bool _cacheInstance = false) : this(context)
        {
            DynamicInstance = dynamicInstance;
        }

        public FenixContext Context { get; set; }
        public dynamic DynamicInstance { get; set; }
        public bool HasCreatedInstance { get; set; }
        public bool HasErrors => _errors != null && _errors.Length > 0;
        public bool HasUserMessage => _userMessage != null && _userMessage.Length > 0;
        public bool HasWarn => _warnMessage != null && _warnMessage.Length > 0;
        public ObjectBase Instance { get; set; }

        /// <summary>
        /// Releases the COM reference only when this context created the object and it really is a
        /// COM object. Errors and user messages are cleared, while warnings are kept.
        /// </summary>
        public void Dispose()
        {
            if (HasCreatedInstance && DynamicInstance != null && Marshal.IsComObject(DynamicInstance))
            {
                Marshal.ReleaseComObject(DynamicInstance);
            }

            _errors = null;
            _userMessage = null;

            if (!SupressErrors)
                ThrowErrorsIfExists();
        }

        /// <summary>
        /// Messages that are empty or contain "OleAut" are ignored. Duplicates are found by
        /// substring search over the whole buffer, so a message contained in an earlier, longer one
        /// is also skipped: after "Falha X", adding "Falha" does nothing. With throwException the
        /// message is recorded before the throw, so HasErrors is already true for any catch.
        /// </summary>
        public void AddError(string message, Exception ex = null, bool throwException = false)
        {
            if (string.IsNullOrEmpty(message) || message.Contains("OleAut"))
                return;

            _errors = _errors ?? new StringBuilder();
            if (_errors.ToString().Contains(message))
                return;

            LogError(ex);
            _errors.AppendLine(message);
            if (throwException)
                throw new Exception(message);
        }

        public void AddUserMessage(string message, bool userMessages = true, bool throwException = false) =>
            AddUserMessage(Instance, message, userMessages, throwException);

        /// <summary>
        /// The ObjectBase receives the message before the duplicate check, so it gets it every
        /// time. The buffer and ThreadContext.ErrorMessages receive only new messages. With
        /// throwException it raises a DomainLayerException at Info level after recording.
        /// </summary>
        public void AddUserMessage(ObjectBase instance, string message, bool userMessages = true, bool throwException = false)
        {
            if (!userMessages || string.IsNullOrEmpty(message) || message.Contains("OleAut"))
                return;

            instance?.AddUserMessage(message);

            _userMessage = _userMessage ?? new StringBuilder();
            if (_userMessage.ToString().Contains(message))
                return;

            _userMessage.AppendLine(message);
            ThreadContext.Current?.ErrorMessages.Add(message);
            if (throwException)
                throw new DomainLayerException(message) { Level = ErrorLevel.Info };
        }

        public void AddWarn(string message, bool userMessages = true) =>
            AddWarn(Instance, message, userMessages);

        /// <summary>
        /// Same filtering as AddUserMessage, and the warning also goes to the instance's
        /// user-message list. This method never throws.
        /// </summary>
        public void AddWarn(ObjectBase instance, string message, bool userMessages = true)
        {
            if (!userMessages || string.IsNullOrEmpty(message) || message.Contains("OleAut"))
                return;

            instance?.AddUserMessage(message);
            if (_warnMessage == null)
                _warnMessage = new StringBuilder();

            if (_warnMessage.ToString().Contains(message))
                return;

            _warnMessage.AppendLine(message);
            ThreadContext.Current?.WarnMessages.Add(message);
        }

        /// <summary>
        /// Calls the action on DynamicInstance itself, with no target selector.
        /// </summary>
        public dynamic Call(
            Func<dynamic, object> action,
            bool cleanLogError = true,
            bool useDefaultValue = false,
            dynamic defaultValue = null,
            bool userMessages = true) => Call(action, null, cleanLogError, useDefaultValue, defaultValue, userMessages);

        /// <summary>
        /// The target is DynamicInstance, or whatever obterObjetoAlvo derives from it. With
        /// useDefaultValue, failures are recorded and defaultValue is returned. Otherwise
        /// HandleError may throw a typed exception, or the call returns null when messages were
        /// recorded.
        /// </summary>
        public dynamic Call(
            Func<dynamic, object> action,
            Func<dynamic, object> obterObjetoAlvo,
            bool cleanLogError = true,
            bool useDefaultValue = false,
            dynamic defaultValue = null,
            bool userMessages = true)
        {
            var log = new LogMU("InvokeContext.Call");
            var watchPerformance = new Stopwatch();
            watchPerformance.Start();
            if (SupressErrors && !useDefaultValue)
            {
                SupressErrors = false;
            }

            var methodName = string.Empty;
            try
            {
                methodName = $" - {action.Method.DeclaringType.FullName}";
            }
            catch
            {
                // ignored
            }

            dynamic objetoAlvo = null;
            try
            {
                dynamic result = null;
                Exception excecaoNaChamada = null;
                if(Context == null)
                {
                    throw new Exception($"Impossivel chamar metodos de objetos COM sem um FenixContext associado");
                }
                // The exception is captured inside the delegate and rethrown here because, on the
                // queued path, the delegate runs elsewhere and its exception would never reach
                // this try. The full trace is logged before capture.
                _fazerChamadaDllFenix(() =>
                {
                    try
                    {
                        objetoAlvo = obterObjetoAlvo == null ? DynamicInstance : obterObjetoAlvo(DynamicInstance);
                        result = action(objetoAlvo);
                    }
                    catch (Exception ex)
                    {
                        new LogMU("InvokeContext", "Funcao_Call").Debug(ObterStackTraceCompleta.Obter(ex));
                        excecaoNaChamada = ex;
                    }
                });

                if (excecaoNaChamada != null)
                {
                    throw excecaoNaChamada;
                }

                string userMessage = null;
                string warnMessage = null;
                string errorMessage = null;
                // Reads the logs in a second dispatch, from the same target the action used.
                _fazerChamadaDllFenix(() =>
                {
                    userMessage = objetoAlvo.LogUsuario;
                    warnMessage = objetoAlvo.LogAviso;
                    errorMessage = objetoAlvo.Log;
                });

                // Messages are only recorded here, never thrown, so a call that succeeded still
                // returns its result.
                HandleErrors2(userMessage, warnMessage, errorMessage, userMessages, false);
                return result;
            }
            catch (Exception ex)
            {
                LogHelper.Error<InvokeContext>(ex.Message, ex);
                new LogMU("DATA_INTEGRACAO_FENIX").Error("Erro ao fazer chamada a objeto da DLL Fenix");
                new LogMU("DATA_INTEGRACAO_FENIX").Error(ObterStackTraceCompleta.Obter(ex));
                // HandleError is asked to throw only when no default value is wanted. Example:
                // with useDefaultValue false, no oExcecao and LogUsuario "X", HandleError buffers
                // "X" without throwing, and Call returns null.
                HandleError(ex, objetoAlvo, false, !useDefaultValue);
                if (useDefaultValue) return defaultValue;
                if (!HasUserMessage && !HasErrors && !HasWarn) throw;
                return null;
            }
            finally
            {
                // Clearing runs even after a failure. If the target was never resolved, objetoAlvo
                // is null, and the resulting failure is only logged so it cannot replace the
                // result or the original exception.
                if (cleanLogError)
                {
                    try { _fazerChamadaDllFenix(() => objetoAlvo.LimparLogErro()); }
                    catch (Exception ex)
                    {
                        // Se der erro nao tem o que tratar porque isto eh para garantir a limpeza dos logs da DLL
                        LogHelper.Error<InvokeContext>(ex.Message, ex);
                        new LogMU("HOST_MANAGER").Debug($"Falha ao limpar log de erro de objeto da DLL Fenix");
                        new LogMU("HOST_MANAGER").Debug(ObterStackTraceCompleta.Obter(ex));
                    }
                }

                watchPerformance.Stop();
                ThreadContext.Current.AddInvokeContextTime(watchPerformance.ElapsedMilliseconds);
            }
        }

        /// <summary>
        /// Default-value mode with a null default, so failures yield null instead of an exception.
        /// </summary>
        public dynamic CallWithouException(Func<dynamic, object> action, Func<dynamic, object> funcDynamic = null) =>
            Call(action, funcDynamic, true, true, null, true);

        /// <summary>
        /// With userMessages false, LogUsuario and LogAviso are dropped by AddUserMessage and
        /// AddWarn, while Log errors are still recorded.
        /// </summary>
        public dynamic CallWithoutUserMessages(Func<dynamic, object> action) =>
            Call(action, true, false, null, false);

        /// <summary>
        /// Only user messages are cleared; warnings remain, so GetUserMessage can still return text
        /// afterwards.
        /// </summary>
        public void CleanUserMessage()
        {
            _userMessage = null;
            Instance?.CleanUserMessage();
        }
        public T Execute<T>(Func<dynamic, FenixContext, string> action, bool limparLogErro = true, bool jogarExcecao = true) =>
            Execute<T>(action, null, limparLogErro, jogarExcecao);

        /// <summary>
        /// funcDynamic runs right away on the calling thread, outside the dispatcher and outside
        /// Execute's try, so its exceptions propagate unhandled.
        /// </summary>
        public T Execute<T>(Func<dynamic, FenixContext, string> action, Func<dynamic, dynamic> funcDynamic) =>
            Execute<T>(action, funcDynamic(DynamicInstance));

        /// <summary>
        /// Falls back to DynamicInstance and returns default(T) without any call when no object is
        /// available. When jogarExcecao raises a message in HandleErrors2, the catch below sees it
        /// already buffered and returns default(T), unless the object's oExcecao makes HandleError
        /// throw.
        /// </summary>
        public T Execute<T>(Func<dynamic, FenixContext, string> action, dynamic instance, bool limparLogErro = true, bool jogarExcecao = true)
        {
            var watchPerformance = new Stopwatch();
            watchPerformance.Start();
            LogMU log = new LogMU("InvokeContext.Execute");
            try
            {
                if (Context == null)
                {
                    throw new Exception($"Impossivel chamar metodos de objetos COM sem um FenixContext associado");
                }

                if (instance == null && DynamicInstance != null)
                    instance = DynamicInstance;

                if (instance == null)
                    return default(T);

                if (limparLogErro)
                {
                    _fazerChamadaDllFenix(() => { });
                }

                string json = null;

                string userMessage = null;
                string warnMessage = null;
                string errorMessage = null;

                _fazerChamadaDllFenix(() =>
                {
                    // The return type is set before the action runs, so the JSON it returns
                    // follows FenixConfig.TipoRetornoDados.
                    instance.DefinirTipoRetornoDados(FenixConfig.TipoRetornoDados);
                    json = action(instance, Context);
                });
                _fazerChamadaDllFenix(() =>
                {
                    userMessage = instance.LogUsuario;
                    warnMessage = instance.LogAviso;
                    errorMessage = instance.Log;
                });

                HandleErrors2(userMessage, warnMessage, errorMessage, true, jogarExcecao);

                return DeserializeJson<T>(json);
            }
            catch (Exception ex)
            {
                LogHelper.Error<InvokeContext>(ex.Message, ex);
                HandleError(ex, instance);
                if (!HasUserMessage & !HasErrors & !HasWarn)
                    throw;

                return default(T);
            }
            finally
            {
                watchPerformance.Stop();
                ThreadContext.Current.AddInvokeContextTime(watchPerformance.ElapsedMilliseconds);
            }
        }

        /// <summary>
        /// Returns every recorded error line joined in one string, or null when none were recorded.
        /// </summary>
        public string GetErrors() => HasErrors ? _errors.ToString() : null;

        /// <summary>
        /// User messages come first, then warnings. Each buffer already ends in a newline and
        /// AppendLine adds another, so "A" comes back as "A" followed by two newlines.
        /// </summary>
        public string GetUserMessage()
        {
            var mensagemRetorno = new StringBuilder();
            if (HasUserMessage)
                mensagemRetorno.AppendLine(_userMessage.ToString());
            if (HasWarn)
                mensagemRetorno.AppendLine(_warnMessage.ToString());

            return mensagemRetorno.Length > 0 ? mensagemRetorno.ToString() : null;
        }

        /// <summary>
        /// A page size of 0 means no paging; the nested List then also sends page number 0.
        /// </summary>
        public PageMessage<T> List<T>(Func<dynamic, FenixContext, string> action, Func<dynamic, dynamic> funcDynamic, bool jogarExcecaoRegistroNaoEncontrado) where T : ObjectBase =>
            List<T>(action, DynamicInstance, funcDynamic, 0, 0, jogarExcecaoRegistroNaoEncontrado);

        public PageMessage<T> List<T>(Func<dynamic, FenixContext, string> action, bool jogarExcecaoRegistroNaoEncontrado)
            where T : ObjectBase => List<T>(action, 0, 0, jogarExcecaoRegistroNaoEncontrado);

        public PageMessage<T> List<T>(Func<dynamic, FenixContext, string> action, Func<dynamic, dynamic> funcDynamic, int tamanhoPagina = 0, int pagina = 0, bool jogarExcecaoRegistroNaoEncontrado = true)
            where T : ObjectBase =>
            List<T>(action, DynamicInstance, funcDynamic, tamanhoPagina, pagina, jogarExcecaoRegistroNaoEncontrado);

        /// <summary>
        /// The session context lookup only guards the call; the action still receives this
        /// instance's Context.
        /// </summary>
        public PageMessage<T> List<T>(Func<dynamic, FenixContext, string> action, int tamanhoPagina = 0, int pagina = 0, bool jogarExcecaoRegistroNaoEncontrado = true)
            where T : ObjectBase
        {
            var context = FenixSession.GetCurrent(true);
            if (context == null)
                throw new NullFenixContextException(UsuarioLogado.Current.IdSessao);

            return List<T>(action, DynamicInstance, null, tamanhoPagina, pagina, jogarExcecaoRegistroNaoEncontrado);
        }

        /// <summary>
        /// Gets an uncached instance of the named class from the session context, but the action
        /// still receives this instance's Context.
        /// </summary>
        public PageMessage<T> List<T>(Func<dynamic, FenixContext, string> action, string classe, int tamanhoPagina = 0, int pagina = 0, bool jogarExcecaoRegistroNaoEncontrado = true)
            where T : ObjectBase
        {
            var context = FenixSession.GetCurrent(true);
            if (context == null)
                throw new NullFenixContextException(UsuarioLogado.Current.IdSessao);

            dynamic instance = context.ObterInstancia(classe, false);
            return List<T>(action, instance, null, tamanhoPagina, pagina, jogarExcecaoRegistroNaoEncontrado);
        }

        /// <summary>
        /// Setup, log clearing, the action and the log reads all run in one dispatch, so nothing
        /// else queued on the context can run between them.
        /// </summary>
        public PageMessage<T> List<T>(Func<dynamic, FenixContext, string> action, dynamic instance, Func<dynamic, dynamic> obterObjetoAlvo = null, int tamanhoPagina = 0, int pagina = 0, bool jogarExcecaoRegistroNaoEncontrado = true) where T : ObjectBase
        {
            var watchPerformance = new Stopwatch();
            watchPerformance.Start();
            var log = new LogMU("InvokeContext", "Funcao_PageMessage_List");
            dynamic objetoAlvo = null;
            string json = null;

            string userMessage = null;
            string warnMessage = null;
            string errorMessage = null;
            Exception excecaoNaChamada = null;
            try
            {
                _fazerChamadaDllFenix(() =>
                {
                    try
                    {
                        objetoAlvo = obterObjetoAlvo == null ? instance : obterObjetoAlvo(instance);
                        objetoAlvo.DefinirTipoRetornoDados(FenixConfig.TipoRetornoDados);
                        objetoAlvo.nTamanhoDaPagina = tamanhoPagina;
                        // The page number is forced to 0 when paging is off. Example: size 0 and
                        // page 3 send 0 to the object, while the PageMessage still reports
                        // ActualPage 3.
                        objetoAlvo.nNumeroDaPagina = tamanhoPagina > 0 ? pagina : 0;
                        objetoAlvo.LimparLogErro();
                        json = action(objetoAlvo, Context);
                        userMessage = objetoAlvo.LogUsuario;
                        warnMessage = objetoAlvo.LogAviso;
                        errorMessage = objetoAlvo.Log;
                    }
                    catch (Exception ex)
                    {
                        new LogMU("InvokeContext", "Funcao_List").Debug(ObterStackTraceCompleta.Obter(ex));
                        excecaoNaChamada = ex;
                    }

                });

                if (excecaoNaChamada != null)
                {
                    throw excecaoNaChamada;
                }

                // Messages are recorded without throwing; ListJsonData then copies them onto the
                // first entity.
                HandleErrors2(userMessage, warnMessage, errorMessage, true, false);
                // Returns null for an empty list, so page stays null and List returns null.
                var entities = ListJsonData<T>(json, jogarExcecaoRegistroNaoEncontrado);
                PageMessage<T> page = null;
                if (entities != null)
                {
                    // The total row count comes from the first entity, which carries it for the
                    // whole result.
                    page = new PageMessage<T>()
                    {
                        RowsCount = entities.First().RowsCount,
                        PageSize = tamanhoPagina,
                        ActualPage = pagina,
                        Entities = entities
                    };
                }
                // When the object reports no total, the count of returned entities is used.
                // Example: 5 entities with RowsCount 0 give RowsCount 5.
                if (page != null && ((page == null || page.RowsCount == 0) && page?.Entities != null))
                {
                    page.RowsCount = page.Entities.Count;
                }

                return page;
            }
            catch (DomainLayerException ex)
            {
                log.Error(ObterStackTraceCompleta.Obter(ex));
                throw;
            }
            catch (Exception ex)
            {
                // HandleError may throw a typed exception. Otherwise any recorded error is thrown,
                // the original is rethrown if nothing was recorded, and null is returned when only
                // user messages or warnings exist.
                log.Error(ObterStackTraceCompleta.Obter(ex));
                HandleError(ex, objetoAlvo);
                ThrowErrorsIfExists();
                if(!HasUserMessage && !HasErrors && !HasWarn) throw;
                return null;
            }
            finally
            {
                watchPerformance.Stop();
                ThreadContext.Current.AddInvokeContextTime(watchPerformance.ElapsedMilliseconds);
            }
        }

        /// <summary>
        /// The Read overloads use default-value mode and leave the object's error log uncleared,
        /// except the last overload, where cleanLogError decides.
        /// </summary>
        public dynamic Read(Func<dynamic, object> action) =>
            Call(action, null, false, true, null, true);

        /// <summary>
        /// Binds to the overload without a target selector: cleanLogError false, useDefaultValue
        /// true.
        /// </summary>
        public dynamic Read(Func<dynamic, object> action, dynamic defaultValue) =>
            Call(action, false, true, defaultValue);

        public dynamic Read(Func<dynamic, object> action, Func<dynamic, dynamic> funcDynamic) =>
            Call(action, funcDynamic, false, true, null, true);

        public dynamic Read(Func<dynamic, object> action, Func<dynamic, dynamic> funcDynamic, dynamic defaultValue) =>
            Call(action, funcDynamic, false, true, defaultValue);

        public dynamic Read(Func<dynamic, object> action, Func<dynamic, dynamic> funcDynamic, bool cleanLogError) =>
            Call(action, funcDynamic, cleanLogError, true, null, true);

        public void ThrowErrorsIfExists()
        {
            if (HasErrors)
                throw new Exception(GetErrors());
        }

        /// <summary>
        /// The level is Info if any user message exists and Alerta if there are only warnings.
        /// Without an action, the value passed on is null.
        /// </summary>
        public void ThrowUserMessageIfExists(Func<ITransformable> action = null)
        {
            if (!HasUserMessage && !HasWarn) return;
            var domainData = action?.Invoke();
            throw new DomainLayerException(GetUserMessage(), domainData.TransformIfExistsContextTransformation())
            {
                Level = HasUserMessage ? ErrorLevel.Info : ErrorLevel.Alerta
            };
        }

        public void ThrowUserMessageIfExists<T>(Func<ITransformable> action)
        {
            if (!HasUserMessage && !HasWarn) return;

            // The action is invoked only when there is something to throw.
            ThrowUserMessageIfExists<T>(action.Invoke());
        }

        public void ThrowUserMessageIfExists<T>(ITransformable domainData = null)
        {
            if (!HasUserMessage && !HasWarn) return;
            // The checks run in order: null gives default(T), an exact T instance is used as it
            // is, an enumerable is converted item by item, and anything else is converted as one
            // object. The exact-type check comes first so a T that is itself enumerable is not
            // converted.
            object dataTransform = domainData == null ? (object)default(T) :
                domainData.GetType() == typeof(T) ? domainData :
                domainData is System.Collections.IEnumerable ? (object)((IEnumerable<ITransformable>)domainData).TransformList<T>() :
                domainData.Transform<T>();
            throw new DomainLayerException(GetUserMessage(), dataTransform)
            {
                Level = HasUserMessage ? ErrorLevel.Info : ErrorLevel.Alerta
            };
        }

        /// <summary>
        /// Keeps the parsed exception and logs its exception text when it carries an error message.
        /// </summary>
        private void AddException(FenixException fenixException)
        {
            if (_exceptions == null)
                _exceptions = new List<FenixException>();

            _exceptions.Add(fenixException);
            if (fenixException.PossuiMensagemErro)
                LogError(fenixException.MensagemExcecao);
        }

        /// <summary>
        /// An InicializarInstanciaException is routed through HandleError with the partially
        /// created object, which may throw a typed exception or only record its messages.
        /// </summary>
        private void CreateInstance(string className, bool cacheInstance)
        {
            try
            {
                DynamicInstance = Context.ObterInstancia(className, cacheInstance);
            }
            catch(InicializarInstanciaException ex)
            {
                LogHelper.Error<InvokeContext>(ex.Message, ex);
                HandleError(ex, ex.Instance);
            }
        }

        private static T DeserializeJson<T>(string json)
        {
            // Dates in the JSON are read as day/month/four-digit year.
            const string formatoDataEntradaFenix = "dd/MM/yyyy";
            var dataConverter = new IsoDateTimeConverter { DateTimeFormat = formatoDataEntradaFenix };
            return JsonConvert.DeserializeObject<T>(json, dataConverter);
        }

        /// <summary>
        /// Turns a failure into a typed exception or buffered messages. The object's structured
        /// oExcecao takes priority, and its text logs are the fallback. When throwException is
        /// false, messages are only recorded.
        /// </summary>
        private void HandleError(Exception ex, dynamic instance = null, bool jogarExcecaoRegistroNaoEncontrado = false, bool throwException = true)
        {
            var log = new LogMU("InvokeContext", "HandleError");
            log.Debug("CHAMADO");
            try
            {
                // Tags the exception with session and user data. Failures are ignored, for example
                // a second HandleError on the same exception, where Data.Add rejects the existing
                // key.
                ex.Data.Add("UserMessage", "oidSessaoAplivativo:" + UsuarioLogado.Current.IdSessao + " - Usuario:" + UsuarioLogado.Current.NomeUsuario);
            }
            catch (Exception eex)
            {
                var message = eex.Message;
            }

            dynamic excecao = null;
            FenixException fenixException = null;
            _fazerChamadaDllFenix(() =>
            {
                excecao = instance?.oExcecao;
                // An oExcecao of DBNull counts as no exception.
                fenixException = excecao != null && excecao.GetType() != typeof(DBNull) ?
                    new FenixException(nTipoExcecao: excecao.nTipoExcecao, cMensagem: excecao.cMensagem, cListaChamadas: excecao.cListaChamadas,
                        nNumeroLinha: excecao.nNumeroLinha, cComando: excecao.cComando, cMetodo: excecao.cMetodo)
                    : null;
            });
            if (fenixException != null)
            {
                AddException(fenixException);
                // The checks set precedence: expired session (its message is recorded before
                // SessionExpiredException), then invalid password, then user message, then error
                // message, then the record-not-found flag.
                if (throwException)
                {
                    if (fenixException.SessaoAplicativoExpirada)
                    {
                        AddUserMessage(fenixException.Mensagem);
                        throw new SessionExpiredException();
                    }
                    if (fenixException.SenhaInvalida)
                        throw new AuthenticationFailureException(fenixException.Mensagem);
                    else if (fenixException.PossuiMensagemUsuario)
                        throw new DomainLayerException(fenixException.MensagemUsuario) { ErrorMessage = fenixException.Mensagem };
                    else if (fenixException.PossuiMensagemErro)
                        throw new Exception(fenixException.MensagemErro);
                    else if (jogarExcecaoRegistroNaoEncontrado) ThrowUserMessageIfExists();
                }
                else
                {
                    if (fenixException.PossuiMensagemUsuario) AddUserMessage(fenixException.MensagemUsuario);
                    if (fenixException.PossuiMensagemErro) AddError(fenixException.MensagemErro);
                }

            }
            else
            {
                // Without oExcecao, the object's text logs decide. A null instance yields nulls,
                // which HandleErrors2 ignores.
                string userMessage = null;
                string warnMessage = null;
                string errorMessage = null;
                _fazerChamadaDllFenix(() =>
                {
                    userMessage = instance?.LogUsuario;
                    warnMessage = instance?.LogAviso;
                    errorMessage = instance?.Log;
                });
                HandleErrors2(userMessage, warnMessage, errorMessage);
            }

            // The original exception is rethrown only when nothing at all was recorded, so a
            // recorded message turns the failure into a normal return.
            if (throwException && !HasErrors && !HasWarn && !HasUserMessage) throw ex;
        }

        /// <summary>
        /// The order matters when throwing: a user message throws first, so a warning or error in
        /// the same set is not recorded.
        /// </summary>
        private void HandleErrors2(string userMessage, string warnMessage, string errorMessage, bool userMessages = true, bool throwException = false)
        {
            AddUserMessage(userMessage, userMessages, throwException);
            AddWarn(warnMessage, userMessages);
            AddError(errorMessage, null, throwException);
        }

        /// <summary>
        /// Only when the flag is set does a null or empty JSON string mean no record found.
        /// </summary>
        private List<T> ListJsonData<T>(string json, bool jogarExcecaoRegistroNaoEncontrado = true)
        {
            if(jogarExcecaoRegistroNaoEncontrado && string.IsNullOrEmpty(json))
                throw new RegisterNotFoundException();
            var jsonObject = DeserializeJson<List<T>>(json);
            if (jsonObject == null || jsonObject.Count == 0)
                return null;

            var firstItem = jsonObject.First() as ObjectBase;
            // The combined user-message and warning text is attached to the first entity only.
            if (HasUserMessage || HasWarn)
                firstItem?.AddUserMessage(GetUserMessage());
            return jsonObject;
        }

        private void LogError(Exception ex)
        {
            // Null exceptions and "OleAut" messages are not logged, matching the filters in
            // AddError and AddUserMessage.
            if (ex == null || ex.Message.Contains("OleAut"))
                return;

            LogHelper.Error<InvokeContext>(ex.Message, ex);
        }

        private void LogError(string message, Exception ex = null)
        {
            if (message.Contains("OleAut"))
                return;

            LogHelper.Error<InvokeContext>(message, ex);
        }
    }
}
