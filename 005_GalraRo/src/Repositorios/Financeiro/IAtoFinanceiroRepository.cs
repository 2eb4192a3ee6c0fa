using GalraRo.Core;
using GalraRo.Data;
using System.Collections.Generic;

namespace GalraRo.Repositorios.Financeiro
{
    /// <summary>
    /// The entity type is fully qualified here, so the namespace name Financeiro and the entity
    /// namespace are not confused.
    /// </summary>
    [ObjectMap("AtoFinanceiroRepository")]
    public interface IAtoFinanceiroRepository : IRepositoryBase<Entidades.Financeiro.AtoFinanceiro>
    {
        /// <summary>
        /// Metodo responsável por buscar os atos financeiros pelo oid da conta a pagar.
        /// </summary>
        /// <param name="oidContaPagar">Oid da conta a pagar a ser pesquisado</param>
        /// <param name="oidTipo">Tipo do ato financeiro a ser pesquisado</param>
        /// <param name="somenteLeitura">Indica se é consulta</param>
        /// <returns>Lista de atos financeiros</returns>
        IList<Entidades.Financeiro.AtoFinanceiro> ObterPorContaPagar(int oidContaPagar, int oidTipo = 7, bool somenteLeitura = true, bool ignorarEstornados = true);
    }
}
