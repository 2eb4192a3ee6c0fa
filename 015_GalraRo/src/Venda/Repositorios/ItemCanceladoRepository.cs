/*
 * Reads the highest Codigo stored for cancelled items, so callers can derive the next identifier.
 */
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data.NHibernate;
using System.Linq;

namespace GalraRo.Venda.Repositorios
{
    public class ItemCanceladoRepository : RepositoryBase<ItemCancelado>, IItemCanceladoRepository
    {
        public int ObterUltimoID()
        {
            ItemCancelado itemCanceladoAlias = null;
            // The query sorts Codigo descending and keeps one value, and SingleOrDefault<int>
            // yields 0 when the table is empty.
            return Session.QueryOver(() => itemCanceladoAlias).OrderBy(() => itemCanceladoAlias.Codigo).Desc.Select(p => p.Codigo).Take(1).SingleOrDefault<int>();
        }
    }
}
