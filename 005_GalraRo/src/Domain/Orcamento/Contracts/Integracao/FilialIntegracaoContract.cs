/*
 * Branch reference holding its text Codigo alongside the numeric Oid.
 */
using GalraRo.Core;
using GalraRo.Core.Reflection;

namespace GalraRo.Domain.Orcamento.Contracts.Integracao
{
    public partial class FilialIntegracaoContract : ContractBase
    {
        public string Codigo { get; set; }
        public int Oid { get; set; }
    }    
}
