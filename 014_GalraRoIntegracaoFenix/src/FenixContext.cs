using System;
using System.Linq;
using System.Collections.Concurrent;
using System.Threading;
using System.Collections.Generic;
using GalraRo.Integracao.Fenix.Exceptions;
using Newtonsoft.Json;

namespace GalraRo.Integracao.Fenix
{
    /// <summary>
    /// Setar o id da sessão para retornar os objetos que foram
    /// inicializados com esse mesmo id de sessão. Assim todas as instâncias
    /// da smae sessão, terão acesso aos mesmos efeitos
    /// </summary>
    public class FenixContext : IDisposable
    {
        private fenix.ConfiguracaoFenix _configuracaoFenix;
        private object _connection;
        private fenix.ConstrutorFenix _contrutorFenix;
        private fenix.SistemaFenix _sistemaFenixInstance;
        private IList<int> _sessoesUsuario;
        /// <summary>
        /// Cache of per-session objects; keys are case-sensitive strings and a duplicate key is
        /// ignored by TryAdd, so the first instance stored wins.
        /// </summary>
        public readonly ConcurrentDictionary<string, object> _instances = new ConcurrentDictionary<string, object>();
        public FenixWrapperId FenixWrapperId { get; set; }
        public BlockingCollection<Action> Actions { get; set; }
        public ManualResetEventSlim Mre { get; set; }
        public Thread ContextThread { get; set; }

        public FenixContext(int idSessao, FenixWrapperId fenixWrapperId = null)
        {
            IdSessao = idSessao;
            FenixWrapperId = fenixWrapperId;

            Actions = new BlockingCollection<Action>();
            Mre = new ManualResetEventSlim();

            if (Core.FenixConfig.UsarFenixWrapper)
            {
                // In wrapper mode the COM objects live in the out-of-process wrapper keyed by
                // session and suffix; without a fenixWrapperId the wrapper of the session alone
                // (no suffix) is used.
                using (var invokeContext = new InvokeContext2(idSessao, fenixWrapperIdSuffix:fenixWrapperId?.Suffix, createIfNotExists:true))
                {
                    // Each Resultado() call blocks for the result, so the configuration exists and
                    // has its return type set before SistemaFenix is created and connected.
                    invokeContext.CreateStatefulInstance("ConfiguracaoFenix").Resultado();

                    invokeContext.CallInstanceMethod(
                                "ConfiguracaoFenix"
                                , "DefinirTipoRetornoDados"
                                , new object[] { Core.FenixConfig.TipoRetornoDados }
                        ).Resultado();

                    invokeContext.CreateStatefulInstance("SistemaFenix").Resultado();
                    invokeContext.CallInstanceMethod(
                            "SistemaFenix"
                            , "ConectarBanco"
                            , new object[] { Core.FenixConfig.ConnectionString }
                        ).Resultado();
                }
            }
            else
            {
                // The configuration is set up before the connection is opened, matching the order
                // used on the wrapper path.
                IniciarConfiguracao();
                AbrirConexao();
            }
        }

        /// <summary>
        /// Configuração da DLL do Fenix
        /// </summary>
        public fenix.ConfiguracaoFenix Configuracao
        {
            get
            {
                if (Core.FenixConfig.UsarFenixWrapper)
                {
                    throw new Exception("FenixWrapper ativado. Acesso direto a dll fenix nao poder ser feito. (propriedade FenixContext.Configuracao)");
                }

                if (_configuracaoFenix != null)
                    return _configuracaoFenix;

                // The COM class (CLSID 32B272AE-E082-4AA2-8EC4-E1284EA9B107) is created through its interop type
                // on first access and then reused; the getter never creates a second instance for the same context.
                _configuracaoFenix = new fenix.ConfiguracaoFenix();
                return _configuracaoFenix;
            }
        }

        /// <summary>
        /// Id da sessão ativa
        /// </summary>
        public int IdSessao { get; set; }

