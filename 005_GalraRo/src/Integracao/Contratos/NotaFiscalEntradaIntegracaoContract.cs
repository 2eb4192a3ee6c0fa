using GalraRo.Core;

namespace GalraRo.Integracao.Contratos
{
    public class NotaFiscalEntradaIntegracaoContract : ContractBase
    {
    }
}
