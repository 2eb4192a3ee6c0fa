/*
 * Maps Pagamento to PAGAMENTO with assigned OIDs. Its foreign keys are stored as plain integer
 * properties, and read-only lazy references sit over the same columns. Writes therefore go only
 * through the integer properties, and each reference is loaded on access by its own select.
 * RDOCDEORIGEM backs both ContaReceber and ContaPagar, and RTIPO backs both CategoriaTipo and
 * Tipo.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Financeiro;

namespace GalraRo.Financeiro.Repositorios.Mapeamentos  
{
    public class PagamentoMap : ClassMap<Pagamento> 
    {
        public PagamentoMap() 
        {
            Table("PAGAMENTO");

            DynamicUpdate();
            // Payments with OID up to 100000 are hidden from every query that goes through this
            // mapping.
            Where("OID > 100000");
            Id(m => m.Oid, "OID").GeneratedBy.Assigned();
            Map(m => m.OidDocumento, "RDOCDEORIGEM");
            Map(m => m.OidAcaoFinanceira, "RACAOFINANCEIRA");
            Map(m => m.OidTipo, "RTIPO");
            Map(m => m.OidSituacao, "RSITUACAO");
            Map(m => m.OidMoeda, "RMOEDA");
            Map(m => m.Valor, "VALOR");

            // Not.Insert and Not.Update stop this reference from also writing RACAOFINANCEIRA,
            // which OidAcaoFinanceira already maps. Setting only the object does not change the
            // stored key.
            References(m => m.AcaoFinanceira, "RACAOFINANCEIRA").LazyLoad()
                                                                .Not.Insert().Not.Update()
                                                                .NotFound.Ignore()
                                                                .ReadOnly()
                                                                .Fetch.Select();
            
            // The same document key is looked up both as a receivable and as a payable. A missing
            // row leaves that side null instead of throwing.
            References(m => m.ContaReceber, "RDOCDEORIGEM").LazyLoad()
                                                           .Not.Insert().Not.Update()
                                                           .NotFound.Ignore()
                                                           .ReadOnly()
                                                           .Fetch.Select();

            References(m => m.ContaPagar, "RDOCDEORIGEM").LazyLoad()
                                                         .Not.Insert().Not.Update()
                                                         .NotFound.Ignore()
                                                         .ReadOnly()
                                                         .Fetch.Select();

            // CategoriaTipo and Tipo both read RTIPO, so a change to the key must go through
            // OidTipo.
            References(m => m.CategoriaTipo, "RTIPO").LazyLoad()
                                                     .Not.Insert().Not.Update()
                                                     .NotFound.Ignore()
                                                     .ReadOnly()
                                                     .Fetch.Select();

            References(m => m.Tipo, "RTIPO").LazyLoad()
                                            .Not.Insert().Not.Update()
                                            .NotFound.Ignore()
                                            .ReadOnly()
                                            .Fetch.Select();
        }
    }
}
