/*
 * Maps the ContaReceber entity with FluentNHibernate onto CONTAARECEBER and adds columns from the
 * ITEM_R and DOCDEORIGEM rows that share its OID. Each entity is built by one SQL query joining
 * the three tables on OID. Related objects load later through separate selects when first
 * accessed. Several columns are mapped twice: once as a writable code and once as a read-only enum
 * or reference, so writes go through the code property.
 */
using GalraRo.Data.NHibernate.Mapping.EnumMapper;
using FluentNHibernate.Mapping;
using GalraRo.Comum;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Financeiro;
using System.Linq;


namespace GalraRo.Financeiro.Repositorios.Mapeamentos
{
    /// <summary>
    /// Mapeamento para tabela de contas a receber. CONTAARECEBER.
    /// </summary>
    public class ContaReceberMap : ClassMap<ContaReceber>
    {
        /// <summary>
        /// Construtor padrão
        /// </summary>
        public ContaReceberMap()
        {
            Table("CONTAARECEBER");
            // Generated UPDATE statements list only the columns whose values changed.
            DynamicUpdate();
            // NHibernate never generates this key, so the caller must set Oid before saving.
            Id(m => m.Oid, "OID").GeneratedBy.Assigned();
            // This filter is added to every query and load of this entity, so rows with OID 7 or
            // lower are never returned.
            Where("OID > 7");

            Map(m => m.OidDocumentoOrigem, "RDOCDEORIGEM");
            Map(m => m.DataPagamento, "PAGAMENTO");
            Map(m => m.DataVencimento, "VENCIMENTO");
            Map(m => m.ValorPago, "CREDITOACUMULADO");
            Map(m => m.CodigoSituacaoPrevisao, "SITUACAOPREVISAO");
            // ReadOnly keeps this column from being writable twice in one mapping; writes go
            // through CodigoSituacaoPrevisao.
            Map(m => m.SituacaoPrevisao, "SITUACAOPREVISAO").CustomType<TypeUserType<SituacaoPrevisao>>().ReadOnly();
            Map(m => m.OidTipoVencimento, "RTIPODEVENCIMENTO");
            Map(m => m.OidBorderoAReceber, "RBORDEROARECEBER");
            Map(m => m.OidContaCobranca, "RCONTADECOBRANCA");
            Map(m => m.OidTipoCobranca, "RTIPODECOBRANCA");
            Map(m => m.OidPortador, "RPORTADOR");

            // Computed in the SELECT and never stored. For example, a document value of 100 minus
            // accumulated credit of 30 gives 70.
            Map(m => m.ValorPendente).Formula(" (SELECT top 1 DO.VALORNAMOEDA1 FROM DOCDEORIGEM DO WHERE DO.OID = OID)-CREDITOACUMULADO ");

            References(m => m.BorderoAReceber, "RBORDEROARECEBER").LazyLoad().ReadOnly().Fetch.Select();
            References(m => m.TipoVencimento, "RTIPODEVENCIMENTO").LazyLoad().ReadOnly().NotFound.Ignore().Cascade.None().Fetch.Select();
            // Matches this row's own OID against the other entity's OidNotaCredito instead of its
            // id. ForeignKey("none") stops schema generation from adding a constraint, and a
            // missing match leaves the reference null.
            References(m => m.RelacionaNotaCreditoOrcamento, "OID").PropertyRef("OidNotaCredito").ForeignKey("none").LazyLoad().ReadOnly().NotFound.Ignore().Fetch.Select();

            Join("ITEM_R", j =>
            {
                // A required join becomes an inner join, so an account with no ITEM_R row is not
                // loaded.
                j.Fetch.Join().Not.Optional();
                j.KeyColumn("OID");
                j.Map(m => m.CodigoItem, "CODIGO");
                j.Map(m => m.Nome, "NOME");
                j.Map(m => m.CID, "CID");
                j.Map(m => m.Escopo, "RESCOPO");
                j.Map(m => m.CriadoEm, "CRIADOEM");
                j.Map(m => m.CriadoPor, "CRIADOPOR");
                j.Map(m => m.AtualizadoEm, "ATUALIZADOEM");
                j.Map(m => m.AtualizadoPor, "ATUALIZADOPOR");
                j.Map(m => m.Observacao, "OBSERVACAO");
            });
            Join("DOCDEORIGEM", j =>
            {
                // Also an inner join, so Valor comes from the same DOCDEORIGEM row that the
                // ValorPendente subquery reads.
                j.Fetch.Join().Not.Optional();
                j.KeyColumn("OID");
                j.Map(m => m.TipoOperacao, "RTPO");
                j.Map(m => m.CodigoSituacao, "RSITUACAO");
                j.Map(m => m.CodigoDestinatario, "RDESTINATARIO");
                j.Map(m => m.CodigoEmitente, "REMITENTE");
                j.Map(m => m.CodigoTipo, "RTIPO");
                j.Map(m => m.CodigoRepresentante, "RREPRESENTANTE");
                j.Map(m => m.CodigoFormaPagar, "RFORMADEPAGAR");
                j.Map(m => m.CodigoFornecedor, "RFORNECEDOR");
                j.Map(m => m.CodigoEndereco, "RENDERECO");
                j.Map(m => m.CodigoCliente, "RCLIENTE");
                j.Map(m => m.Valor, "VALORNAMOEDA1");
                j.Map(m => m.ValorNaMoeda2, "VALORNAMOEDA2");
                j.Map(m => m.Moeda1, "RMOEDA1");
                j.Map(m => m.Moeda2, "RMOEDA2");
                j.Map(m => m.DataChegada, "CHEGADA");
                j.Map(m => m.DataEmissao, "EMISSAO");
                j.Map(m => m.Serie, "SERIE");
                j.Map(m => m.Formula, "FORMULA");
                j.Map(m => m.Direto, "DIRETO");
                j.Map(m => m.StatusEmissao, "STATUSEMISSAO");
                j.Map(m => m.CodigoDeBarra, "CODIGOBARRA");
                j.Map(m => m.Programacao, "PROGRAMACAO");
                // These references reuse columns already mapped as codes, so they stay read-only.
                j.References(m => m.Emitente, "REMITENTE").LazyLoad().ReadOnly().NotFound.Ignore().Cascade.None().Fetch.Select();
                j.References(m => m.Destinatario, "RDESTINATARIO").LazyLoad().ReadOnly().NotFound.Ignore().Cascade.None().Fetch.Select();
                j.References(m => m.Situacao, "RSITUACAO").LazyLoad().ReadOnly().NotFound.Ignore().Cascade.None().Fetch.Select();
                j.References(m => m.TipoDocumento, "RTIPO").LazyLoad().ReadOnly().NotFound.Ignore().Cascade.None().Fetch.Select();
            });
        }
    }
}
