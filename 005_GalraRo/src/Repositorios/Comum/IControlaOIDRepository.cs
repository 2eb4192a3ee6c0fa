/*
 * Issues a new int oid; nomeClasse is optional and defaults to null.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Comum;

namespace GalraRo.Repositorios.Comum
{
    [ObjectMap("ControlaOIDRepository")]
    public interface IControlaOIDRepository : IRepositoryBase<ControlaOID>
    {
        int ObterNovoOID(string nomeClasse = null);
    }
}
