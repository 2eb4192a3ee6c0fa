/*
 * Defines deletion-record access, adding one void operation keyed by an int deletion code.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Comum;

namespace GalraRo.Repositorios.Comum
{
    [ObjectMap("ExcluidoRepository")]
    public interface IExcluidoRepository : IRepositoryBase<Excluido>
    {
        void ExcluirDependenciasMasterEn(int codigoExclusao);
    }
}
