/*
 * Maps Cidade to CIDADE_R. The OID column is used three ways: as the key, as a read-only Oid copy
 * and as the Item join. RPROVINCIA joins the Estado.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Comum;

namespace GalraRo.Dominio.Repositorios.Mapeamentos
{
    public class CidadeMap : ClassMap<Cidade>
    {
        public CidadeMap()
        {
            Table("CIDADE_R");
            DynamicUpdate();
            Cache.ReadWrite();

            Id(m => m.Codigo, "OID").GeneratedBy.Assigned();

            Map(m => m.Oid, "OID").ReadOnly();
            Map(m => m.DDD, "DDD");
            Map(m => m.Cep, "CEPCIDADE");
            Map(m => m.Nome, "Nome");

            // OID is already written as the key, so Not.Insert and Not.Update keep this reference
            // from putting the same column into INSERT or UPDATE a second time.
            References(m => m.Item, "OID")
             .Not.Insert()
             .Not.Update()
             .Fetch.Join();

            References(m => m.Estado, "RPROVINCIA")
                .Fetch.Join();
        }
    }
}
