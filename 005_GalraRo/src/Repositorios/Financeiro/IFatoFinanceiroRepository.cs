using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Financeiro;
using GalraRo.Financeiro;
using System.Collections.Generic;

namespace GalraRo.Repositorios.Financeiro
{
    /// <summary>
    /// Passing null for either nullable filter leaves that criterion out of the query.
    /// </summary>
    [ObjectMap("FatoFinanceiroRepository")]
    public interface IFatoFinanceiroRepository : IRepositoryBase<FatoFinanceiro>
    {
        /// <summary>
        /// Obter os fatos financeiros associados a um documento (Conta a Pagar ou Receber/Avulso/Parcelas)
        /// </summary>
        /// <param name="oidConta">Conta a receber ou pagar</param>
        IList<FatoFinanceiro> ObterPelaConta(int oidConta, TipoDeAtoFinanceiro? oidTipoAtoFinanceiro, SituacaoFatoFinanceiro? situacaoFato);
    }
}
