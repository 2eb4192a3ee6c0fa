/*
 * Persists ItemPreVenda entities through RepositoryBase alone, adding no queries of its own.
 */
using GalraRo.Entidades.Venda;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data.NHibernate;

namespace GalraRo.Venda.Repositorios.Orcamento
{
    using GalraRo.Spring.Data.NHibernate;
    using GalraRo.Security;


    public class ItemPreVendaRepository : RepositoryBase<GalraRo.Entidades.Venda.ItemPreVenda>, GalraRo.Repositorios.Venda.Orcamento.IItemPreVendaRepository
    {
        
    }
}
