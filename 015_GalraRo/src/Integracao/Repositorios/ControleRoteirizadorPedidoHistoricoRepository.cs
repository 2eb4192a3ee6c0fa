/*
 * Repository for ControleRoteirizadorPedidoHistorico entities that loads the history entries of
 * one ControleRoteirizadorPedido.
 */
using System.Collections.Generic;
using GalraRo.Domain.Orcamento.Entities.Integracao;
using GalraRo.Repositorios.Integracao;
using GalraRo.Spring.Data.NHibernate;
using NHibernate.Criterion;

namespace GalraRo.Integracao.Repositorios {

    public class ControleRoteirizadorPedidoHistoricoRepository : RepositoryBase<ControleRoteirizadorPedidoHistorico>, IControleRoteirizadorPedidoHistoricoRepository {
        public IList<ControleRoteirizadorPedidoHistorico> ObterHistoricosPorIDControleRoteirizacao(int id) {
            ControleRoteirizadorPedidoHistorico controleRoteirizadorPedidoHistoricoAlias = null;
            ControleRoteirizadorPedido controleRoteirizadorPedidoAlias = null;

            // Joins each history row to its parent pedido control so the filter can use the
            // parent's Id.
            return Session.QueryOver<ControleRoteirizadorPedidoHistorico>(() => controleRoteirizadorPedidoHistoricoAlias)
                .JoinAlias(() => controleRoteirizadorPedidoHistoricoAlias.ControleRoteirizadorPedido, () => controleRoteirizadorPedidoAlias)
                .Where(() => controleRoteirizadorPedidoAlias.Id == id)
                .OrderBy(() => controleRoteirizadorPedidoHistoricoAlias.DataStatus).Asc
                .List();
        }   
    }
}
