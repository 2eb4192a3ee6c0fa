using System;
using System.Runtime.ExceptionServices;
using GalraRo.Core.Contexts;
using GalraRo.Core.Exceptions;

namespace GalraRo.Core
{
    /// <summary>
    /// What went wrong in an operation: a code, the exception to raise, and the technical and
    /// user-facing messages.
    /// </summary>
    [Serializable]
    public class ErroSistema
    {
        public string CodigoErro { get; set; }
        public Exception Excecao { get; set; }
        public string MensagemTecnica { get; set; }
        public string MensagemUsuario { get; set; }
    }

    /// <summary>
    /// Result of an operation: its value, or the error it met (a success may also carry warnings
    /// in Erro), and the logs the Fenix component wrote during it.
    /// </summary>
    [Serializable]
    public class ResultadoOperacao<T>
    {
        public T Valor { get; private set; }
        public ErroSistema Erro { get; private set; }
        public bool Falhou { get; private set; }
        public string LogAviso { get; set; }
        public string LogErro { get; set; }
        public string LogUsuario { get; set; }

        public static ResultadoOperacao<T> Sucesso(T valor) => new ResultadoOperacao<T> { Valor = valor };

        public static ResultadoOperacao<T> SucessoComAvisos(T valor, ErroSistema avisos) =>
            new ResultadoOperacao<T> { Valor = valor, Erro = avisos };

        public static ResultadoOperacao<T> Falha(ErroSistema erro) => new ResultadoOperacao<T> { Erro = erro, Falhou = true };

        public static ResultadoOperacao<T> ErroDesconhecido(Exception excecao) =>
            Falha(new ErroSistema { CodigoErro = "E0000", Excecao = excecao, MensagemTecnica = excecao?.Message });

        /// <summary>
        /// The value; a failed operation raises its exception here.
        /// </summary>
        public T Resultado()
        {
            if (Falhou)
            {
                if (Erro?.Excecao != null) ExceptionDispatchInfo.Capture(Erro.Excecao).Throw();
                throw new InvalidOperationException(Erro?.MensagemTecnica ?? Erro?.CodigoErro);
            }
            return Valor;
        }

        /// <summary>
        /// The value; a failed operation raises its exception here, so that its callers (which read the value at once)
        /// surface the failure.
        /// </summary>
        public T ResultadoSeguro(bool isDeserializar = false, bool usarOperacaoAtual = false) => Resultado();

        /// <summary>
        /// The value; with useDefaultFor a failed operation gives default(T), else it raises.
        /// </summary>
        public T _(bool useDefaultFor = true, bool usarOperacaoAtual = false) => useDefaultFor && Falhou ? default(T) : Resultado();

        public T Match() => Resultado();

        public T ObterValor() => Resultado();

        /// <summary>
        /// Taken as its value: the value, or the failure raised.
        /// </summary>
        public static implicit operator T(ResultadoOperacao<T> resultado) => resultado.Resultado();

        public T ThrowIfError(bool lancarAvisos = true) => OkayOrThrowDomain(lancarAvisos);

        public T ValidatePropertyMessages() => ManageUserMessages();

        public R Match<R>(Func<T, R> sucesso, Func<Exception, R> falha) => Falhou ? falha(Erro?.Excecao) : sucesso(Valor);

        public T Is() => Resultado();

        /// <summary>
        /// The value; a value the component rejected with a message to the user (on a failure or
        /// a success with warnings) raises that message as a domain exception.
        /// </summary>
        public T IsMayBeInvalid()
        {
            if (!string.IsNullOrEmpty(Erro?.MensagemUsuario)) throw new DomainLayerException(Erro.MensagemUsuario, Erro.Excecao);
            return Resultado();
        }

        /// <summary>
        /// The value; a failure is raised as a domain exception with the user's message (or the
        /// technical one), and with lancarAvisos the warnings of a success too.
        /// </summary>
        public T OkayOrThrowDomain(bool lancarAvisos = true)
        {
            if (Falhou) throw new DomainLayerException(Erro?.MensagemUsuario ?? Erro?.Excecao?.Message ?? Erro?.MensagemTecnica, Erro?.Excecao);
            if (lancarAvisos && !string.IsNullOrEmpty(Erro?.MensagemUsuario)) throw new DomainLayerException(Erro.MensagemUsuario) { Level = ErrorLevel.Alerta };
            return Valor;
        }

        /// <summary>
        /// The value; the message the component left for the user is shown when exibirMensagens
        /// is true: raised now (lancarExcecao) or kept as a warning of the thread's context, which
        /// raises it when the service call ends.
        /// </summary>
        public T ManageUserMessages(bool exibirMensagens = true, bool lancarExcecao = true)
        {
            var valor = Resultado();
            var mensagem = string.IsNullOrEmpty(Erro?.MensagemUsuario) ? LogUsuario : Erro.MensagemUsuario;
            if (exibirMensagens && !string.IsNullOrEmpty(mensagem))
            {
                if (lancarExcecao) throw new DomainLayerException(mensagem) { Level = ErrorLevel.Info };
                ThreadContext.Current.WarnMessages.Add(mensagem);
            }
            return valor;
        }
    }
}
