/*
 * Declares lookups of functionalities, listed by module name or fetched by integer code or by
 * short code.
 */
using GalraRo.Data;
using GalraRo.Entidades.Seguranca;
using GalraRo.Core;
using System.Collections.Generic;
namespace GalraRo.Repositorios.Seguranca
{
    [ObjectMap("FuncionalidadeRepository")]
    public interface IFuncionalidadeRepository : IRepositoryBase<Funcionalidade>
    {
        IList<Funcionalidade> ListarPorModulo(string nomeModulo);
        Funcionalidade Obter(int codigo);
        /// <summary>
        /// Looks up by sigla alone, while IAcaoRepository needs a functionality code too.
        /// </summary>
        Funcionalidade Obter(string sigla);
    }
}
