/*
 * Defines associated-account access, returning a ledger account oid from a chart-of-accounts oid
 * and a supplier oid.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Contabilidade;

namespace GalraRo.Repositorios.Contabilidade
{
    [ObjectMap("ContaAssociadaRepository")]
    public interface IContaAssociadaRepository : IRepositoryBase<ContaAssociada>
    {
        int ObterOidContaContabil(int oidPlanoDeContas, int oidFonecedor);
    }
}
