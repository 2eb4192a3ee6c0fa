/*
 * A code and description pair for an activity, derived from ContractBase.
 */
namespace GalraRo.Cliente.Contratos.Atendimento
{
    public class AtividadeContract : Core.ContractBase
    {
        #region Properties
        public string Codigo { get; set; }
        public string Descricao { get; set; } 
        #endregion  
    }
}
