/*
 * Drives a separate wrapper process over named pipes. Each public call opens a client pipe named
 * after FenixWrapperId to send one BinaryFormatter-serialized request, and creates a server pipe
 * that the wrapper connects back to with the response. Both pipes are torn down after that single
 * exchange. Objects in that process are addressed either by class name (stateful instances) or by
 * a Guid reference (session instances, or results stored in session when T is Guid).
 * ProcessAndGetResult turns every response status into a ResultadoOperacao carrying the wrapper's
 * logs, while the constructor usually starts the session and Dispose finishes it.
 */
using GalraRo.Core;
using GalraRo.Core.Contexts;
using GalraRo.Core.Exceptions;
using GalraRo.Core.Logging;
using GalraRo.Security;
using GalraRo.Data.Pagging;
using GalraRo.Infrastructure.CC.Core;
using GalraRo.Infrastructure.CC.Core.FunctionalUtils;
using LocalizacaoEmChamada = GalraRo.Infrastructure.CC.Core.LocalizacaoEmChamada;
using GalraRo.Infrastructure.Data.Integracao.Fenix.Exceptions;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Pipes;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Principal;

namespace GalraRo.Integracao.Fenix
{
    /// <summary>
    /// Each instance is bound to one FenixWrapperId and one SessaoAplicativo, both fixed in the
    /// constructor, and every request carries SessaoAplicativo. Disposing the instance sends
    /// FINISH_SESSION, so a using block brackets the START_SESSION sent at construction.
    /// </summary>
    public class InvokeContext2 : IDisposable
    {
        public int SessaoAplicativo { get; set; }
        /// <summary>
        /// Forms the suffix of both pipe names, as in fenixPipeRequest-{id}, so it selects which
        /// wrapper process receives the calls. It is built from the session number and an optional
        /// suffix.
        /// </summary>
        public FenixWrapperId FenixWrapperId { get; set; }
        public string ConnectionString { get; set; }
        /// <summary>
        /// Milliseconds passed to NamedPipeClientStream.Connect on the request pipe. The
        /// constructor sets it to 6000.
        /// </summary>
        public int Timeout { get; set; }
        /// <summary>
        /// Debug logger for the one-line call trace written after each call when
        /// FenixConfig.LogarChamadas is on.
        /// </summary>
        LogMU LogChamadaDll { get; set; }
        /// <summary>
        /// A null connectionString falls back to FenixConfig.ConnectionString, the value sent by
        /// CreateStatefulInstance, CreateSessionInstance, SetProperty and the paged call. With
        /// createIfNotExists, a wrapper process is spawned only when none is running for this id.
        /// </summary>
        public InvokeContext2(int sessaoAplicativo, string connectionString = null, bool startSession = true, string fenixWrapperIdSuffix = null, bool createIfNotExists = false)
        {
            this.SessaoAplicativo = sessaoAplicativo;
            this.ConnectionString = connectionString ?? FenixConfig.ConnectionString;
            this.FenixWrapperId = new FenixWrapperId(sessaoAplicativo, fenixWrapperIdSuffix);
            if (createIfNotExists && !FenixWrapperManager.ThereIsFenixWrapperRunning2(this.FenixWrapperId))
                FenixWrapperManager.CreateFenixWrapperProcess(this.FenixWrapperId, debug: FenixConfig.Debug);
            // Timeout must be assigned before StartSession below, because StartSession connects
            // with it. If these lines were moved after that call, the first connect would run with
            // a timeout of 0 ms.
            this.Timeout = 6000;
            this.LogChamadaDll = new LogMU("CHAMADA_DLL_FENIX");
            // StartSession reports its outcome as a ResultadoOperacao, which the constructor
            // discards, so a failed start is not visible here. Pass startSession false to call
            // StartSession yourself and check its result.
            if (startSession)
                this.StartSession();
        }

        /// <summary>
        /// Builds a context for the current user's wrapper id and makes sure the wrapper process
        /// exists before the constructor's StartSession tries to connect to it.
        /// </summary>
        public static InvokeContext2 GetForCurrentUser()
        {
            var fenixWrapperId = FenixWrapperId.GetForCurrentUser();
            
            // Session 0 with no suffix gives no usable wrapper id, so this throws instead of
            // returning a context. Session 0 with a suffix, or any nonzero session, goes through.
            if (fenixWrapperId.SessaoAplicativo == 0 && string.IsNullOrEmpty(fenixWrapperId.Suffix))
                throw new FenixWrapperSessao0SemIDRequisicaoException();
            if (!FenixWrapperManager.ThereIsFenixWrapperRunning2(fenixWrapperId))
                FenixWrapperManager.CreateFenixWrapperProcess(fenixWrapperId, debug: FenixConfig.Debug);

            // createIfNotExists stays false because the process was ensured just above.
            // startSession is true, so the returned context has already sent START_SESSION.
            return new InvokeContext2(fenixWrapperId.SessaoAplicativo, null, true, fenixWrapperId.Suffix);
        }

