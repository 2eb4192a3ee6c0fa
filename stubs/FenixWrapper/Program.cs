// Stand-in for FenixWrapper.exe, the Fenix system's wrapper process. Started with the wrapper id ("<session>[_<suffix>]")
// as its argument, it hosts Fenix objects (from the Interop.fenix stand-in) for that session and answers each
// FenixWrapperMessageRequest read from the pipe fenixPipeRequest-<id> with a FenixWrapperMessageResponse written to the
// pipe fenixPipeResponse-<id>, the channel FenixWrapperManager and InvokeContext2 use. It runs until it is killed.
using System;
using System.Collections.Generic;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using GalraRo.Integracao.Fenix;
using Action = GalraRo.Integracao.Fenix.FenixWrapperMessageRequestAction;

namespace FenixWrapper
{
    public static class Program
    {
        const BindingFlags Membro = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;
        static readonly Dictionary<string, object> instanciasStateful = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<Guid, object> instanciasSessao = new Dictionary<Guid, object>();

        public static void Main(string[] args)
        {
            var formatter = new BinaryFormatter();
            while (true)
            {
                try
                {
                    FenixWrapperMessageRequest request;
                    using (var requestPipe = new NamedPipeServerStream("fenixPipeRequest-" + args[0]))
                    {
                        requestPipe.WaitForConnection();
                        request = (FenixWrapperMessageRequest)formatter.Deserialize(requestPipe);
                    }
                    var response = Responder(request);
                    using (var responsePipe = new NamedPipeClientStream("fenixPipeResponse-" + args[0]))
                    {
                        responsePipe.Connect(6000);
                        formatter.Serialize(responsePipe, response);
                    }
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                }
            }
        }

        static FenixWrapperMessageResponse Responder(FenixWrapperMessageRequest request)
        {
            var nome = request.ClassNameOrUUIDReference;
            try
            {
                switch (request.Action)
                {
                    case Action.PING:
                        return FenixWrapperMessageResponse.Success("PONG");
                    case Action.START_SESSION:
                    case Action.FINISH_SESSION:
                        return FenixWrapperMessageResponse.Success(true);
                    case Action.CREATE_STATEFUL_INSTANCE:
                    case Action.CREATE_STATEFUL_INSTANCE_REPLACE_EXISTING:
                        if (request.Action == Action.CREATE_STATEFUL_INSTANCE_REPLACE_EXISTING || !instanciasStateful.ContainsKey(nome))
                            instanciasStateful[nome] = Criar(request);
                        return FenixWrapperMessageResponse.Success(true);
                    case Action.CREATE_SESSION_INSTANCE:
                        return FenixWrapperMessageResponse.Success(GuardarNaSessao(Criar(request)));
                    case Action.CALL_INSTANCE_METHOD:
                        return Resultado(request, Chamar(Alvo(request), request.MethodOrPropertyName, BindingFlags.InvokeMethod, request.Parameters));
                    case Action.SET_PROPERTY:
                        Chamar(Alvo(request), request.MethodOrPropertyName, BindingFlags.SetProperty | BindingFlags.SetField, request.Parameters);
                        return FenixWrapperMessageResponse.Success(true);
                    case Action.GET_PROPERTY:
                        return Resultado(request, Chamar(Alvo(request), request.MethodOrPropertyName, BindingFlags.GetProperty | BindingFlags.GetField));
                    case Action.SESSION_INSTANCE_IS_NULL:
                        return FenixWrapperMessageResponse.Success(!instanciasSessao.TryGetValue(Guid.Parse(nome), out var instancia) || instancia == null || instancia is DBNull);
                    case Action.REMOVE_STATEFUL_INSTANCE:
                        return FenixWrapperMessageResponse.Success(instanciasStateful.Remove(nome));
                    case Action.LOG_EXISTING_INSTANCES:
                        Console.WriteLine(string.Join(Environment.NewLine, instanciasStateful.Keys.Concat(instanciasSessao.Keys.Select(k => k.ToString()))));
                        return FenixWrapperMessageResponse.Success(true);
                    default:
                        throw new NotSupportedException(request.Action.ToString());
                }
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                return FenixWrapperMessageResponse.Fail(ex.InnerException);
            }
            catch (Exception ex)
            {
                return FenixWrapperMessageResponse.Fail(ex);
            }
        }

        /// <summary>The object of the class the request names, connected to the database it names when it asks for that (DefinirStringConexao).</summary>
        static object Criar(FenixWrapperMessageRequest request)
        {
            object instancia = null;
            new fenix.ConstrutorFenix { cStringConexao = request.DefinirStringConexao ? request.ConnectionString : null }.Cstr(ref instancia, request.ClassNameOrUUIDReference);
            return instancia;
        }

        static Guid GuardarNaSessao(object instancia)
        {
            var uuid = Guid.NewGuid();
            instanciasSessao[uuid] = instancia;
            return uuid;
        }

        /// <summary>The object named by class (stateful) or by UUID (session), followed along the chain expression ("oA.oB").</summary>
        static object Alvo(FenixWrapperMessageRequest request)
        {
            var nome = request.ClassNameOrUUIDReference;
            var alvo = Guid.TryParse(nome, out var uuid) ? instanciasSessao[uuid] : instanciasStateful[nome];
            foreach (var membro in (request.ChainExpression ?? "").Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries))
                alvo = Chamar(alvo, membro, BindingFlags.GetProperty | BindingFlags.GetField);
            return alvo;
        }

        static object Chamar(object alvo, string membro, BindingFlags tipo, object[] parametros = null) =>
            alvo.GetType().InvokeMember(membro, Membro | tipo, Type.DefaultBinder, alvo, parametros ?? new object[0]);

        static FenixWrapperMessageResponse Resultado(FenixWrapperMessageRequest request, object resultado) =>
            FenixWrapperMessageResponse.Success(request.StoreResultInSession ? GuardarNaSessao(resultado) : resultado);
    }
}
