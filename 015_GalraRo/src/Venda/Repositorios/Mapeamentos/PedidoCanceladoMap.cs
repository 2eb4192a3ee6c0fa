/*
 * Maps the cancelled-order entity to the PEDIDOCANCELADO table, with lazily loaded references to
 * its reason, order and seller, and an owned collection of cancelled items.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Venda.Orcamento;

namespace GalraRo.Venda.Repositorios.Mapeamentos
{
    public class PedidoCanceladoMap : ClassMap<PedidoCancelado>
    {
        public PedidoCanceladoMap()
        {
            Table("PEDIDOCANCELADO");
            // UPDATE statements include only the columns whose values changed.
            DynamicUpdate();
            // NHibernate generates no key here, so Id must be set before saving.
            Id(m => m.Id, "IDENTIFICADOR").GeneratedBy.Assigned();
            Map(m => m.Data, "DATA");
            Map(m => m.CodigoUsuario, "USUARIO");
            Map(m => m.SituacaoComissao, "SITCOMISSAO");
            Map(m => m.SituacaoFinanceira, "SITFINANCEIRA");
            Map(m => m.SituacaoFiscal, "SITFISCAL");
            Map(m => m.ObservacaoFinanceira, "OBSFINANCEIRA");
            Map(m => m.ObservacaoFiscal, "OBSFISCAL");
            Map(m => m.DataSituacaoFinanceira, "DTSITFINANCEIRA");
            Map(m => m.DataSituacaoFiscal, "DTSITFISCAL");
            Map(m => m.DataSituacaoComissao, "DTSITCOMISSAO");
            // If MOTIVO points to a missing row, Motivo loads as null instead of throwing.
            References(m => m.Motivo, "MOTIVO").LazyLoad().NotFound.Ignore().Fetch.Select();
            References(m => m.Pedido, "NUMPED").LazyLoad().NotFound.Ignore().Fetch.Select();
            References(m => m.Vendedor, "CODVEND").LazyLoad().NotFound.Ignore().Fetch.Select();
            // Items follow this record on save and delete, and items removed from the collection
            // are deleted.
            HasMany(m => m.ItensCancelados).KeyColumn("RIDENTIFICADOR").LazyLoad().Fetch.Select().Cascade.AllDeleteOrphan();
        }
    }
}