        /// <summary>
        /// Asks the wrapper to create an instance of className, replacing any existing one, which
        /// later calls address by that class name; then its return-data type is set. Unlike most
        /// calls here, exceptions from the pipes or from deserialization are rethrown rather than
        /// returned as ErroDesconhecido.
        /// </summary>
        public ResultadoOperacao<bool> CreateStatefulInstance(string className, bool definirStringConexao = true, bool inicializar = true, bool computarTempoChamada = true)
        {
            LogMU log = new LogMU("InvokeContext2","CreateStatefulInstance");
            NamedPipeClientStream requestPipe = null;
            NamedPipeServerStream responsePipe = null;
            // The first stopwatch runs from here until the finally block, so it includes pipe
            // connect time and the follow-up DefinirTipoRetornoDados call. The second starts only
            // once the request pipe is connected and stops when the response has been read.
            Stopwatch stwWithoutConnectionTime = new Stopwatch();
            stwWithoutConnectionTime.Start();
            Stopwatch stwConnectionTime = new Stopwatch();
            try
            {
                // The request pipe is a client of a server that the wrapper hosts. The response
                // pipe is a server that this process hosts and the wrapper connects back to. Both
                // names end in the same FenixWrapperId.
                requestPipe = new NamedPipeClientStream($"fenixPipeRequest-{this.FenixWrapperId}");
                responsePipe = new NamedPipeServerStream($"fenixPipeResponse-{this.FenixWrapperId}");
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                // Connect throws TimeoutException after Timeout ms if the wrapper is not
                // listening. In this method that exception leaves through the rethrow below.
                requestPipe.Connect(Timeout);
                stwConnectionTime.Start();
                binaryFormatter.Serialize(requestPipe, new FenixWrapperMessageRequest() { Action = FenixWrapperMessageRequestAction.CREATE_STATEFUL_INSTANCE_REPLACE_EXISTING, ClassNameOrUUIDReference = className, DefinirStringConexao = definirStringConexao, Inicializar = inicializar, ConnectionString = this.ConnectionString, SessaoAplicativo = this.SessaoAplicativo });
                // Blocks until the wrapper opens the response pipe. This wait is not bounded by
                // Timeout.
                responsePipe.WaitForConnection();
                FenixWrapperMessageResponse ret = (FenixWrapperMessageResponse)binaryFormatter.Deserialize(responsePipe);
                stwConnectionTime.Stop();
                // Both pipes are disposed as soon as the reply is read, so the names are free
                // before the nested CallInstanceMethod below opens its own pair. With the default
                // of one server instance, a second NamedPipeServerStream with the same name would
                // fail while this one is open. The finally block disposes them again, which
                // Stream.Dispose tolerates.
                requestPipe.Dispose();
                responsePipe.Dispose();
                // Runs before the creation result is examined, so it is attempted even when
                // creation failed, and its own result is ignored. computarTempoChamada false stops
                // it from adding its own times. Its duration, including the LimparLogErro call it
                // makes by default, still counts in the outer first stopwatch.
                CallInstanceMethod(className, "DefinirTipoRetornoDados",
                        new object[] { FenixConfig.TipoRetornoDados }, inicializar: true, computarTempoChamada: false);
                if (FenixConfig.LogarChamadas)
                {
                    LogChamadaDll.Debug(LocalizacaoEmChamada.ObterLocalizacaoEmChamada._() + " " + UsuarioLogado.RequestId + " "+ nameof(CreateStatefulInstance)+" " + className);
                }
                // The creation response, not the DefinirTipoRetornoDados response, decides the
                // value returned.
                return ProcessAndGetResult<bool>(ret, nameof(CreateStatefulInstance),null, className);
            }
            catch (Exception)
            {
                // Rethrows unchanged; the finally block still disposes the pipes and records the
                // times.
                throw;
            }
            finally
            {
                requestPipe?.Dispose();
                responsePipe?.Dispose();
                stwWithoutConnectionTime.Stop();
                // With computarTempoChamada false nothing is recorded. Nested helper calls pass
                // false so their time is not counted twice under "A" and "B".
                if (computarTempoChamada)
                {
                    ThreadContext.Current.AddInvokeContext2Time(stwWithoutConnectionTime.ElapsedMilliseconds, "A");
                    ThreadContext.Current.AddInvokeContext2Time(stwConnectionTime.ElapsedMilliseconds, "B");
                }
            }
        }

        /// <summary>
        /// Creates an instance held in the wrapper's session and returns the Guid the wrapper
        /// assigns to it. Later calls pass that Guid instead of a class name. Pipe and
        /// serialization errors are rethrown.
        /// </summary>
        public ResultadoOperacao<Guid> CreateSessionInstance(string className, bool definirStringConexao = true, bool inicializar = true, bool computarTempoChamada = true)
        {
            NamedPipeClientStream requestPipe = null;
            NamedPipeServerStream responsePipe = null;
            Stopwatch stwWithoutConnectionTime = new Stopwatch();
            stwWithoutConnectionTime.Start();
            Stopwatch stwConnectionTime = new Stopwatch();
            try
            {
                requestPipe = new NamedPipeClientStream($"fenixPipeRequest-{this.FenixWrapperId}");
                responsePipe = new NamedPipeServerStream($"fenixPipeResponse-{this.FenixWrapperId}");
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                requestPipe.Connect(Timeout);
                stwConnectionTime.Start();
                binaryFormatter.Serialize(requestPipe, new FenixWrapperMessageRequest() { Action = FenixWrapperMessageRequestAction.CREATE_SESSION_INSTANCE, ClassNameOrUUIDReference = className, DefinirStringConexao = definirStringConexao, Inicializar = inicializar, ConnectionString = this.ConnectionString, SessaoAplicativo = this.SessaoAplicativo });
                responsePipe.WaitForConnection();
                FenixWrapperMessageResponse ret = (FenixWrapperMessageResponse)binaryFormatter.Deserialize(responsePipe);
                stwConnectionTime.Stop();
                requestPipe.Dispose();
                responsePipe.Dispose();

                // The result is processed before the follow-up call because the Guid it carries is
                // that call's target. CreateStatefulInstance, by contrast, can address its
                // instance by class name.
                var result = ProcessAndGetResult<Guid>(ret, nameof(CreateSessionInstance), null, className);

                // The follow-up call reaches the new instance through the Guid overload of
                // CallInstanceMethod, which sends the Guid's string form.
                CallInstanceMethod(result.Resultado(), "DefinirTipoRetornoDados", 
                    new object[] { FenixConfig.TipoRetornoDados }, inicializar: true, computarTempoChamada: false);

                if (FenixConfig.LogarChamadas)
                {
                    LogChamadaDll.Debug($"{LocalizacaoEmChamada.ObterLocalizacaoEmChamada._()} {UsuarioLogado.RequestId} {nameof(CreateSessionInstance)} {className} REF {result.ResultadoSeguro(true,true)}");
                }
                return result;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                requestPipe?.Dispose();
                responsePipe?.Dispose();
                stwWithoutConnectionTime.Stop();
                if (computarTempoChamada)
                {
                    ThreadContext.Current.AddInvokeContext2Time(stwWithoutConnectionTime.ElapsedMilliseconds, "A");
                    ThreadContext.Current.AddInvokeContext2Time(stwConnectionTime.ElapsedMilliseconds, "B");
                }
            }
        }

