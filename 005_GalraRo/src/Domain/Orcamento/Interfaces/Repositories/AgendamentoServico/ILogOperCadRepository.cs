/*
 * Repository contract for LogOperCad records. One method writes a log entry from a file name,
 * order number, operation code, supplier id, product, branch, reference, system and option.
 * Another reads the entries for an order number.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.AgendamentoServico;
using System.Collections.Generic;

namespace GalraRo.Domain.Orcamento.Interfaces.Repositories.AgendamentoServico
{
    [ObjectMap("LogOperCadRepository")]
    public interface ILogOperCadRepository : IRepositoryBase<LogOperCad>
    {
        void GravarLogOperCad(string arquivo,
                              int numord,
                              string codigoOperacao,
                              int OidFornecador,
                              string codigoProduto,
                              string CodigoFilial,
                              string referencia,
                              string sistema,
                              string opcao);

        /// <summary>
        /// somenteLeitura is true whenever a caller omits it.
        /// </summary>
        IList<LogOperCad> ObterPorNumeroOrdem(int numeroOrdem, bool somenteLeitura = true);
    }
}
