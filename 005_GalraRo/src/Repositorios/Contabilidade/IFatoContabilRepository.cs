/*
 * Defines accounting-fact access, returning the ContaContabil for an origin oid and a supplier
 * oid.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Contabilidade;

namespace GalraRo.Repositorios.Contabilidade
{
    [ObjectMap("FatoContabilRepository")]
    public interface IFatoContabilRepository : IRepositoryBase<FatoContabil>
    {
        ContaContabil ObterContaContabilApartirDaOrigem(int oidOrigem, int oidFonecedor);
    }
}