        /// <summary>
        /// Invokes methodName on the instance named by a class name or Guid reference, following
        /// chainExpression when one is given, and converts the reply through _CastResult. Failures
        /// of every kind, including cast errors raised while processing, come back as
        /// ErroDesconhecido instead of being thrown.
        /// </summary>
        public ResultadoOperacao<T> CallInstanceMethod<T>(string classNameOrObjectUUID, string methodName, object[] parameters = null, string chainExpression = null, bool definirStringConexao = true, bool inicializar = true, bool limparLogsDll = true, bool computarTempoChamada= true)
        {
            Stopwatch stwWithoutConnectionTime = new Stopwatch();
            stwWithoutConnectionTime.Start();
            Stopwatch stwConnectionTime = new Stopwatch();
            // Asking for Guid sets StoreResultInSession, so the wrapper keeps the returned object
            // in its session and sends back a reference. That Guid can then be passed as
            // classNameOrObjectUUID in later calls.
            bool desejaResultadoSessao = typeof(T) == typeof(Guid);
            NamedPipeClientStream requestPipe = null;
            NamedPipeServerStream responsePipe = null;
            // A null parameters becomes an empty array, so the wrapper always receives an array
            // for this action.
            parameters = parameters ?? new object[0];
            try
            {
                requestPipe = new NamedPipeClientStream($"fenixPipeRequest-{this.FenixWrapperId}");
                responsePipe = new NamedPipeServerStream($"fenixPipeResponse-{this.FenixWrapperId}");
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                requestPipe.Connect(Timeout);
                stwConnectionTime.Start();
                binaryFormatter.Serialize(requestPipe, new FenixWrapperMessageRequest() { Action = FenixWrapperMessageRequestAction.CALL_INSTANCE_METHOD, ClassNameOrUUIDReference = classNameOrObjectUUID, MethodOrPropertyName = methodName, Parameters = parameters, ChainExpression = chainExpression, DefinirStringConexao = definirStringConexao, Inicializar = inicializar, StoreResultInSession = desejaResultadoSessao, SessaoAplicativo = this.SessaoAplicativo });
                responsePipe.WaitForConnection();
                FenixWrapperMessageResponse response = (FenixWrapperMessageResponse)binaryFormatter.Deserialize(responsePipe);
                stwConnectionTime.Stop();
                requestPipe.Dispose();
                responsePipe.Dispose();

                // Passing _CastResult as the processor means a type mismatch throws instead of
                // falling back to default(T). The catch below turns that into ErroDesconhecido.
                var result = ProcessAndGetResult<T>(response, nameof(CallInstanceMethod), chainExpression, classNameOrObjectUUID,methodName, null, (x) => this._CastResult<T>(x));
                if (FenixConfig.LogarChamadas)
                {
                    string str = LocalizacaoEmChamada.ObterLocalizacaoEmChamada._() + " " + UsuarioLogado.RequestId + " " + nameof(CallInstanceMethod) + " " + classNameOrObjectUUID + " " + chainExpression + " " + methodName;
                    if (desejaResultadoSessao)
                    {
                        str += $" REF {result.ResultadoSeguro(true, true)}";
                    }
                    LogChamadaDll.Debug(str);
                }
                return result;
            }
            catch (Exception e)
            {
                // Any exception, such as a Connect timeout or a cast failure, becomes
                // ErroDesconhecido. The finally block still runs the log cleanup and timing.
                return ResultadoOperacao<T>.ErroDesconhecido(e);
            }
            finally
            {
                requestPipe?.Dispose();
                responsePipe?.Dispose();
                
                // Clears the target's error log in the wrapper after every call, including failed
                // ones. The nested call passes limparLogsDll false so it does not clean up after
                // itself and recurse, plus inicializar false and no timing. Any exception from it
                // is swallowed by IgnoreException. It runs before the first stopwatch stops, so
                // its duration is included in "A".
                if (limparLogsDll)
                {
                    IgnoreException._(()=> this.CallInstanceMethod<object>(classNameOrObjectUUID, "LimparLogErro", null, chainExpression, inicializar:false, limparLogsDll:false, computarTempoChamada: false)._(true, true));
                }

                stwWithoutConnectionTime.Stop();
                if (computarTempoChamada)
                {
                    ThreadContext.Current.AddInvokeContext2Time(stwWithoutConnectionTime.ElapsedMilliseconds, "A");
                    ThreadContext.Current.AddInvokeContext2Time(stwConnectionTime.ElapsedMilliseconds, "B");
                }
            }
        }

        /// <summary>
        /// Untyped shortcut with T = object. No session storage is requested, and _CastResult hands
        /// the value back as received.
        /// </summary>
        public ResultadoOperacao<object> CallInstanceMethod(string classNameOrObjectUUID, string methodName, object[] parameters = null, string chainExpression = null, bool definirStringConexao = true, bool inicializar = true, bool limparLogsDll = true, bool computarTempoChamada = true)
        {
            return CallInstanceMethod<object>(classNameOrObjectUUID, methodName, parameters, chainExpression, definirStringConexao, inicializar, limparLogsDll, computarTempoChamada);
        }

        /// <summary>
        /// The Guid overloads forward the reference as its string form, which is what
        /// ClassNameOrUUIDReference carries.
        /// </summary>
        public ResultadoOperacao<T> CallInstanceMethod<T>(Guid objectUUID, string methodName, object[] parameters = null, string chainExpression = null, bool definirStringConexao = true, bool inicializar = true, bool limparLogsDll = true, bool computarTempoChamada = true)
        {
            return CallInstanceMethod<T>(objectUUID.ToString(), methodName, parameters, chainExpression, definirStringConexao,inicializar, limparLogsDll, computarTempoChamada);
        }
        public ResultadoOperacao<object> CallInstanceMethod(Guid objectUUID, string methodName, object[] parameters = null, string chainExpression = null, bool definirStringConexao = true, bool inicializar = true, bool limparLogsDll = true, bool computarTempoChamada = true)
        {
            return CallInstanceMethod<object>(objectUUID.ToString(), methodName, parameters, chainExpression, definirStringConexao, inicializar, limparLogsDll, computarTempoChamada);
        }

        /// <summary>
        /// Converts a boxed wrapper value to T, bridging only int and double. Null gives
        /// default(T): 0 for int, null for reference types. A boxed int with T double becomes, say,
        /// 5.0. A boxed double with T int goes through Convert.ToInt32, which rounds ties to even
        /// (2.5 gives 2, 3.5 gives 4) and throws OverflowException outside the int range. Any other
        /// mismatch, such as a boxed long for T int, throws InvalidCastException at the final cast.
        /// </summary>
        public T _CastResult<T>(object result)
        {
            Func<bool> IsValidToCast =() => (result is int? && typeof(T) == typeof(double));
            Func<bool> IsValidToCasnt = () => (result is double? && typeof(T) == typeof(int));

            Func<double> CastToDouble = () => (result as int?).Pipe(n => Convert.ToDouble(n.GetValueOrDefault()));
            Func<int> CastToInt = () => (result as double?).Pipe(n => Convert.ToInt32(n.GetValueOrDefault()));

            return result == null
                ? default(T)
                : IsValidToCast() ? (T)(object)CastToDouble()
                : IsValidToCasnt() ? (T)(object)CastToInt()
                : (T)result;

        }

