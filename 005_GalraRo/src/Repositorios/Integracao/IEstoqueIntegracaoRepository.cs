/*
 * EstoqueIntegracao repository whose one query picks a record by branch oid, deposit code and
 * product code together.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.Integracao;

namespace GalraRo.Repositorios.Integracao
{
    [ObjectMap("EstoqueIntegracaoRepository")]
    public interface IEstoqueIntegracaoRepository : IRepositoryBase<EstoqueIntegracao>
    {
        EstoqueIntegracao Obter(int oidFilial, string codigoDeposito, string codigoProduto);
    }
}
