/*
 * Maps AcaoFinanceira to its table with assigned identifiers. The account and act keys are written
 * through plain integer columns. The related AtoFinanceiro, ContaReceber and ContaPagar are lazy,
 * read-only references built over those same columns.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Financeiro;

namespace GalraRo.Financeiro.Repositorios.Mapeamentos
{
    public class AcaoFinanceiraMap : ClassMap<AcaoFinanceira> 
    {
        public AcaoFinanceiraMap() 
        {
            Table("AcaoFinanceira");

            // Updates send only the columns that changed.
            DynamicUpdate();
            // Rows with OID up to 100000 are never loaded through this mapping.
            Where("OID > 100000");

            Id(m => m.Oid, "OID").GeneratedBy.Assigned();
            Map(m => m.OidConta, "RCONTA");
            Map(m => m.OidAtoFinanceiro, "rAtoFinanceiro");

            References(m => m.AtoFinanceiro, "rAtoFinanceiro").LazyLoad()
                                           .Not.Insert().Not.Update()
                                           .NotFound.Ignore()
                                           .ReadOnly()
                                           .Fetch.Select();
            
            // ContaReceber and ContaPagar share the rConta column, so one key is looked up in both
            // tables. NotFound.Ignore leaves the side with no matching row null instead of
            // throwing.
            References(m => m.ContaReceber, "rConta").LazyLoad()
                                           .Not.Insert().Not.Update()
                                           .NotFound.Ignore()
                                           .ReadOnly()
                                           .Fetch.Select();

            References(m => m.ContaPagar, "rConta").LazyLoad()
                                           .Not.Insert().Not.Update()
                                           .NotFound.Ignore()
                                           .ReadOnly()
                                           .Fetch.Select();
        }
    }
}