        /// <summary>
        /// Login do usuário ativo na sessão
        /// </summary>
        public string LogUsuario => SistemaFenixInstance?.LogUsuario;

        /// <summary>
        /// Retorna se a sessão está aberta
        /// </summary>
        public bool SessaoAberta => IdSessao > 0;

        /// <summary>
        /// Instância do sistema Fenix
        /// </summary>
        public fenix.SistemaFenix SistemaFenixInstance
        {
            get
            {
                if (Core.FenixConfig.UsarFenixWrapper)
                {
                    throw new Exception("FenixWrapper ativado. Acesso direto a dll fenix nao poder ser feito. (propriedade FenixContext.SistemaFenixInstance)");
                }

                // Created lazily, so FazerLoginUsuario and ValidarSenhaUsuario can create the COM
                // object even before AbrirConexao has run.
                if (_sistemaFenixInstance == null)
                {
                    // CLSID 99BAD851-9B21-4FBE-9A30-D3BEA77AAD37, created through its interop type.
                    _sistemaFenixInstance = new fenix.SistemaFenix();
                }
                return _sistemaFenixInstance;
            }
        }

        #region public methods

        /// <summary>
        /// Ativa ou desativa a geração de logs
        /// </summary>
        public int AtivarDesativarLogs()
        {
            if (Core.FenixConfig.UsarFenixWrapper)
            {
                using(var invokeContext = InvokeContext2.GetForCurrentUser())
                {
                    return invokeContext.CallInstanceMethod<int>("ConfiguracaoFenix", "AtivarDesativarLogs")
                        .Resultado();
                }
            }
            else
            {
                // Returns 0 without toggling anything when the configuration object was never
                // created, because this path reads the field and not the Configuracao property.
                if(_configuracaoFenix == null)
                {
                    return 0;
                }
                return _configuracaoFenix.AtivarDesativarLogs();
            }
            
        }

        /// <summary>
        /// Verifica se a sessão é do usuario atual
        /// </summary>
        /// <param name="idSessao"></param>
        /// <returns></returns>
        public bool PossuiSessaoUsuario(int idSessao)
        {
            // False when no session was ever added, rather than throwing on the null list.
            return _sessoesUsuario != null && _sessoesUsuario.Any(s => s == idSessao);
        }

        /// <summary>
        /// Adiciona uma nova sessão do usuário atual
        /// </summary>
        /// <param name="idSessao"></param>
        public void AdicionarSessaoUsuario(int idSessao)
        {
            // The list is not synchronized, and the same id may be added more than once.
            if (_sessoesUsuario == null) _sessoesUsuario = new List<int>();

            _sessoesUsuario.Add(idSessao);
        }

        /// <summary>
        /// Fechar a conexão
        /// </summary>
        public void Dispose()
        {
            Fechar();
        }


        /// <summary>
        /// Abre a conexão com o Fenix
        /// </summary>
        public void AbrirConexao()
        {
            if (Core.FenixConfig.UsarFenixWrapper)
            {
                throw new Exception("FenixWrapper ativado. Acesso direto a dll fenix nao poder ser feito. (metodo FenixContext.AbrirConexao())");
            }

            // Opening is idempotent while the connection reference is held; Fechar clears it so a
            // later call reconnects.
            if (_connection != null)
                return;  // já foi aberta

            _connection = SistemaFenixInstance.ConectarBanco(Core.FenixConfig.ConnectionString);
        }

        /// <summary>
        /// Adiciona uma nova instância que será cacheada enquanto a sessão estiver válida
        /// </summary>
        public void AdicionarInstanciaSessao(string key, object instance)
        {
            _instances.TryAdd(key, instance);
        }

        

        /// <summary>
        /// Altera o tamanho de páginação para as consultas da sessão
        /// </summary>
        /// <param name="tamanho"></param>
        public void DefinirTamanhoPagina(int tamanho)
        {
            if (Core.FenixConfig.UsarFenixWrapper)
            {
                using (var invokeContext = InvokeContext2.GetForCurrentUser())
                {
                    invokeContext.CallInstanceMethod("ConfiguracaoFenix", "DefinirTamanhoPagina"
                        , new object[] { tamanho })
                        .Resultado();
                }

            }
            else
            {
                Configuracao.DefinirTamanhoPagina(tamanho);
            }
        }

