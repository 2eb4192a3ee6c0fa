/*
 * Transfer contract pairing a message code with an NCM code.
 */
using GalraRo.Core;
using GalraRo.Core.Reflection;

namespace GalraRo.Empresa.Franquia.Contratos
{
    public class RelacionamentoFranquiaContract : ContractBase
    {
        public string CodigoMensagem { get; set; }
        public string CodigoNCM { get; set; }
    }
}
