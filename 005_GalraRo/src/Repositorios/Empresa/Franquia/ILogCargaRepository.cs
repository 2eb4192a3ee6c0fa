/*
 * Repository contract for LogCarga entities, mapped to LogCargaRepository, base operations only.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Empresa.Franquia;

namespace GalraRo.Repositorios.Empresa.Franquia
{
    [ObjectMap("LogCargaRepository")]
    public interface ILogCargaRepository : IRepositoryBase<LogCarga>
    {
    }
}