        /// <summary>
        /// Assigns value to propertyName on the target, sent as a one-element Parameters array. The
        /// reply is read as bool with the lenient default cast, so a null or non-bool result
        /// becomes false rather than an error. Errors come back as ErroDesconhecido, and the
        /// target's error log is cleared afterwards, as in CallInstanceMethod.
        /// </summary>
        public ResultadoOperacao<bool> SetProperty(string classNameOrObjectUUID, string propertyName, object value, string chainExpression=null, bool definirStringConexao=true, bool inicializar=true, bool limparLogsDll = true, bool computarTempoChamada = true)
        {
            NamedPipeClientStream requestPipe = null;
            NamedPipeServerStream responsePipe = null;
            Stopwatch stwWithoutConnectionTime = new Stopwatch();
            stwWithoutConnectionTime.Start();

            Stopwatch stwConnectionTime = new Stopwatch();
            try
            {
                requestPipe = new NamedPipeClientStream($"fenixPipeRequest-{this.FenixWrapperId}");
                responsePipe = new NamedPipeServerStream($"fenixPipeResponse-{this.FenixWrapperId}");
                
                BinaryFormatter binaryFormatter = new BinaryFormatter();

                requestPipe.Connect(Timeout);
                stwConnectionTime.Start();
                binaryFormatter.Serialize(requestPipe, new FenixWrapperMessageRequest() { Action = FenixWrapperMessageRequestAction.SET_PROPERTY, ClassNameOrUUIDReference = classNameOrObjectUUID, MethodOrPropertyName = propertyName, Parameters = new object[] { value }, ChainExpression = chainExpression, DefinirStringConexao = definirStringConexao, Inicializar = inicializar, ConnectionString = this.ConnectionString, SessaoAplicativo = this.SessaoAplicativo });
                responsePipe.WaitForConnection();
                FenixWrapperMessageResponse ret = (FenixWrapperMessageResponse)binaryFormatter.Deserialize(responsePipe);
                stwConnectionTime.Stop();
                requestPipe.Dispose();
                responsePipe.Dispose();
                var result = ProcessAndGetResult<bool>(ret, nameof(SetProperty), chainExpression, classNameOrObjectUUID,null, propertyName);
                
                if (FenixConfig.LogarChamadas)
                {
                    LogChamadaDll.Debug(LocalizacaoEmChamada.ObterLocalizacaoEmChamada._() + " " + UsuarioLogado.RequestId + " " + nameof(SetProperty) + " " + classNameOrObjectUUID + " " + chainExpression + " " + propertyName);
                }
                return result;
            }
            catch (Exception e)
            {
                return ResultadoOperacao<bool>.ErroDesconhecido(e);
            }
            finally
            {
                requestPipe?.Dispose();
                responsePipe?.Dispose();
                if (limparLogsDll)
                {
                    IgnoreException._(() => this.CallInstanceMethod<object>(classNameOrObjectUUID, "LimparLogErro", null, chainExpression, inicializar: false, limparLogsDll: false, computarTempoChamada: false)._(true, true));
                }

                stwWithoutConnectionTime.Stop();
                if (computarTempoChamada)
                {
                    ThreadContext.Current.AddInvokeContext2Time(stwWithoutConnectionTime.ElapsedMilliseconds, "A");
                    ThreadContext.Current.AddInvokeContext2Time(stwConnectionTime.ElapsedMilliseconds, "B");
                }
            }
        }
        /// <summary>
        /// This overload has no limparLogsDll parameter and always clears the target's error log.
        /// </summary>
        public ResultadoOperacao<bool> SetProperty(Guid objectUUID, string propertyName, object value, string chainExpression = null, bool definirStringConexao = true, bool inicializar = true, bool computarTempoChamada=true)
        {
            return this.SetProperty(objectUUID.ToString(), propertyName, value, chainExpression, definirStringConexao, inicializar, limparLogsDll:true, computarTempoChamada: computarTempoChamada);
        }

        /// <summary>
        /// Reads propertyName through _CastResult; T = Guid means store in session, as in
        /// CallInstanceMethod. The request does not set ConnectionString, DefinirStringConexao or
        /// Inicializar, and no LimparLogErro call follows.
        /// </summary>
        public ResultadoOperacao<T> GetProperty<T>(string classNameOrObjectUUID, string propertyName, string chainExpression = null, bool computarTempoChamada = true)
        {
            NamedPipeClientStream requestPipe = null;
            NamedPipeServerStream responsePipe = null;
            Stopwatch stwWithoutConnectionTime = new Stopwatch();
            stwWithoutConnectionTime.Start();
            Stopwatch stwConnectionTime = new Stopwatch();
            try
            {
                bool desejaResultadoSessao = typeof(T) == typeof(Guid);
                requestPipe = new NamedPipeClientStream($"fenixPipeRequest-{this.FenixWrapperId}");
                responsePipe = new NamedPipeServerStream($"fenixPipeResponse-{this.FenixWrapperId}");
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                requestPipe.Connect(Timeout);
                stwConnectionTime.Start();
                // Parameters is sent as null here, while CallInstanceMethod always sends an array.
                binaryFormatter.Serialize(requestPipe, new FenixWrapperMessageRequest() { Action = FenixWrapperMessageRequestAction.GET_PROPERTY, ClassNameOrUUIDReference = classNameOrObjectUUID, MethodOrPropertyName = propertyName, Parameters = null, ChainExpression = chainExpression, StoreResultInSession = desejaResultadoSessao, SessaoAplicativo = this.SessaoAplicativo });
                responsePipe.WaitForConnection();
                FenixWrapperMessageResponse ret = (FenixWrapperMessageResponse)binaryFormatter.Deserialize(responsePipe);
                stwConnectionTime.Stop();
                requestPipe.Dispose();
                responsePipe.Dispose();
                var result = ProcessAndGetResult<T>(ret, nameof(GetProperty), chainExpression, classNameOrObjectUUID, null, propertyName, (x)=>this._CastResult<T>(x));
                if (FenixConfig.LogarChamadas)
                {
                    string str = LocalizacaoEmChamada.ObterLocalizacaoEmChamada._() + " " + UsuarioLogado.RequestId + " " + nameof(GetProperty) + " " + classNameOrObjectUUID + " " + chainExpression + " " + propertyName;
                    if (desejaResultadoSessao)
                    {
                        str += $" REF {result.ResultadoSeguro(true, true)}";
                    }
                    LogChamadaDll.Debug(str);
                }
                return result;
            }
            catch (Exception e)
            {
                return ResultadoOperacao<T>.ErroDesconhecido(e);
            }
            finally
            {
                requestPipe?.Dispose();
                responsePipe?.Dispose();
                stwWithoutConnectionTime.Stop();
                if (computarTempoChamada)
                {
                    ThreadContext.Current.AddInvokeContext2Time(stwWithoutConnectionTime.ElapsedMilliseconds, "A");
                    ThreadContext.Current.AddInvokeContext2Time(stwConnectionTime.ElapsedMilliseconds, "B");
                }
            }
        }

