using System;
using System.Runtime.ExceptionServices;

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
        /// The value without raising: a failed operation gives default(T).
        /// </summary>
        public T ResultadoSeguro(bool isDeserializar = false, bool usarOperacaoAtual = false) => Falhou ? default(T) : Valor;

        public T _(bool isDeserializar, bool usarOperacaoAtual) => ResultadoSeguro(isDeserializar, usarOperacaoAtual);
    }
}
