/*
 * Maps the outgoing invoice entity to NFSAIDACAD with FluentNHibernate, combining written columns,
 * SQL formulas computed at load time, lazy references, child collections and two optional joined
 * tables. NUMORD serves as the assigned identifier, the key of the items, volumes and shipping
 * history, and the key of both joined tables, so the application must set Codigo before saving.
 * Several columns are mapped twice, once as a writable scalar and once as a read-only reference,
 * so that each column is written only once. Only the three AllDeleteOrphan collections are saved
 * along with the invoice.
 */
using FluentNHibernate.Mapping;
using GalraRo.Comum;
using GalraRo.Data.NHibernate.Mapping.EnumMapper;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Financeiro;
using GalraRo.Entidades.Fiscal;
using GalraRo.Entidades.Fiscal.NotaFiscal.Entrada;
using GalraRo.Entidades.Fiscal.NotaFiscal.Saida;
using GalraRo.Entidades.Transporte;
using GalraRo.Entidades.Venda;
using GalraRo.Fiscal;
using GalraRo.Domain.Orcamento.Entities.Integracao;

namespace GalraRo.Fiscal.Repositorios.NH.Mapeamentos.NotaFiscal.Saida
{
    public class NotaFiscalSaidaMap : ClassMap<NotaFiscalSaida>
    {
        public NotaFiscalSaidaMap()
        {
            Table("NFSAIDACAD");

            // The UPDATE statement lists only the changed columns rather than every mapped column.
            DynamicUpdate();

            // This filter applies to every load and query of the entity. A row with NUMORD 0, a
            // negative NUMORD or NUMORD 7 is never returned.
            Where("NUMORD > 0 AND NUMORD <> 7 ");

            // NHibernate does not generate this key, so Codigo must hold the final NUMORD before
            // the first save.
            Id(m => m.Codigo, "NUMORD").GeneratedBy.Assigned();

            Map(m => m.Confirmada, "ATUALIZ");
            Map(m => m.OidDocumentoOrigem, "OIDDOCDEORIGEM");
            Map(m => m.DataCancelamento, "DTCANCEL").Nullable();
            Map(m => m.DataEmissao, "DTEMIS").Nullable();
            // The unqualified NUMORD refers to the invoice row. The subquery returns the latest
            // forecast date among its history rows of type '4', or null if there are none. Because
            // it is computed, it is never written back.
            Map(m => m.DataEntrega).Formula(@"(SELECT MAX(HE.DTPREVENT) 
                                               FROM HISTENTCAD HE
                                               WHERE HE.NUMORD = NUMORD AND HE.TIPOHIST = '4')").Not.Insert().Not.Update();
            Map(m => m.Numero, "NUMNOTA");
            Map(m => m.Serie, "SERIE");
            Map(m => m.NumeroCupom, "NUMNFECF");
            Map(m => m.SerieCupom, "NUMECF");
            Map(m => m.NotaFiscalEmitida, "FLAGEMIT");
            Map(m => m.Tipo, "ESPDOC").CustomType<TypeUserType<TipoNotaFiscal>>();
            // When items carry different delivery types, MAX picks the highest. For example, items
            // with 1 and 2 yield 2. An invoice with no items yields null.
            Map(m => m.TipoEntrega).Formula(@"(SELECT MAX(IP.TIPOENTR) 
                                               FROM ITEMCLICAD IP
                                               JOIN ITNFSAICAD INS ON INS.ITEMPEDIDO=IP.ITEM 
                                               WHERE INS.NUMORD = NUMORD)").CustomType<TypeUserType<TipoEntrega>>().Not.Insert().Not.Update();
            Map(m => m.ValorDesconto, "DESCONTO");
            Map(m => m.ValorFrete, "VALFRETE");
            Map(m => m.ValorSeguro, "VALSEGURO");
            Map(m => m.ValorTotal, "VALCONTAB");
            // NUMPED is never written by this mapping, because both this property and the Pedido
            // reference exclude it from INSERT and UPDATE.
            Map(m => m.NumeroPedido, "NUMPED").Not.Insert().Not.Update();
            Map(m => m.Modelo, "MODELONF");
            Map(m => m.IntegracaoComEstoque, "EST").CustomType<TypeUserType<EstoqueNotaLogOperacaoEntradaSaida>>();
            Map(m => m.UnidadeFederativa, "ESTADO");
            Map(m => m.Integrado, "INTEGRADO");
            Map(m => m.IntegraContabilidade, "CTB");
            Map(m => m.IntegraFaturamento, "FAT");
            Map(m => m.IntegraLivroFiscal, "LIF");
            // OidCliente is the writable side of CODCLIE. The Cliente reference on the same column
            // is read-only. CFO, TPO, FILIAL and FILTRANSF follow the same pattern.
            Map(m => m.OidCliente, "CODCLIE");
            Map(m => m.CodigoFilial, "FILIAL");
            Map(m => m.HierarquiaTpO, "TPO");
            Map(m => m.CodigoCFOP, "CFO");
            Map(m => m.CodigoFilTransf, "FILTRANSF");
            Map(m => m.NumeroOrdemVinculado, "NUMORDFIS").Nullable();
            Map(m => m.IcmsSobreIpi, "ICMSIPI").CustomType<SimNaoType>();
            Map(m => m.TipoNF, "TIPONF");
            Map(m => m.ValorNotaFiscalChegada, "ValNfChe");

            // If no CFOP row matches CFO, Cfop loads as null instead of raising an error.
            References(m => m.Cfop, "CFO").LazyLoad().Not.Insert().Not.Update().NotFound.Ignore().Fetch.Select();
            References(m => m.Cliente, "CODCLIE").ReadOnly().LazyLoad().Fetch.Select();
            References(m => m.Pedido, "NUMPED").LazyLoad().Not.Insert().Not.Update().Fetch.Select();
            // This reference shares NUMORD with the identifier, so it reaches the inbound invoice
            // row with the same number.
            References(m => m.NotaFiscalEntrada, "NUMORD").LazyLoad().ReadOnly().Not.Insert().Not.Update().Fetch.Select();
            // NORDVEN has no scalar mapping here, so this mapping never writes it.
            References(m => m.Venda, "NORDVEN").LazyLoad().Not.Insert().Not.Update().Fetch.Select();
            // The join goes through Codigo, not the primary key.
            References(m => m.Filial, "FILIAL").PropertyRef(p => p.Codigo).ForeignKey("none").LazyLoad().Not.Insert().Not.Update().Fetch.Select();
            References(m => m.RoteiroEntrega, "CODROTE").LazyLoad().Not.Insert().Not.Update().Fetch.Select();
            References(m => m.Transportadora, "CODTRAN").LazyLoad().Not.Insert().Not.Update().Fetch.Select();
            References(m => m.TransportadoraRedespacho, "CODTRAN2").LazyLoad().Not.Insert().Not.Update().Fetch.Select();
            // The join matches HierarquiaNumero rather than the primary key, and
            // ForeignKey("none") keeps schema export from creating a constraint.
            References(m => m.TipoOperacao, "TPO").PropertyRef(p => p.HierarquiaNumero).ForeignKey("none").ReadOnly()
                .LazyLoad().Not.Insert().Not.Update().Fetch.Select();

            // Receivables are matched on OidDocumentoOrigem instead of the invoice key. Rows whose
            // OID or RDOCDEORIGEM is 7 or less are excluded.
            HasMany(m => m.ContasReceber)
                .KeyColumn("RDOCDEORIGEM")
                .PropertyRef("OidDocumentoOrigem")
                .Where("OID > 7 AND RDOCDEORIGEM > 7")
                .LazyLoad()
                .ReadOnly()
                .Fetch.Select();

            // Removing an entry from this collection deletes its row when the invoice is flushed.
            // Items and volumes behave the same way.
            HasMany(m => m.HistoricoExpedicoes)
                .KeyColumn("NUMORD")
                .LazyLoad()
                .Fetch.Select()
                .Cascade.AllDeleteOrphan();

            HasMany(m => m.Itens)
                .KeyColumn("NUMORD")
                .LazyLoad()
                .Fetch.Select()
                .Cascade.AllDeleteOrphan();

            HasMany(m => m.Volumes)
                .KeyColumn("NUMORD")
                .LazyLoad()
                .Fetch.Select()
                .Cascade.AllDeleteOrphan();
            // The COMPLNFFAT row is read in the same SELECT through an outer join. Because the
            // join is optional, an invoice without that row still loads, and no row is inserted
            // while all of its properties are null.
            Join("COMPLNFFAT", j =>
                                   {
                                       j.Fetch.Join().Optional();
                                       j.KeyColumn("NUMORD");
                                       j.Map(m => m.BairroEntrega, "BAIRENTR").Nullable();
                                       j.Map(m => m.CepEntrega, "CEPENTR").Nullable();
                                       j.Map(m => m.CidadeEntrega, "CIDENTR").Nullable();
                                       j.Map(m => m.CpfCnpj, "CGC").Nullable();
                                       j.Map(m => m.DataSaida, "DTSAI").Nullable();
                                       j.Map(m => m.LogradouroEntrega, "ENDENTR").Nullable();
                                       j.Map(m => m.CodigoEnderecoEntrega, "CODENDENT").Nullable();
                                       j.Map(m => m.CodigoEnderecoCobranca, "CODENDCOB").Nullable();
                                       j.Map(m => m.CodigoEnderecoFaturamento, "OIDENDERECOFATURAMENTO").Nullable();
                                       j.Map(m => m.NomeCliente, "RAZSOC").Nullable();
                                       j.Map(m => m.Observacao, "OBSERV").Nullable();
                                       j.Map(m => m.ObservacaoPedido, "OBSPED").Nullable();
                                       j.Map(m => m.TipoFrete, "TIPOFRETE").Nullable();
                                       j.Map(m => m.UfEntrega, "ESTENTR").Nullable();
                                   });
            // FlagCriacao, ChaveNFe and SituacaoNFe are read-only, so LinkImagemCanhoto is the
            // only column this entity writes to COMPLEMENTONFSAIDA.
            Join("COMPLEMENTONFSAIDA", j =>
                                           {
                                               j.Fetch.Join().Optional();
                                               j.KeyColumn("NUMORD");
                                               j.Map(x => x.FlagCriacao)
                                                   .Column("FLAGCRIACAO")
                                                   .CustomType<TypeUserType<FlagCriacaoNotaFiscal>>()
                                                   .ReadOnly();
                                               j.Map(m => m.ChaveNFe, "CHAVEDEACESSONFE").Nullable().ReadOnly();
                                               j.Map(m => m.LinkImagemCanhoto, "LINKIMAGEMCANHOTO").Nullable();
                                               j.Map(m => m.SituacaoNFe, "SITUACAONFE")
                                                   .CustomType<TypeUserType<SituacaoNFe>>()
                                                   .ReadOnly();
                                           });



            // CHAVEPRIMARIA is matched to NUMORD, and rows whose key is not numeric are filtered
            // out before the match. The collection is read-only, so it never writes integration
            // rows.
            HasMany(m => m.ControleIntegracao)
                .KeyColumn("CHAVEPRIMARIA").ForeignKeyConstraintName("none")
                .Where("(ISNUMERIC(CHAVEPRIMARIA) = 1)")
                .LazyLoad()
                .ReadOnly()
                .Fetch.Select();

            // The rows are the same as in ControleIntegracao, further narrowed to the single
            // operation id given in the format argument.
            HasMany(m => m.IntegracaoOperacaoRetornoNotaVenda)
                .KeyColumn("CHAVEPRIMARIA").ForeignKeyConstraintName("none")
                .Where(string.Format("(ISNUMERIC(CHAVEPRIMARIA) = 1) AND (OIDOPERACAO = {0})", 38656))
                .LazyLoad()
                .ReadOnly()
                .Fetch.Select();

            // An unmatched FILTRANSF code loads as null, because FilialTransferencia is joined
            // through Codigo and uses NotFound.Ignore.
            References(m => m.FilialTransferencia, "FILTRANSF").PropertyRef(p => p.Codigo).ForeignKey("none").LazyLoad().NotFound.Ignore().Not.Insert().Not.Update().Fetch.Select();

            // The newest log row by DATAHORA decides the value: 1 only when its SITNOTA is '1'. A
            // null SITNOTA becomes '' and gives 0, and an invoice with no log rows also gives 0.
            // The value is loaded lazily, only when the property is first read.
            Map(m => m.AguardandoConferencia).Formula("CASE WHEN ((SELECT TOP 1 ISNULL(L.SITNOTA, '') FROM LOGOPERACAOENTRADASAIDA L WHERE L.NUMORD = NUMORD ORDER BY L.DATAHORA DESC) = '1') THEN 1 ELSE 0 END").Not.Insert().Not.Update().LazyLoad();
        }
    }
}
