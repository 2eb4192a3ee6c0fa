/*
 * Holds an error reported by the fenix component, with its numeric type code, message, call list,
 * line number, command and method, and derives from the type code which kind of message it is.
 * Codes 4000 to 5000 mark a message for the user, 6000 to 7000 an error message, 500 an expired
 * application session and 501 an invalid password.
 */
using System;
using System.Linq;
using System.Text;
using GalraRo.Core;

namespace GalraRo.Integracao.Fenix
{
    [Serializable]
    public class FenixException
    {
        public FenixException()
        {
        }

        public FenixException(double? nTipoExcecao, string cMensagem, string cListaChamadas, double? nNumeroLinha,
            string cComando, string cMetodo)
        {
            Tipo = nTipoExcecao;
            Mensagem = cMensagem;
            ListaChamadas = cListaChamadas;
            NumeroLinha = nNumeroLinha;
            Comando = cComando;
            Metodo = cMetodo;
        }

        public string Comando { get; set; }

        public string ListaChamadas { get; set; }

        public string Mensagem { get; set; }


        public string MensagemErro
        {
            // Bounds are inclusive, and a null Tipo makes both comparisons false, so the result is
            // null. Example: Tipo 6500 returns Mensagem, while Tipo 4500 returns null here.
            get { return (Tipo >= 6000 && Tipo <= 7000) ? Mensagem : null; }
        }

        public string MensagemExcecao
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                // Builds a multi-line diagnostic text of every field plus the dll version; null
                // fields print as empty.
                sb.AppendLine("Versão dll: " + FenixConfig.VersaoDll);
                sb.AppendLine("Mensagem: " + Mensagem);
                sb.AppendLine(string.Format("Tipo: {0}", Tipo));
                sb.AppendLine("Metodo: " + Metodo);
                sb.AppendLine("Comando: " + Comando);
                sb.AppendLine(string.Format("NumeroLinha: {0}", NumeroLinha));
                sb.AppendLine("ListaChamadas: " + ListaChamadas);

                return sb.ToString();
            }
        }

        public string MensagemUsuario
        {
            get { return (Tipo >= 4000 && Tipo <= 5000) ? Mensagem : null; }
        }

        public string Metodo { get; set; }

        public double? NumeroLinha { get; set; }

        public bool PossuiMensagemErro
        {
            // A message containing OleAut counts as absent even when the type code is in range.
            get { return !string.IsNullOrEmpty(MensagemErro) && !MensagemErro.Contains("OleAut"); }
        }

        public bool PossuiMensagemUsuario
        {
            get { return !string.IsNullOrEmpty(MensagemUsuario) && !MensagemUsuario.Contains("OleAut"); }
        }

        public bool SenhaInvalida
        {
            get { return Tipo == 501; }
        }

        public bool SessaoAplicativoExpirada
        {
            get { return Tipo == 500; }
        }

        public double? Tipo { get; set; }
    }
}
