/*
 * Repository contract for DocumentoOrigem entities, mapped to DocumentoOrigemRepository, base
 * operations only.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Financeiro;

namespace GalraRo.Repositorios.Financeiro
{
    [ObjectMap("DocumentoOrigemRepository")]
    public interface IDocumentoOrigemRepository : IRepositoryBase<DocumentoOrigem>
    {
    }
}