        public ResultadoOperacao<T> GetProperty<T>(Guid objectUUID, string propertyName, string chainExpression = null, bool computarTempoChamada = true)
        {
            return GetProperty<T>(objectUUID.ToString(), propertyName, chainExpression, computarTempoChamada);
        }

        /// <summary>
        /// Sends a caller-built request unchanged and returns the raw response without
        /// ProcessAndGetResult, so the caller must check Status itself. It always records the total
        /// time under "A", never "B", and rethrows pipe errors.
        /// </summary>
        public FenixWrapperMessageResponse SendMessage(FenixWrapperMessageRequest request)
        {
            NamedPipeClientStream requestPipe = null;
            NamedPipeServerStream responsePipe = null;
            Stopwatch stwWithoutConnectionTime = new Stopwatch();
            stwWithoutConnectionTime.Start();
            try
            {
                requestPipe = new NamedPipeClientStream($"fenixPipeRequest-{this.FenixWrapperId}");
                responsePipe = new NamedPipeServerStream($"fenixPipeResponse-{this.FenixWrapperId}");
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                requestPipe.Connect(Timeout);
                binaryFormatter.Serialize(requestPipe, request);
                responsePipe.WaitForConnection();
                var response = (FenixWrapperMessageResponse)binaryFormatter.Deserialize(responsePipe);
                requestPipe.Dispose();
                responsePipe.Dispose();
                return response;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                requestPipe?.Dispose();
                responsePipe?.Dispose();
                stwWithoutConnectionTime.Stop();
                ThreadContext.Current.AddInvokeContext2Time(stwWithoutConnectionTime.ElapsedMilliseconds, "A");
            }
        }

        /// <summary>
        /// Asks whether a session reference points to nothing in the wrapper. The bool comes from
        /// the lenient default cast, so an unexpected payload reads as false.
        /// </summary>
        public ResultadoOperacao<bool> IsNull(Guid objectUUID, bool computarTempoChamada = true)
        {
            NamedPipeClientStream requestPipe = null;
            NamedPipeServerStream responsePipe = null;
            Stopwatch stwWithoutConnectionTime = new Stopwatch();
            stwWithoutConnectionTime.Start();
            Stopwatch stwConnectionTime = new Stopwatch();
            try
            { 
                requestPipe = new NamedPipeClientStream($"fenixPipeRequest-{this.FenixWrapperId}");
                responsePipe = new NamedPipeServerStream($"fenixPipeResponse-{this.FenixWrapperId}");
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                requestPipe.Connect(Timeout);
                stwConnectionTime.Start();
                // Only the reference and the session are sent; no method or property is named.
                binaryFormatter.Serialize(requestPipe, new FenixWrapperMessageRequest() { Action = FenixWrapperMessageRequestAction.SESSION_INSTANCE_IS_NULL, ClassNameOrUUIDReference = objectUUID.ToString(), SessaoAplicativo = this.SessaoAplicativo });
                responsePipe.WaitForConnection();
                FenixWrapperMessageResponse ret = (FenixWrapperMessageResponse)binaryFormatter.Deserialize(responsePipe);
                stwConnectionTime.Stop();
                requestPipe.Dispose();
                responsePipe.Dispose();
                // The trace line is written before the response status is examined, so it appears
                // for failed checks too.
                if (FenixConfig.LogarChamadas)
                {
                    LogChamadaDll.Debug(LocalizacaoEmChamada.ObterLocalizacaoEmChamada._() + " " + UsuarioLogado.RequestId + " " + nameof(IsNull) + " REF " + objectUUID.ToString());
                }
                // se o UUID é desconhecido pelo FenixWrapper, logo ele é null
                return ProcessAndGetResult<bool>(ret, "IsDBNull");
            }
            catch (Exception e)
            {
                return ResultadoOperacao<bool>.ErroDesconhecido(e);
            }
            finally
            {
                requestPipe?.Dispose();
                responsePipe?.Dispose();
                stwWithoutConnectionTime.Stop();
                if (computarTempoChamada)
                {
                    ThreadContext.Current.AddInvokeContext2Time(stwWithoutConnectionTime.ElapsedMilliseconds, "A");
                    ThreadContext.Current.AddInvokeContext2Time(stwConnectionTime.ElapsedMilliseconds, "B");
                }
            }
        }

