/*
 * Maps ParcelaPedidoVenda to the PREVCLICAD table, mostly as one property per column. An enum is
 * stored through a custom user type, and two read-side references reuse foreign-key columns that
 * are already mapped as plain id properties. The application supplies the key, and a class-level
 * SQL filter hides rows with a non-positive item number.
 */
using FluentNHibernate.Mapping;
using GalraRo.Domain.Orcamento.Entities.Venda;
using GalraRo.Entidades.Comum;
using GalraRo.Financeiro;
using GalraRo.Data.NHibernate.Mapping.EnumMapper;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Mappings.Venda
{
    public class ParcelaPedidoVendaMap : ClassMap<ParcelaPedidoVenda>
    {
        public ParcelaPedidoVendaMap()
        {
            Table("PREVCLICAD");
            DynamicUpdate();
            // Assigned means NHibernate never generates Item, so the caller must set it before
            // saving.
            Id(m => m.Item, "item").GeneratedBy.Assigned();
            // This SQL condition is added to queries for this entity, so a row with item 0 or
            // below never comes back from a query.
            Where("item > 0");

            Map(x => x.NumeroPedido).Column("numped").Not.Nullable();
            Map(x => x.Vencimento).Column("dtprev");
            Map(x => x.Valor).Column("valprev").Not.Nullable();
            Map(x => x.Tpo).Column("tpo").Not.Nullable();
            Map(x => x.CodigoFilial).Column("filial").Not.Nullable();
            Map(x => x.NumeroOrdem).Column("numord").Not.Nullable();
            // TipoParcela is converted to and from the tipopar column by TypeUserType rather than
            // by NHibernate's default enum handling.
            Map(x => x.Tipo).Column("tipopar").Not.Nullable().CustomType<TypeUserType<TipoParcela>>();
            Map(x => x.NumeroDocumento).Column("numdoc").Not.Nullable();
            Map(x => x.ComplementoDocumento).Column("compldoc").Not.Nullable();
            Map(x => x.OidLocalPortador).Column("localporta").Not.Nullable();
            Map(x => x.OidContaPortadora).Column("contaporta").Not.Nullable();
            Map(x => x.NumeroParcelas).Column("numparc").Not.Nullable();
            Map(x => x.ValorParcela).Column("valparc").Not.Nullable();
            Map(x => x.OidTipoDeDocumento).Column("tipodoc").Not.Nullable();
            Map(x => x.OidCliente).Column("oidcliente").Not.Nullable();
            Map(x => x.OidPrevisaoFluxo).Column("oidprevfluxo").Not.Nullable();
            Map(x => x.OidDocumentoOrigem).Column("rdocdeorigem");
            Map(x => x.Recebido).Column("recebido");
            Map(x => x.SeguroEmpresa).Column("SeguroEmpresa").Not.Nullable();
            Map(x => x.SeguroFinanceira).Column("SeguroFinanceira").Not.Nullable();
            Map(x => x.RecebeDocumentoEntrega).Column("recdocentrega");
            Map(x => x.TacEmpresa).Column("tacempresa");
            Map(x => x.TacFinanceira).Column("tacfinanceira");
            Map(x => x.FatorFinanceira).Column("fator1");
            Map(x => x.FatorEmpresa).Column("fator2");
            Map(x => x.OidCarenciaParcela).Column("rcarenciaparcela");
            Map(x => x.TemPromocao).Column("TemPromocao");
            Map(x => x.ValorRecebido).Column("valrec");
            Map(x => x.InfoCheque).Column("infocheque");
            Map(x => x.DataEstorno).Column("dataestorno");
            Map(x => x.PropostaTRS).Column("propostaTRS");
            Map(x => x.AprovacaoTRS).Column("aprovacaotrs");
            Map(x => x.StatusPropostaTRS).Column("statuspropostaTRS");
            Map(x => x.OidTipoAprovacao).Column("rtipoaprovacao");
            Map(x => x.GrupoAprovacao).Column("grupoaprovacao");
            Map(x => x.ArquivoCarneTRS).Column("ARQCARNETRS");
            Map(x => x.ArquivoRetornoTRS).Column("ARQRETTRS");
            Map(x => x.ValorPrevistoLiquido).Column("VALPREVLIQUIDO");
            Map(x => x.ValorPrevistoMoeda2).Column("VALPREVMOEDA2");
            Map(x => x.ValorPrevistoTX).Column("VALPREVTX");
            Map(x => x.CodigoBarra).Column("CODIGOBARRA");
            Map(x => x.CnpjEmitente).Column("CNPJEMITENTE");
            Map(x => x.NomeEmitente).Column("NOMEEMITENTE");
            Map(x => x.Carencia).Column("CARENCIA").Not.Nullable();
            Map(x => x.DataPropostaTRS).Column("DATAPROPOSTATRS");
            Map(x => x.CodigoFilialRecebimento).Column("FILIALRECEBIMENTO");
            Map(x => x.ItemPai).Column("ItemPai");
            Map(x => x.OidContratoServico).Column("OidContratoServico");
            Map(x => x.NumeroContratoServico).Column("NumContratoServico");
            Map(x => x.TipoItem).Column("TipoItem");
            Map(x => x.UUID).Column("UUID");

            // The tipodoc column is also mapped to OidTipoDeDocumento. ReadOnly keeps this
            // reference out of inserts and updates, so only the id property writes that column.
            // NotFound.Ignore yields null when no matching document type row exists, and the lazy
            // select loads it only when the property is accessed.
            References(m => m.TipoDocumento, "tipodoc").LazyLoad().ReadOnly().NotFound.Ignore().Cascade.None().Fetch.Select();
            // OIDCLIENTE is written through OidCliente, and Not.Insert and Not.Update stop this
            // reference from writing the same column a second time. Unlike TipoDocumento it has no
            // NotFound.Ignore, so an id with no matching row is not turned into null.
            References(m => m.Documento, "OIDCLIENTE").LazyLoad().Not.Insert().Not.Update().Fetch.Select(); ;
        }
    }
}
