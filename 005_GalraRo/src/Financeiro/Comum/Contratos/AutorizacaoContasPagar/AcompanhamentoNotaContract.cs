/*
 * Follow-up entry for a note, in flat form; the Map attributes take NomeUsuario from Usuario.Nome
 * and NomeTipo from TipoAcompanhamento.Nome.
 */
using GalraRo.Core;
using GalraRo.Core.Reflection;

namespace GalraRo.Financeiro.Comum.Contratos.AutorizacaoContasPagar
{
    public class AcompanhamentoNotaContract
    {
        /// <summary>
        /// The date is kept as text.
        /// </summary>
        public string Data { get; set; }
        [Map("Usuario.Nome")]
        public string NomeUsuario { get; set; }
        public string Observacao { get; set; }
        [Map("TipoAcompanhamento.Nome")]
        public string NomeTipo { get; set; }
    }
}