        /// <summary>
        /// Runs a listing method that returns a JSON array and wraps one page of it. First, the
        /// page size and number are written as the target's nTamanhoDaPagina and nNumeroDaPagina,
        /// and its return-data type is set. Each of those three calls returns its own
        /// ResultadoOperacao, which is ignored, and each clears the error log by default.
        /// </summary>
        public ResultadoOperacao<PageMessage<T>> CallInstanceMethodGetPageMessage<T>(string classNameOrObjectUUID, string methodName, object[] parameters = null, string chainExpression = null, int pageSize = 0, int pageNumber = 0, bool definirStringConexao = true, bool inicializar = true, bool logJson = false, bool throwExceptionIfNothingFound = true, bool limparLogsDll = true, bool computarTempoChamada=true) where T : ObjectBase
        {
            var log = new LogMU("InvokeContext2.CallInstanceMethodGetPageMessage", classNameOrObjectUUID, methodName);
            NamedPipeClientStream requestPipe = null;
            NamedPipeServerStream responsePipe = null;
            Stopwatch stwWithoutConnectionTime = new Stopwatch();
            stwWithoutConnectionTime.Start();
            Stopwatch stwConnectionTime = new Stopwatch();
            parameters = parameters ?? new object[0];
            SetProperty(classNameOrObjectUUID, "nTamanhoDaPagina", pageSize,
                chainExpression: chainExpression, computarTempoChamada: false);
            // With pageSize 0 the page number sent is forced to 0: pageSize 0 and pageNumber 3
            // sends 0. The PageMessage built below still reports ActualPage 3.
            SetProperty(classNameOrObjectUUID, "nNumeroDaPagina", pageSize > 0 ? pageNumber : 0,
                chainExpression: chainExpression, computarTempoChamada: false);
            this.CallInstanceMethod<object>(classNameOrObjectUUID, "DefinirTipoRetornoDados",
                new object[] { FenixConfig.TipoRetornoDados }, chainExpression, computarTempoChamada: false);
            try
            {
                requestPipe = new NamedPipeClientStream($"fenixPipeRequest-{this.FenixWrapperId}");
                responsePipe = new NamedPipeServerStream($"fenixPipeResponse-{this.FenixWrapperId}");
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                requestPipe.Connect(Timeout);
                stwConnectionTime.Start();
                // The main request adds ConnectionString but not StoreResultInSession, so the
                // reply is the value itself, never a session reference.
                binaryFormatter.Serialize(requestPipe, new FenixWrapperMessageRequest() { Action = FenixWrapperMessageRequestAction.CALL_INSTANCE_METHOD, ClassNameOrUUIDReference = classNameOrObjectUUID, MethodOrPropertyName = methodName, Parameters = parameters, ChainExpression = chainExpression, ConnectionString = this.ConnectionString, DefinirStringConexao = definirStringConexao, Inicializar = inicializar, SessaoAplicativo = this.SessaoAplicativo });
                responsePipe.WaitForConnection();
                FenixWrapperMessageResponse response = (FenixWrapperMessageResponse)binaryFormatter.Deserialize(responsePipe);
                stwConnectionTime.Stop();
                requestPipe.Dispose();
                responsePipe.Dispose();

                // A non-string result gives a null PageMessage. A string is deserialized to
                // List<T>, and RowsCount is taken from the first element, so each element is
                // expected to carry the total row count. An empty array "[]" makes First() throw,
                // and the catch returns that as ErroDesconhecido.
                Func<object, PageMessage<T>> transformToPageMessage = result =>  
                    (result as string)?.Pipe(jsonString=>
                    {
                        // The raw JSON is logged before deserializing, so malformed text still
                        // reaches the log when logJson is true.
                        if (logJson)
                        {
                            log.Debug("retorno JSON para " + classNameOrObjectUUID + " " + methodName + " " + jsonString);
                            
                        }
                        return DeserializeJson._<List<T>>(jsonString);
                    })?.Pipe(jsonList =>jsonList.Pipe(
                        l=>new PageMessage<T>()
                        {
                            RowsCount = l.First().RowsCount,
                            PageSize = pageSize,
                            ActualPage = pageNumber,
                            Entities = l,
                        })
                        );

                // With throwExceptionIfNothingFound, a null or empty string result becomes a
                // failure holding RegisterNotFoundException; nothing is thrown. The response
                // status is not consulted in that branch, so an ERROR response with no result also
                // ends up as not found. Otherwise the usual status mapping applies, using
                // transformToPageMessage.
                Func<ResultadoOperacao<PageMessage<T>>> getRetorno = () =>
                     (throwExceptionIfNothingFound && string.IsNullOrEmpty(response.Result as string))
                     ? ResultadoOperacao<PageMessage<T>>.Falha(new ErroSistema { Excecao = new RegisterNotFoundException() })
                     : this.ProcessAndGetResult<PageMessage<T>>(response, nameof(CallInstanceMethodGetPageMessage), chainExpression, classNameOrObjectUUID, methodName, null, transformToPageMessage);
                
                var retorno = getRetorno();

                if (FenixConfig.LogarChamadas)
                {
                    LogChamadaDll.Debug(LocalizacaoEmChamada.ObterLocalizacaoEmChamada._() + " " + UsuarioLogado.RequestId + " " + nameof(CallInstanceMethodGetPageMessage) + " " + classNameOrObjectUUID + " " + chainExpression + " " + methodName);
                }
                return retorno;
            }
            catch (Exception e)
            {
                return ResultadoOperacao<PageMessage<T>>.ErroDesconhecido(e);
            }
            finally
            {
                requestPipe?.Dispose();
                responsePipe?.Dispose();
                if (limparLogsDll)
                {
                    IgnoreException._(() => this.CallInstanceMethod<object>(classNameOrObjectUUID, "LimparLogErro", null, chainExpression, inicializar: false, limparLogsDll: false, computarTempoChamada: false)._(true, true));
                }

                stwWithoutConnectionTime.Stop();
                if (computarTempoChamada)
                {
                    ThreadContext.Current.AddInvokeContext2Time(stwWithoutConnectionTime.ElapsedMilliseconds, "A");
                    ThreadContext.Current.AddInvokeContext2Time(stwConnectionTime.ElapsedMilliseconds, "B");
                }
            }
        }

        /// <summary>
        /// This overload always clears the target's error log after the call.
        /// </summary>
        public ResultadoOperacao<PageMessage<T>> CallInstanceMethodGetPageMessage<T>(Guid objectUUID, string methodName, object[] parameters = null, string chainExpression = null, int pageSize = 0, int pageNumber = 0, bool definirStringConexao = true, bool inicializar = true, bool logJson = false, bool throwExceptionIfNothingFound = true, bool computarTempoChamada = true) where T:ObjectBase
        {
            return this.CallInstanceMethodGetPageMessage<T>(objectUUID.ToString(), methodName, parameters, chainExpression, pageSize, pageNumber, definirStringConexao, inicializar, logJson, throwExceptionIfNothingFound, limparLogsDll: true, computarTempoChamada: computarTempoChamada);
        }

        /// <summary>
        /// Asks the wrapper to log the instances it holds for this session. Only the status is
        /// read, mapped to Sucesso(true) or a FenixCallException failure with code E0000. The "A"
        /// time is always recorded.
        /// </summary>
        public ResultadoOperacao<bool> LogExistingInstances()
        {
            NamedPipeClientStream requestPipe = null;
            NamedPipeServerStream responsePipe = null;
            Stopwatch stwWithoutConnectionTime = new Stopwatch();
            stwWithoutConnectionTime.Start();
            try
            {
                requestPipe = new NamedPipeClientStream($"fenixPipeRequest-{this.FenixWrapperId}");
                responsePipe = new NamedPipeServerStream($"fenixPipeResponse-{this.FenixWrapperId}");
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                requestPipe.Connect(Timeout);
                binaryFormatter.Serialize(requestPipe, new FenixWrapperMessageRequest() { Action = FenixWrapperMessageRequestAction.LOG_EXISTING_INSTANCES, SessaoAplicativo = this.SessaoAplicativo });
                responsePipe.WaitForConnection();
                FenixWrapperMessageResponse ret = (FenixWrapperMessageResponse)binaryFormatter.Deserialize(responsePipe);
                requestPipe.Dispose();
                responsePipe.Dispose();
                return ret.Status == FenixWrapperMessageResponseStatus.SUCCESS ? ResultadoOperacao<bool>.Sucesso(true) : ResultadoOperacao<bool>.Falha(new ErroSistema() { CodigoErro = "E0000", Excecao = new FenixCallException($"Error SessionId {this.SessaoAplicativo} {nameof(LogExistingInstances)}"), MensagemTecnica = null });
            }
            catch (Exception e)
            {
                return ResultadoOperacao<bool>.ErroDesconhecido(e);
            }
            finally
            {
                requestPipe?.Dispose();
                responsePipe?.Dispose();
                stwWithoutConnectionTime.Stop();
                ThreadContext.Current.AddInvokeContext2Time(stwWithoutConnectionTime.ElapsedMilliseconds, "A");
            }
        }

