/*
 * Maps client cost-centre rows. They are identified by cost-centre name plus client oid, not by
 * the numeric ID_CLIENTECENTROCUSTO column, which is stored as an ordinary required value.
 */
using FluentNHibernate.Mapping;
using Modelo = GalraRo.Domain.Orcamento.Entities.Cliente;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Mappings.Cliente
{
    public class ClienteCentroCustoMap : ClassMap<Modelo.ClienteCentroCusto>
    {
        public ClienteCentroCustoMap()
        {
            Table("CLIENTECENTROCUSTO");

            DynamicUpdate();
            // Rows are kept in NHibernate's second-level cache with a read-write strategy, so
            // changes made through NHibernate keep the cached copy consistent.
            Cache.ReadWrite();
            LazyLoad();

            CompositeId()
                .KeyProperty(x => x.NomeCentroCusto, "NOMECENTROCUSTO")
                .KeyProperty(x=>x.OidCliente ,"OIDCLIENTE");

            Map(x => x.IdClienteCentroCusto)
                .Column("ID_CLIENTECENTROCUSTO")
                .Not.Nullable()
                .Precision(10);

            Map(x => x.Ramal)
                .Column("Ramal")
                .Length(30);

            Map(x => x.Solicitante)
                .Column("Solicitante")
                .Length(30);
        }
    }
}
