/*
 * Maps ControleRoteirizadorPedidoHistorico rows, each holding a status, its date and a note, and
 * links each one to its parent ControleRoteirizadorPedido through IdControleRoteirizadorPedido.
 */
using FluentNHibernate.Mapping;
using GalraRo.Domain.Orcamento.Entities.Integracao;

namespace GalraRo.Integracao.Repositorios.Mapeamentos
{
    public class ControleRoteirizadorPedidoHistoricoMap : ClassMap<ControleRoteirizadorPedidoHistorico>
    {
        public ControleRoteirizadorPedidoHistoricoMap()
        {
            Table("ControleRoteirizadorPedidoHistorico");

            // Generator
            Id(m => m.Id, "Id").GeneratedBy.Identity();

            // This is the same key column that the parent's Historicos collection reads. The
            // parent itself is loaded lazily, by its own select.
            References<ControleRoteirizadorPedido>(m => m.ControleRoteirizadorPedido, "IdControleRoteirizadorPedido").Fetch.Select().LazyLoad();

            Map(m => m.OidStatus, "OidStatus");
            Map(m => m.DataStatus, "DataStatus");
            Map(m => m.Observacao, "Observacao");
        }
    }
}
