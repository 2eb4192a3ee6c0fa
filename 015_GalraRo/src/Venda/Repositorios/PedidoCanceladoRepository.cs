/*
 * Reads cancellation records through the NHibernate Session inherited from RepositoryBase, using
 * QueryOver with a typed alias for filters and projections. One query returns the highest Id and
 * the other loads a single record by its Id.
 */
using System.Linq;
using NHibernate.Criterion;
using NHibernate.Linq;
using System.Linq.Expressions;

using GalraRo.Data;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data.NHibernate;

namespace GalraRo.Venda.Repositorios{
    public class PedidoCanceladoRepository: RepositoryBase<PedidoCancelado>, IPedidoCanceladoRepository{

        /// <summary>
        /// Pega o último Id do cancelamento
        /// </summary>
        public int ObterUltimoID(){
            PedidoCancelado pedidoCanceladoAlias = null;
            // Sorts by Id descending and projects only that column, then takes one row. With an
            // empty table, SingleOrDefault<int> yields 0.
            return (Session.QueryOver<PedidoCancelado>(() => pedidoCanceladoAlias).OrderBy(() => pedidoCanceladoAlias.Id).Desc.Select(
                    Projections.Property(() => pedidoCanceladoAlias.Id)
                ).Take(1).SingleOrDefault<int>());
        }

        public PedidoCancelado ObterPedidoCanceladoComprovanteCredito(int IdPedidoCancelado){
            PedidoCancelado pedidoCanceladoAlias = null;
            // SingleOrDefault returns null when no row has the given Id.
            var result = Session.QueryOver<PedidoCancelado>(() => pedidoCanceladoAlias)
                .Where(() => pedidoCanceladoAlias.Id == IdPedidoCancelado).SingleOrDefault();
            return result;
        }
    }
}