        /// <summary>
        /// Sends START_SESSION for SessaoAplicativo. A non-success status returns a
        /// FenixCallException carrying the wrapper's exception type and stack trace, while pipe
        /// errors return ErroDesconhecido.
        /// </summary>
        public ResultadoOperacao<bool> StartSession(bool computarTempoChamada=true)
        {
            // When Sistema is "REST", the wrapper is looked up by the current request id and
            // spawned if missing. The pipes below still use FenixWrapperId from the constructor.
            if(FenixConfig.Sistema == "REST" && !FenixWrapperManager.ThereIsFenixWrapperRunning2(new FenixWrapperId(this.SessaoAplicativo, UsuarioLogado.RequestId)))
                FenixWrapperManager.CreateFenixWrapperProcess(new FenixWrapperId(this.SessaoAplicativo, UsuarioLogado.RequestId), debug: FenixConfig.Debug);
            NamedPipeClientStream requestPipe = null;
            NamedPipeServerStream responsePipe = null;
            Stopwatch stwWithoutConnectionTime = new Stopwatch();
            stwWithoutConnectionTime.Start();
            Stopwatch stwConnectionTime = new Stopwatch();
            try
            {
                requestPipe = new NamedPipeClientStream($"fenixPipeRequest-{this.FenixWrapperId}");
                responsePipe = new NamedPipeServerStream($"fenixPipeResponse-{this.FenixWrapperId}");
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                requestPipe.Connect(Timeout);
                stwConnectionTime.Start();
                binaryFormatter.Serialize(requestPipe, new FenixWrapperMessageRequest() { Action = FenixWrapperMessageRequestAction.START_SESSION, SessaoAplicativo = this.SessaoAplicativo });
                responsePipe.WaitForConnection();
                FenixWrapperMessageResponse ret = (FenixWrapperMessageResponse)binaryFormatter.Deserialize(responsePipe);
                stwConnectionTime.Stop();
                requestPipe.Dispose();
                responsePipe.Dispose();
                return ret.Status == FenixWrapperMessageResponseStatus.SUCCESS ? ResultadoOperacao<bool>.Sucesso(true) : ResultadoOperacao<bool>.Falha(new ErroSistema() { CodigoErro = "E0000", Excecao = new FenixCallException($"Error SessionId {this.SessaoAplicativo} {nameof(StartSession)} {ret.ExceptionType} {ret.StackTrace}"), MensagemTecnica = null });
            }
            catch (Exception e)
            {
                return ResultadoOperacao<bool>.ErroDesconhecido(e);
            }
            finally
            {
                requestPipe?.Dispose();
                responsePipe?.Dispose();
                stwWithoutConnectionTime.Stop();
                if (computarTempoChamada)
                {
                    ThreadContext.Current.AddInvokeContext2Time(stwWithoutConnectionTime.ElapsedMilliseconds, "A");
                    ThreadContext.Current.AddInvokeContext2Time(stwConnectionTime.ElapsedMilliseconds, "B");
                }
            }
        }

        /// <summary>
        /// Sends FINISH_SESSION for SessaoAplicativo and maps the status the same way StartSession
        /// does; Dispose calls it.
        /// </summary>
        public ResultadoOperacao<bool> FinishSession(bool computarTempoChamada = true)
        {
            NamedPipeClientStream requestPipe = null;
            NamedPipeServerStream responsePipe = null;
            Stopwatch stwWithoutConnectionTime = new Stopwatch();
            stwWithoutConnectionTime.Start();
            Stopwatch stwConnectionTime = new Stopwatch();
            try
            {
                requestPipe = new NamedPipeClientStream($"fenixPipeRequest-{this.FenixWrapperId}");
                responsePipe = new NamedPipeServerStream($"fenixPipeResponse-{this.FenixWrapperId}");
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                requestPipe.Connect(Timeout);
                stwConnectionTime.Start();
                binaryFormatter.Serialize(requestPipe, new FenixWrapperMessageRequest() { Action = FenixWrapperMessageRequestAction.FINISH_SESSION, SessaoAplicativo = this.SessaoAplicativo });
                responsePipe.WaitForConnection();
                FenixWrapperMessageResponse ret = (FenixWrapperMessageResponse)binaryFormatter.Deserialize(responsePipe);
                stwConnectionTime.Stop();
                requestPipe.Dispose();
                responsePipe.Dispose();
                return ret.Status == FenixWrapperMessageResponseStatus.SUCCESS ? ResultadoOperacao<bool>.Sucesso(true) : ResultadoOperacao<bool>.Falha(new ErroSistema() { CodigoErro = "E0000", Excecao = new FenixCallException($"Error SessionId {this.SessaoAplicativo} {nameof(StartSession)} {ret.ExceptionType} {ret.StackTrace}"), MensagemTecnica = null });
            }
            catch (Exception e)
            {
                return ResultadoOperacao<bool>.ErroDesconhecido(e);
            }
            finally
            {
                requestPipe?.Dispose();
                responsePipe?.Dispose();
                stwWithoutConnectionTime.Stop();
                if (computarTempoChamada)
                {
                    ThreadContext.Current.AddInvokeContext2Time(stwWithoutConnectionTime.ElapsedMilliseconds, "A");
                    ThreadContext.Current.AddInvokeContext2Time(stwConnectionTime.ElapsedMilliseconds, "B");
                }
            }
        }