        /// <summary>
        /// Fazer login do usuario no Fenix
        /// </summary>
        public int FazerLoginUsuario(string usuario, string senha, string estacao, string sistema = "")
        {
            using (var context = new InvokeContext(this, SistemaFenixInstance))
            {
                var nomeSistema = string.IsNullOrEmpty(sistema) ? Core.FenixConfig.Sistema : sistema;
                dynamic loginResult;
                try
                {
                    loginResult = context.Call(_ =>
                        _.FazerLoginUsuario(usuario, senha, estacao, nomeSistema, Core.FenixConfig.VersaoAplicacao));
                }
                // Se o caching está ativado, ao inicar uma nova sessao, e caso ainda havia alguma outra sessao no mesmo processo,
                // Ao fazer login de uma nova sessao, é necessario fazer log errors afim de zerar os stacks sl_object ostack1 e ostack2
                // caso contrario, ao tentar fazer o login com a nova sessao, os dados retornados serao da sessao passada
                catch (Core.Exceptions.SessionExpiredException)
                {
                    // LimparLogErro runs before the single retry; if the retry also throws, the
                    // exception leaves this method uncaught.
                    context.Call(_ => _.LimparLogErro());
                    loginResult = context.Call(_ => _.FazerLoginUsuario(usuario, senha, estacao, nomeSistema, Core.FenixConfig.VersaoAplicacao));
                }

                // loginResult is dynamic, so a null or DBNull reply from the COM call is mapped to
                // a null int? here; a DBNull would otherwise fail the conversion to int?.
                int? login = loginResult != null && loginResult.GetType() != typeof(DBNull) ? loginResult : null;

                // Errors recorded by the call are raised only after the result is read, so a login
                // that returned a value but logged errors still throws instead of setting
                // IdSessao.
                context.ThrowErrorsIfExists();

                // A lifted comparison: a null login gives false, and zero or a negative number
                // also count as a failed login.
                var isLoginOk = login > 0;

                if (isLoginOk) IdSessao = login.Value;

                // Callers get 0 for every failed or empty login, never null; IdSessao is left
                // unchanged in that case.
                return login ?? 0;
            }
        }

        public void FazerLogoffUsuario()
        {
            // Reads the field rather than the property so that a logoff never creates a fresh COM
            // instance just to log it off.
            if (_sistemaFenixInstance == null || !SessaoAberta) return;

            SistemaFenixInstance.FazerLogoffUsuario();
        }

        /// <summary>
        /// Limpa todas as instancias que foram armazenadas no contexto
        /// </summary>
        public void Fechar()
        {
            // limpar referencia da sessão ativa

            if (Core.FenixConfig.Teste && SessaoAberta)
                FazerLogoffUsuario();

            // Only references are dropped here; the session id and the list of user sessions are
            // kept, so SessaoAberta can still be true after Fechar.
            _sistemaFenixInstance = null;
            _connection = null;
            _instances?.Clear();
        }

        /// <summary>
        /// Inicializa o objeto de configura do Fenix
        /// </summary>
        private void IniciarConfiguracao()
        {
            // An empty or null TipoRetornoDados leaves the COM default in place, unlike the
            // wrapper path, which always sends the value.
            if (!string.IsNullOrEmpty(Core.FenixConfig.TipoRetornoDados))
            {
                Configuracao.DefinirTipoRetornoDados(Core.FenixConfig.TipoRetornoDados);
            }
        }


        public object ObterInstancia(string classe, bool cachearInstancia = false)
        {
            // Instances are initialized with IdSessao, so a session must have been opened by a
            // successful login first.
            if (IdSessao <= 0)
                throw new Exception("Não é possível criar uma instância da classe " + classe + ", " +
                    "a sessão não está iniciada.");

