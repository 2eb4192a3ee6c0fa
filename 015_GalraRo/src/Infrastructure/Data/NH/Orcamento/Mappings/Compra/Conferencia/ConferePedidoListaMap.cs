/*
 * Maps one product's entry on a checking list for a given purchase order and invoice. It links
 * that entry to its checked items and lots, and to the product, order and invoice rows. Its key
 * columns also serve as the foreign-key columns.
 */
using FluentNHibernate.Mapping;
using Modelo = GalraRo.Domain.Orcamento.Entities.Compra.Conferencia;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Mappings.Compra.Conferencia
{
    public class ConferePedidoListaMap : ClassMap<Modelo.ConferePedidoLista>
    {
        public ConferePedidoListaMap()
        {
            Table("CONFEREPEDIDOLISTA");

            LazyLoad();
            DynamicUpdate();

            CompositeId()
                .KeyProperty(x => x.NumeroLista, "NUMEROLISTA")
                .KeyProperty(x => x.NumeroPedido, "NUMPED")
                .KeyProperty(x => x.NumeroOrdemNota, "NUMORD")
                .KeyProperty(x => x.CodigoProduto, "CODPRO");

            HasMany(x => x.Itens)
                .Table("CONFEREPEDIDOITEM")
                .KeyColumns.Add("NUMEROLISTA", "NUMPED", "NUMORD", "CODPRO")
                .LazyLoad()
                .NotFound.Ignore()
                .Fetch.Select();


            HasMany(x => x.Lotes)
                .Table("CONFEREPEDIDOITEMLOTE")
                .KeyColumns.Add("NUMEROLISTA", "NUMPED", "NUMORD", "CODPRO")
                .LazyLoad()
                .NotFound.Ignore()
                .Fetch.Select();


            // CODPRO is already written through the composite id, so ReadOnly stops a second
            // write. NotFound.Ignore leaves Produto null when no row matches.
            References(m => m.Produto, "CODPRO")
               .LazyLoad()
               .Fetch.Select()
               .NotFound.Ignore()
               .ReadOnly();

            References(m => m.PedidoCompra, "NUMPED")
                .LazyLoad()
                .Fetch.Select()
                .NotFound.Ignore()
                .ReadOnly();

            References(m => m.NotaFiscalEntrada, "NUMORD")
                .LazyLoad()
                .Fetch.Select()
                .NotFound.Ignore()
                .ReadOnly();
        }
    }
}
