using GalraRo.Core;
using GalraRo.Core.Reflection;

namespace GalraRo.Integracao.Contratos
{
    public class NotaFiscalSaidaIntegracaoContract : ContractBase
    {
        /// <summary>
        /// The note's order number (NUMORD), the key of its integration control.
        /// </summary>
        [Map("Codigo")]
        public int NumeroOrdem { get; set; }

        [Map("Numero")]
        public string NumeroNota { get; set; }
    }
}
