/*
 * Maps DespesaVendas onto table DESPESAVENDAS. It uses a database-identity ID and read-write
 * second-level caching, and its updates send only changed columns.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Venda.SimulacaoPreco;


namespace GalraRo.Infrastructure.Data.NH.Orcamento.Mappings.Venda.Simulacao
{
    public class DespesaVendasMap : ClassMap<DespesaVendas>
    {
        public DespesaVendasMap()
        {
            Table("DESPESAVENDAS");
            DynamicUpdate();
            LazyLoad();
            Cache.ReadWrite();
            // The database generates ID, so saving a new instance inserts it at once to let
            // NHibernate read the key back.
            Id(x => x.Id).GeneratedBy.Identity().Column("ID");
            Map(x => x.Descricao)
                .Column("DESCRICAO");
            Map(x => x.Valor)
                .Column("VALOR");
            Map(x => x.Percentual)
                .Column("PERCENTUAL");
            Map(x => x.Comissao)
                .Column("COMISSAO");
            Map(x => x.Editavel)
                .Column("EDITAVEL");
            Map(x => x.Inativo)
            .Column("INATIVO");
        }
    }
}
