using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Financeiro;
using System.Collections.Generic;

namespace GalraRo.Repositorios.Financeiro
{
    /// <summary>
    /// Charge entities are used in the instalment calculation.
    /// </summary>
    [ObjectMap("EncargoRepository")]
    public interface IEncargoRepository : IRepositoryBase<Encargo>
    {
        /// <summary>
        /// Método responsável por buscar os encargos usados no cálculo da parcela.
        /// </summary>
        /// <param name="oidDocumento">Código do documento da parcela</param>
        /// <param name="oidTipoEncargoDesconto">Tipo do encargo na parcela</param>
        /// <returns>Objeto de encargo</returns>
        IList<Encargo> ObterEncargoDescontoParaCalculo(int oidDocumento, int oidTipoEncargoDesconto = 7);
    }
}
