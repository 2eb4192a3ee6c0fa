using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Produto;
using GalraRo.Produto.Contratos;
using System.Collections.Generic;

namespace GalraRo.Repositorios.Produto
{
    /// <summary>
    /// Product classes. There are two Listar overloads, one unpaged and one paged.
    /// </summary>
    [ObjectMap("ClasseRepository")]
    public interface IClasseRepository : IRepositoryBase<Entidades.Produto.Classe>
    {
        /// <summary>
        /// Listar as classes
        /// </summary>
        /// <returns>Retorna lista de classes</returns>
        IList<Entidades.Produto.Classe> Listar();

        /// <summary>
        /// Listar as classes
        /// </summary>
        /// <param name="filtros">Filtros de busca de classes</param>
        /// <returns>Lista de Classe em PageMessage</returns>
        PageMessage<Entidades.Produto.Classe> Listar(FiltrosListarClassesContract filtros);
    }
}
