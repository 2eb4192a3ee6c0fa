/*
 * Maps EnderecoCliente onto ENDERECO as a lazily proxied, second-level cached entity with
 * caller-assigned keys, storing Logradouro in the RUA column.
 */
using System.Data.SqlTypes;
using System.Linq;
using FluentNHibernate.Conventions.Inspections;
using FluentNHibernate.Mapping;

using GalraRo.Entidades.Cliente;
using GalraRo.Entidades.Comum;
using NHibernate.Util;
using NHibernate.Cfg;
using NHibernate;

namespace GalraRo.Fornecedor.Repositorios.Mapeamentos
{
    public class EnderecoClienteMap : ClassMap<EnderecoCliente>
    {
        public EnderecoClienteMap()
        {
            Table("ENDERECO");

            LazyLoad();

            Cache.ReadWrite();

            // Only changed columns are sent on UPDATE.
            DynamicUpdate();

            Id(m => m.Codigo, "OID").GeneratedBy.Assigned();
            Map(m => m.Cep, "CEP");
            Map(m => m.Bairro, "BAIRRO");
            Map(m => m.Complemento, "COMPLEMENTO");
            Map(m => m.Logradouro, "RUA");
            Map(m => m.Numero, "NUMERO");
            Map(m => m.Referencia, "REFERENCIA");

            References(m => m.Cidade, "RCIDADE").LazyLoad().Fetch.Select();
            // Classifications hang on RITEM. AllDeleteOrphan saves and deletes them with the
            // address, and deletes any one removed from the collection.
            HasMany(m => m.ClassificacoesNh).KeyColumn("RITEM").LazyLoad().Cascade.AllDeleteOrphan();
        }
    }
}
