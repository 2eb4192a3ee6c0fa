/*
 * Maps the header of a checking list: its date, in-use flag, branch, note and status. It also maps
 * the list entries that hang off it through Listas.
 */
using FluentNHibernate.Mapping;
using Modelo = GalraRo.Domain.Orcamento.Entities.Compra.Conferencia;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Mappings.Compra.Conferencia
{
    public class ConferePedidoMap : ClassMap<Modelo.ConferePedido>
    {
        public ConferePedidoMap()
        {
            Table("CONFEREPEDIDO");

            LazyLoad();
            DynamicUpdate();

            // The database assigns NUMEROLISTA on insert, so NHibernate runs the INSERT as soon as
            // a new list is saved, to obtain the key its entries need.
            Id(x => x.NumeroLista)
                .GeneratedBy.Identity()
                .Column("NUMEROLISTA");

            Map(x => x.Data)
                .Column("DATA");

            Map(x => x.EmUso)
                .Column("EMUSO")
                .Precision(1);

            Map(x => x.CodigoFilial)
                .Column("FILIAL")
                .Length(2);

            Map(x => x.Observacao)
                .Column("OBSERVACAO")
                .Length(254);

            Map(x => x.Situacao)
                .Column("SITUACAO")
                .Precision(1);

            // Entries are found by NUMEROLISTA alone and fetched with a separate select the first
            // time Listas is read.
            HasMany(x => x.Listas)
                .Table("CONFEREPEDIDOLISTA")
                .KeyColumn("NUMEROLISTA")
                .LazyLoad()
                .NotFound.Ignore()
                .Fetch.Select();
        }
    }
}
