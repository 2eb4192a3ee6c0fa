/*
 * Maps Cliente onto CLIENTE_R. Direct columns cover the key, names, document and person type.
 * Several other properties are formulas: subselects against aditivo, COMUNICACAO and
 * pessoa_r/AGRUPAMENTO keyed by the client's OID, each wrapped in max so that exactly one value
 * comes back even when several rows match. Sellers, addresses and communications are collections
 * keyed by RITEM and loaded lazily.
 */
using GalraRo.Entidades.Cliente;
using GalraRo.Entidades.Vendedor;
using FluentNHibernate.Mapping;

namespace GalraRo.Cliente.Repositorios.Mapeamentos
{
    public class ClienteMap : ClassMap<Entidades.Cliente.Cliente>
    {
        public ClienteMap()
        {
            Table("CLIENTE_R");
            // DynamicUpdate writes only changed columns on UPDATE. Cache.ReadWrite puts the entity
            // in the second-level cache, and LazyLoad lets references to Cliente be proxies.
            DynamicUpdate();
            Cache.ReadWrite();
            LazyLoad();

            Id(m => m.Codigo, "OID");
            Map(m => m.Nome, "NOME");
            Map(m => m.RazaoSocial, "RAZAOSOCIAL");
            Map(m => m.CpfCnpj, "IDENTIFICADOR");
            Map(m => m.CodigoTipoPessoa, "CID");
            // Formula properties are computed in the SELECT and are never written on insert or
            // update. The unqualified OID inside each subselect refers to the client row being
            // loaded.
            Map(m => m.Apelido).Formula("(select max(a.SVALOR) from aditivo a where a.RDEFINICAO = 23735 and a.ritem = OID)");
            Map(m => m.Celular).Formula("(select max(a.VALOR) from COMUNICACAO a where a.RTIPO = 1075 and a.ritem = OID)");
            // CodigoVendedorRelacionado and VendedorRelacionado read the same aditivo definition,
            // one from NVALOR and the other from SVALOR.
            Map(m => m.CodigoVendedorRelacionado).Formula("(select max(a.NVALOR) from aditivo a where a.ritem = OID and a.RDEFINICAO = 20202)");
            Map(m => m.VendedorRelacionado).Formula("(select max(a.SVALOR) from aditivo a where a.ritem = OID and a.RDEFINICAO = 20202)");
            Map(m => m.Contato).Formula("(select max(p.nome) from pessoa_r p, AGRUPAMENTO a where  p.oid = a.RITEM and  a.RGRUPO = OID)");
            Map(m => m.DataNascimento).Formula("(select max(a.DTVALOR) from aditivo a where a.RDEFINICAO = 16353 and a.ritem = OID)");
            Map(m => m.Email).Formula("(select max(a.VALOR) from COMUNICACAO a where a.RTIPO = 32979 and a.ritem = OID)");
            Map(m => m.ContribuinteImpressaoOrcamento).Formula("(select max(a.svalor) from aditivo a where a.rdefinicao = 17648 and a.ritem = OID)");

            // VendedoresRelacionados uses ADITIVO as its link table. RITEM points to the client,
            // and NVALOR is matched against the seller's CodigoPessoa rather than the seller's
            // key. The Where clause limits the link rows to the same definition read above and to
            // NVALOR greater than 7. SaveUpdate cascades saves to the sellers.
            HasManyToMany(m => m.VendedoresRelacionados)
                .Table("ADITIVO")
                .ParentKeyColumn("RITEM")
                .ChildKeyColumn("NVALOR")
                .ChildPropertyRef("CodigoPessoa")
                .Where(string.Format("RDEFINICAO  = {0} AND NVALOR > 7", 20202))
                .LazyLoad()
                .Fetch.Select()
                .Cascade.SaveUpdate();

            // Enderecos is not Inverse, so this collection itself writes RITEM on the address
            // rows. AllDeleteOrphan deletes an address once it is removed from the list.
            HasMany(m => m.Enderecos)
                .KeyColumn("RITEM")
                .LazyLoad()
                .Fetch.Select()
                .Cascade.AllDeleteOrphan();

            // Comunicacoes is Inverse, so this collection never writes RITEM; the communication
            // entity's own mapping must set it. AllDeleteOrphan still deletes a communication that
            // is removed from the collection.
            HasMany(m => m.Comunicacoes)
                .KeyColumn("RITEM")
                .Inverse()
                .LazyLoad()
                .Fetch.Select()
                .Cascade.AllDeleteOrphan();
        }        
    }
}
