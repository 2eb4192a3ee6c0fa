/*
 * Maps ItemFaturado to the ItemFaturado table with a database-generated key. ITEM, PEDIDO, FILIAL
 * and NUMEROLISTA are each mapped twice: once as a writable scalar and once as a read-only lazy
 * reference. Inserts and updates set those columns only through the scalars, while the references
 * exist for navigation. Each reference loads with its own select on first access, and a missing
 * target row gives null instead of an error.
 */
using GalraRo.Entidades.Venda.Faturamento;

namespace GalraRo.Venda.Repositorios.Mapeamentos
{
    using FluentNHibernate.Mapping;
    using GalraRo.Entidades.Empresa;
    using GalraRo.Entidades.Transporte;
    using GalraRo.Entidades.Venda;

    public class ItemFaturadoMap : ClassMap<ItemFaturado>
    {
        public ItemFaturadoMap()
        {
            Table("ItemFaturado");
            DynamicUpdate();
            // Class-level LazyLoad lets NHibernate hand out proxies for ItemFaturado that load on
            // first member access.
            LazyLoad();

            // Identity ids come from the database, so saving a new item runs its INSERT at once to
            // learn the ID.
            Id(m => m.Id, "ID").GeneratedBy.Identity();

            Map(m => m.NumeroLista, "NUMEROLISTA");
            Map(m => m.DataCancelamento, "CANCELADO");
            Map(m => m.DataFaturamento, "FATURADO");
            Map(m => m.SituacaoManutencao, "SITMANUT");
            Map(m => m.Quantidade, "Quant");
            Map(m => m.CodigoProduto, "CODPRO");
            Map(m => m.Roteirizador, "ROTEIRIZADOR");
            Map(m => m.CargaRoteirizador, "CARGAROTEIRIZADOR");
            Map(m => m.NumeroItemPedido, "ITEM");
            Map(m => m.NumeroPedido, "PEDIDO");
            Map(m => m.CodigoFilial, "FILIAL");
            Map(m => m.NomeUsario, "USUARIO");
            Map(m => m.Estacao, "ESTACAO");
            Map(m => m.Reservado, "RESERVADO");
            Map(m => m.OrdemEntrega, "OrdemEntrega");
            Map(m => m.ViaOrdemSeparacao, "ViaOrdemSeparacao");
            Map(m => m.NumeroPedidoTransferencia, "NUMPEDTRANSFERENCIA");
            Map(m => m.DestinoRoteirizador, "DESTINOROTEIRIZADOR");

            // NotFound.Ignore turns a dangling ITEM value into a null ItemPedido instead of an
            // exception on load.
            References(m => m.ItemPedido, "ITEM")
                .LazyLoad()
                .Fetch.Select()
                .NotFound.Ignore()
                .ReadOnly();

            References(m => m.Pedido, "PEDIDO")
                .LazyLoad()
                .Fetch.Select()
                .NotFound.Ignore()
                .ReadOnly();

            // PropertyRef joins FILIAL to Filial's Codigo property rather than to Filial's primary
            // key.
            References(m => m.Filial, "FILIAL")
                .PropertyRef(x => x.Codigo)
                .LazyLoad()
                .Fetch.Select()
                .NotFound.Ignore()
                .ReadOnly();

            // NUMEROLISTA doubles as the key of the Carga reference; like the others it is
            // read-only here.
            References(m => m.Carga, "NUMEROLISTA")
                .LazyLoad()
                .Fetch.Select()
                .NotFound.Ignore()
                .ReadOnly();
        }
    }
}
