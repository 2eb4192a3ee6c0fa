/*
 * Repository contract for client cost centers: on top of the base repository, it lists them by
 * client oid and cost-center name, and gets a name from an id.
 */
using System.Collections.Generic;
using GalraRo.Data;
using GalraRo.Core;
using GalraRo.Domain.Orcamento.Entities.Cliente;

namespace GalraRo.Repositorios.Cliente
{
    [ObjectMap("ClienteCentroCustoRepository")]
    public interface IClienteCentroCustoRepository : IRepositoryBase<ClienteCentroCusto>
    {
        IList<ClienteCentroCusto> Listar(int oidCliente, string nomeCentroCusto);

        string ObterNome(int idCentroCusto);
    }
}
