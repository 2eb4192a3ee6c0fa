/*
 * Maps NotaFiscalEletronica onto DADOSNOTANFE, keyed by NUMORD, with a link to the outgoing
 * invoice that shares that key.
 */
using FluentNHibernate.Conventions.Helpers;
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Fiscal.NotaFiscal;
using GalraRo.Entidades.Fiscal.NotaFiscal.Saida;

namespace GalraRo.Fiscal.Repositorios.Mapeamentos.NotaFiscal
{
    public class NotaFiscalEletronicaMap : ClassMap<NotaFiscalEletronica>
    {
        public NotaFiscalEletronicaMap()
        {
            Table("DADOSNOTANFE");
            // With an assigned key, Codigo must be set before saving.
            Id(m => m.Codigo, "NUMORD").GeneratedBy.Assigned();

            Map(m => m.Modelo, "MOD");
            Map(m => m.EmitirGnre, "EMITIRGNRE");
            Map(m => m.ReciboGnre, "RECIBOGNRE");

            // This reuses the key column, so ReadOnly stops NUMORD from being written twice, and
            // the invoice loads lazily by a separate select.
            References(m => m.NotaFiscalSaida, "NUMORD").ReadOnly().LazyLoad().Cascade.None().Fetch.Select();
        }
    }
}
