/*
 * Defines item status access: reads an item's latest forecast situation as an oid or as a code,
 * resolves a situation code to its status oid, and writes a new status.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Compra;

namespace GalraRo.Repositorios.Compra
{
    [ObjectMap("StatusDoItemRepository")]
    public interface IStatusDoItemRepository : IRepositoryBase<StatusDoItem>
    {
        int ObterOidUltimaSituacaoPrevisao(int oidItem);
        int ObterCodigoUltimaSituacaoPrevisao(int oidItem);
        /// <summary>
        /// observacao defaults to an empty string, so callers may leave it out.
        /// </summary>
        void GravarNovoStatusDoItem(int oidItem, int oidStatus, string observacao = "");
        int ObterOidStatusSituacaoPrevisao(int codigoSituacaoPrevisao);
    }
}