        /// <summary>
        /// Drops the stateful instance registered under className in the wrapper. Pipe errors are
        /// rethrown rather than wrapped.
        /// </summary>
        public ResultadoOperacao<bool> RemoveStatefulInstance(string className, bool computarTempoChamada = true)
        {
            NamedPipeClientStream requestPipe = null;
            NamedPipeServerStream responsePipe = null;
            Stopwatch stwWithoutConnectionTime = new Stopwatch();
            stwWithoutConnectionTime.Start();
            Stopwatch stwConnectionTime = new Stopwatch();
            try
            {
                requestPipe = new NamedPipeClientStream($"fenixPipeRequest-{this.FenixWrapperId}");
                responsePipe = new NamedPipeServerStream($"fenixPipeResponse-{this.FenixWrapperId}");
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                requestPipe.Connect(Timeout);
                stwConnectionTime.Start();
                binaryFormatter.Serialize(requestPipe, new FenixWrapperMessageRequest() { Action = FenixWrapperMessageRequestAction.REMOVE_STATEFUL_INSTANCE, ClassNameOrUUIDReference = className, SessaoAplicativo = this.SessaoAplicativo });
                responsePipe.WaitForConnection();
                FenixWrapperMessageResponse ret = (FenixWrapperMessageResponse)binaryFormatter.Deserialize(responsePipe);
                stwConnectionTime.Stop();
                requestPipe.Dispose();
                responsePipe.Dispose();
                return ProcessAndGetResult<bool>(ret, nameof(RemoveStatefulInstance), null, className);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                requestPipe?.Dispose();
                responsePipe?.Dispose();
                stwWithoutConnectionTime.Stop();
                if (computarTempoChamada)
                {
                    ThreadContext.Current.AddInvokeContext2Time(stwWithoutConnectionTime.ElapsedMilliseconds, "A");
                    ThreadContext.Current.AddInvokeContext2Time(stwConnectionTime.ElapsedMilliseconds, "B");
                }
            }
        }

        /// <summary>
        /// Maps a wrapper response to a ResultadoOperacao by Status. SUCCESS gives Sucesso,
        /// SUCCESS_WITH_EXCEPTION gives SucessoComAvisos with the wrapper's exception details,
        /// ERROR gives Falha, and any other status returns null. The context arguments only feed
        /// error text and logs. processResultFn, when given, replaces the lenient default cast.
        /// </summary>
        public ResultadoOperacao<T> ProcessAndGetResult<T>(FenixWrapperMessageResponse response, string operation, string chainExpression = null, string classNameOrObjectUUID = null, string methodName = null, string propertyName = null, Func<object, T> processResultFn = null)
        {
            // Picks the exception stored in the warning. A user message yields
            // DomainLayerException; otherwise an error message yields a plain Exception; otherwise
            // the whole FenixException is wrapped. The exception is only built here, never thrown.
            Func<FenixException, Exception> getExceptionToThrow = fenixException =>
            {
                if (fenixException.PossuiMensagemUsuario)
                {
                    return new DomainLayerException(response.FenixException.MensagemUsuario)
                    { ErrorMessage = fenixException.MensagemUsuario };
                }
                else if (fenixException.PossuiMensagemErro)
                {
                    return new Exception(fenixException.Mensagem);
                }
                else
                {
                    return new FenixExceptionWrapper(response.FenixException);
                }
            };

            // Any failed cast, including null for a value type, yields default(T) instead of an
            // exception; for example, a boxed long with T int gives 0.
            Func<object, T> defaultProcessResultFn = (result) => IgnoreException._(() => (T)result, default(T));

            Action RastrearLogsRetorno = () =>
            {
                LogMU log = new LogMU("InvokeContext2.ProcessAndGetResult", classNameOrObjectUUID, operation, methodName, chainExpression);
                if (!string.IsNullOrEmpty(response.LogAviso))
                {
                    log.Debug("LogAviso: " + response.LogAviso);
                }
                if (!string.IsNullOrEmpty(response.LogErro))
                {
                    log.Debug("LogErro: " + response.LogErro);
                }
                if (!string.IsNullOrEmpty(response.LogUsuario))
                {
                    log.Debug("LogUsuario: " + response.LogUsuario);
                }
            };

            // True only for DateTime or DateTime? targets whose wrapper error is the OLE
            // Automation date conversion failure, matched by its English or Portuguese message in
            // the stack trace.
            Func<bool> IsNothingValidToCast = () =>
                (typeof(T) == typeof(DateTime) || typeof(T) == typeof(DateTime?)) &&
                ((response.StackTrace?.Contains("Not a legal OleAut date") ?? false) || (response.StackTrace?.Contains("Data de OleAut inválida") ?? false));

            ResultadoOperacao<T> retorno = null;
            // SUCCESS_WITH_EXCEPTION still produces a result value; the exception only becomes a
            // warning, and the operation counts as successful.
            switch (response.Status)
            {
                case FenixWrapperMessageResponseStatus.SUCCESS:
                    retorno = ResultadoOperacao<T>.Sucesso(
                        processResultFn != null ? processResultFn(response.Result) 
                        : defaultProcessResultFn(response.Result));
                    break;
                case FenixWrapperMessageResponseStatus.SUCCESS_WITH_EXCEPTION:
                    var resultadoSucesso = processResultFn != null ? processResultFn(response.Result) 
                    : defaultProcessResultFn(response.Result);
                    var retornoErroSistema = new ErroSistema
                    {
                        CodigoErro = response.FenixException.Tipo?.ToString(),
                        MensagemUsuario = response.FenixException.MensagemUsuario,
                        MensagemTecnica = response.FenixException.MensagemExcecao,
                        Excecao = getExceptionToThrow(response.FenixException),
                    };
                    retorno = ResultadoOperacao<T>.SucessoComAvisos(resultadoSucesso, retornoErroSistema);
                    break;
                case FenixWrapperMessageResponseStatus.ERROR:
                    // Such a date error is treated as an absent value: success with default(T),
                    // which is DateTime.MinValue for DateTime and null for DateTime?.
                    if (IsNothingValidToCast())
                    {
                        retorno = ResultadoOperacao<T>.Sucesso(default(T));
                    }
                    else
                    {
                        // The failure text packs the session, the operation and every context
                        // argument, plus the wrapper's exception type and stack trace. Null
                        // arguments leave empty gaps between the spaces.
                        var errorSistema = new ErroSistema()
                        {
                            CodigoErro = "E0000",
                            Excecao = new FenixCallException($"Error SessionId {this.SessaoAplicativo} {operation} {chainExpression} {classNameOrObjectUUID} {methodName} {propertyName} {response.ExceptionType} {response.StackTrace}"),
                            MensagemTecnica = null,
                        };
                        retorno = ResultadoOperacao<T>.Falha(errorSistema);
                    }
                    break;
                default:
                    // An unknown status returns null directly, skipping the log copy below, so
                    // callers receive null instead of a ResultadoOperacao.
                    return null;
            }

            // The wrapper's logs are copied onto every non-null result, failures and results with
            // warnings included.
            retorno.LogAviso = response.LogAviso;
            retorno.LogErro = response.LogErro;
            retorno.LogUsuario = response.LogUsuario;
            return retorno;
        }

        /// <summary>
        /// Ends the wrapper session. Pipe and serialization errors inside FinishSession are caught
        /// into its result, which is discarded here.
        /// </summary>
        public void Dispose()
        {
            this.FinishSession();
        }
    }
}