            object instance = null;
            try
            {
                instance = FenixFactory.GetOrCreateInstance(classe, cachearInstancia);

                // Inicializa parametro do construtor
                dynamic d = instance;

                // Every created or cached instance is initialized again with the current session
                // id, since a cached instance may be shared.
                d.Inicializar(IdSessao);

                return instance;
            }
            catch (InicializarInstanciaException ex)
            {
                // Rethrown as is so an already wrapped error is not wrapped a second time; other
                // errors are wrapped together with the partly built instance.
                throw ex;
            }
            catch (Exception ex)
            {
                throw new InicializarInstanciaException(ex.Message, ex, instance);
            }
        }

        /// <summary>
        /// Retonar uma instância cacheada por sessão
        /// </summary>
        public T ObterInstanciaSessao<T>(string key)
        {
            var instancia = ObterInstanciaSessao(key);
            // A missing key gives default(T); a stored object of another type throws
            // InvalidCastException.
            return instancia == null ? default(T) : (T)instancia;
        }

        /// <summary>
        /// Retorna uma instância cacheada de uma sessão
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public object ObterInstanciaSessao(string key)
        {
            // ContainsKey followed by the indexer is two separate lookups; a concurrent removal
            // between them can throw KeyNotFoundException.
            return !string.IsNullOrEmpty(key) &&
                   _instances != null &&
                   _instances.ContainsKey(key) ?
                   _instances[key] : null;
        }

        /// <summary>
        /// Retornar o objeto do usuario logado
        /// </summary>
        /// <returns></returns>
        public object ObterUsuarioLogado()
        {

            if (Core.FenixConfig.UsarFenixWrapper)
            {
                using (var invokeContext = InvokeContext2.GetForCurrentUser())
                {
                    return invokeContext.CallInstanceMethod<string>("SistemaFenix", "ObterObjetoUsuario")
                        .Resultado();
                }
            }
            else
            {
                // Returns null instead of creating the COM object when no login has created it
                // yet.
                if (null == _sistemaFenixInstance)
                {
                    return null;
                }

                return _sistemaFenixInstance.ObterObjetoUsuario();
            }
        }

        /// <summary>
        /// Retorna a versão da dll Fenix
        /// </summary>
        public string ObterVersaoDll()
        {
            if (Core.FenixConfig.UsarFenixWrapper)
            {
                using (var invokeContext = InvokeContext2.GetForCurrentUser())
                {
                    return invokeContext.CallInstanceMethod<string>("SistemaFenix", "ObterVersaoDLL")
                        .Resultado();
                }
            }
            else
            {
                // As with the user object, a null result means the COM object was never created in
                // this context.
                if (_sistemaFenixInstance == null)
                {
                    return null;
                }

                return _sistemaFenixInstance.ObterVersaoDLL();
            }
        }

        /// <summary>
        /// Remove uma instância que está cacheada na sessão
        /// </summary>
        public void RemoverInstanciaSessao(string key)
        {
            // A missing key is not an error; TryRemove simply returns false.
            if (_instances == null || !_instances.Any()) return; // não tem nada para remover

            _instances.TryRemove(key, out var value);
        }


        /// <summary>
        /// Valida a senha do usuário
        /// </summary>
        /// <returns></returns>
        public bool ValidarSenhaUsuario(string usuario, string senha)
        {
            var isSenhaValida = false;

            if (Core.FenixConfig.UsarFenixWrapper)
            {
                using (var invokeContext = InvokeContext2.GetForCurrentUser())
                {
                    isSenhaValida = invokeContext.CallInstanceMethod<bool>("SistemaFenix", "ValidarSenhaUsuario"
                        , new object[] { usuario, senha })
                        .Resultado();
                }
            }
            else
            {
                using (var context = new InvokeContext(this, SistemaFenixInstance))
                {
                    isSenhaValida = context.Call(_ => _.ValidarSenhaUsuario(usuario, senha));
                }
            }


            return isSenhaValida;
        }

        #endregion
    }
}
