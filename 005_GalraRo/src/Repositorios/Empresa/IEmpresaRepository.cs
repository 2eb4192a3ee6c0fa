/*
 * Declares one company lookup that returns the Empresa for a user oid; it extends no base
 * repository.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Seguranca;

namespace GalraRo.Repositorios.Empresa
{
    [ObjectMap("EmpresaRepository")]
    public interface IEmpresaRepository
    {
        GalraRo.Entidades.Empresa.Empresa ObterEmpresaUsuario(int oidUsuario);
        
    }
}
