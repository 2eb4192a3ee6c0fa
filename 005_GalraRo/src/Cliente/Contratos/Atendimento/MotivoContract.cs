/*
 * A code and name pair for a service reason, derived from ContractBase.
 */
namespace GalraRo.Cliente.Contratos.Atendimento
{
    public class MotivoContract : Core.ContractBase
    {
        #region Properties
        public string Codigo { get; set; }
        public string Nome { get; set; } 
        #endregion 
    }
}
