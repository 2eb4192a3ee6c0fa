/*
 * Maps the CEP table to Cep, keyed by the postal code itself, with its street, district, city name
 * and state.
 */
using GalraRo.Entidades.Comum;

namespace GalraRo.Dominio.Repositorios.Mapeamentos  { 

    public class CepMap : FluentNHibernate.Mapping.ClassMap<Cep>
    {
        public CepMap()
        {
            Table("CEP");

            LazyLoad();
            Cache.ReadWrite();
            DynamicUpdate();
            Id(m => m.Codigo, "CEP").GeneratedBy.Assigned();
            Map(m => m.TipoLogradouro, "TipoLogradouro");
            Map(m => m.Logradouro, "Logradouro");
            Map(m => m.Bairro, "Bairro");
            Map(m => m.NomeCidade, "Cidade");
            Map(m => m.SiglaUf, "UF");
            Map(m => m.InfoComplementar, "ComplementoLogradouro");
            // Inserts and updates leave rCidade alone, so through this mapping the city link can
            // only be read.
            References(m => m.Cidade, "rCidade").Not.Insert().Not.Update().LazyLoad().Fetch.Select();
            
        }
    }
    
}
