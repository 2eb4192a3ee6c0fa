/*
 * Maps ItemPedido order items onto rows of ITEMCLICAD for NHibernate through FluentNHibernate,
 * with a large block of extra columns kept in ITEMCLICOMPLEMENTO and joined one-to-one on the item
 * key. Besides plain columns, it defines SQL formulas that the database computes whenever an item
 * is selected. It also sets up many-to-one links to the order, product, branches, seller and
 * output invoices, and two inverse collections of lot rows. Several columns are mapped twice, once
 * as a raw code and once as a reference or second property. In each such pair at most one side is
 * writable, so NHibernate never writes the same column twice in one statement.
 */
using FluentNHibernate.Mapping;
using GalraRo.Comum;
using GalraRo.Data.NHibernate.Mapping.EnumMapper;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Fiscal.NotaFiscal.Saida;
using GalraRo.Entidades.Produto;
using GalraRo.Entidades.Produto.Lote;
using GalraRo.Entidades.Venda;
using GalraRo.Entidades.Vendedor;

namespace GalraRo.Venda.Repositorios.Mapeamentos
{
    /// <summary>
    /// Every ItemPedido loaded or saved through a session factory that includes this class follows
    /// the rules below, so renaming a column here changes the SQL of every query on items.
    /// </summary>
    public class ItemPedidoMap : ClassMap<ItemPedido>
    {
        public ItemPedidoMap()
        {
        Table("ITEMCLICAD");
    // DynamicUpdate makes each UPDATE list only the properties changed since load, so columns this
    // session did not touch keep whatever value the row holds at that moment.
    DynamicUpdate();
                // Assigned means NHibernate never generates this key: the caller must set Codigo
                // before saving, and the value is used exactly as given.
                Id(m => m.Codigo, "ITEM").GeneratedBy.Assigned();
                // Rows whose ITEM is zero or negative are filtered out of queries that load this
                // entity, so they do not show up as ItemPedido instances there.
                Where("ITEM > 0");
                // CodigoProduto is the writable side of CODPRO; the Produto reference on the same
                // column is read-only, so changing an item's product means setting this code.
                Map(m => m.CodigoProduto, "CODPRO");
                Map(m => m.Quantidade, "QUANT");
                Map(m => m.QuantidadeEntregue, "QUANTENT");
                // Computed by the database on each select and never written back; for QUANT 10 and
                // QUANTENT 4 the item shows 6 still to deliver, and SQL gives NULL when either
                // column is NULL.
                Map(m => m.QuantidadeRestanteEntrega).Formula("QUANT - QUANTENT");
                Map(m => m.Preco, "PRECO");
                // Stored through TypeUserType, which converts between
                // SituacaoDeFaturamentoItemPedido values and the SITFAT column.
                Map(m => m.SituacaoFaturamento, "SITFAT").CustomType(typeof(TypeUserType<SituacaoDeFaturamentoItemPedido>));
                // PendenteEstoque reads LIBQUANT, while PendenteNoEstoque further down reads
                // pendest; the names are close but the columns are separate.
                Map(m => m.PendenteEstoque, "LIBQUANT");
                // Delivery type converted through TypeUserType for TipoEntrega, in the same way as
                // SITFAT above.
                Map(m => m.TipoEntrega, "TIPOENTR").CustomType(typeof(TypeUserType<TipoEntrega>));
                Map(m => m.Unidade, "UNID");
                Map(m => m.DataPrevisaoEntrega, "DTPREVENT");
                Map(m => m.Reserva, "RESERVA");
                // TipoFaturamento and FaturamentoDireto both read FATURAMENTODIRETO, once through
                // the TiposFaturamentoItemOrcamento type and once raw; both are read-only, so this
                // mapping never writes that column.
                Map(m => m.TipoFaturamento, "FATURAMENTODIRETO").CustomType<TiposFaturamentoItemOrcamento>().ReadOnly();
                Map(m => m.DescontoUnitario, "DESCUNIT");
                Map(m => m.FaturamentoDireto, "FATURAMENTODIRETO").ReadOnly();
                // Read-only because the Filial reference on the same FILIAL column is the writable
                // side; to move an item to another branch, set Filial.
                Map(m => m.CodigoFilial, "FILIAL").ReadOnly();
                // Default only affects generated schema; at run time this property, not the
                // read-only FilialRetirada reference, is what writes FILIALRETIRADA.
                Map(m => m.CodigoFilialRetirada, "FILIALRETIRADA").Default(string.Empty);
                // Same pairing as the line above: this property writes FILIALTRANSFERENCIA and the
                // FilialTransferencia reference only reads it.
                Map(m => m.CodigoFilialTransferencia, "FILIALTRANSFERENCIA").Default(string.Empty);
                Map(m => m.ValorIpi, "VALORIPI");
                Map(m => m.NumeroCarga, "numcarga");
                // Yields 1 when the item has an output invoice line that still counts as billed,
                // else 0 via ISNULL. A line counts when its invoice is the item's NUMORDFAT,
                // DTCANCEL is NULL, and SITUACAONFE is neither 'T' nor 'D'. The invoice must also
                // not be both series NFC/SAT and model 65/59, and no entry line may return it with
                // QUANT - QUANTDEV at 0 or below, e.g. 5 sold and 5 returned. NHibernate qualifies
                // the bare ITEM with the item's alias, tying the subquery to this row.
                Map(m => m.ItemFoiFaturado)
                 .Formula(@"(ISNULL((SELECT TOP 1 1
                FROM NFSAIDACAD NFS 
			        JOIN ITNFSAICAD ITNFS ON NFS.NUMORD = ITNFS.NUMORD 
			        JOIN COMPLEMENTONFSAIDA CNF ON NFS.NUMORD = CNF.NUMORD                                                     
			        JOIN ITEMCLICAD I ON I.NUMORDFAT = NFS.NUMORD AND I.ITEM = ITNFS.ITEMPEDIDO	
                WHERE ITNFS.ITEMPEDIDO = ITEM 
			        AND NFS.DTCANCEL IS NULL
			        AND CNF.SITUACAONFE NOT IN ('T','D')
			        AND NOT (NFS.SERIE IN ('NFC','SAT')
			        AND NFS.MODELONF IN ('65','59'))
	                AND NOT EXISTS( SELECT 1 FROM ITNFENTCAD ITNFE WHERE ITNFE.NUMORDDEV = ITNFS.NUMORD AND ITNFE.ITEMDEV = ITNFS.ITEM AND ITNFS.QUANT - ITNFS.QUANTDEV <= 0)),0))");

                // Looks up the cost-centre name by this row's ID_CLIENTECENTROCUSTO, which
                // NHibernate qualifies with the item's alias; when no CLIENTECENTROCUSTO row
                // matches, the property is NULL.
                Map(m => m.NomeCentroCusto).Formula(@"(select top 1 c.nomecentrocusto from CLIENTECENTROCUSTO c where c.ID_CLIENTECENTROCUSTO = ID_CLIENTECENTROCUSTO)");


            // Not.Update writes NUMPED on insert only, so reassigning Pedido on a loaded item
            // never changes the database. NotFound.Ignore gives null instead of an exception when
            // no order matches. LazyLoad with Fetch.Select loads the order by its own select on
            // first access.
            References(m => m.Pedido, "NUMPED").LazyLoad().Not.Update().Cascade.None().NotFound.Ignore().Fetch.Select();
            // Read-only on CODPRO, which CodigoProduto writes; the product is loaded lazily by a
            // separate select and comes back null if the code has no product.
            References(m => m.Produto, "CODPRO").LazyLoad().ReadOnly().NotFound.Ignore().Cascade.None().Fetch.Select();
            // PropertyRef joins FILIAL to the Filial entity's Codigo property rather than its
            // identifier; this reference is the writer of FILIAL.
            References(m => m.Filial, "FILIAL").PropertyRef("Codigo").LazyLoad().NotFound.Ignore().Cascade.None().Fetch.Select();
            // The seller comes from CodVend on ITEMCLICAD; the CODVEND column of the complement
            // table is a different column, mapped to CodigoVendedorItemComplemento.
            References(m => m.Vendedor, "CodVend").LazyLoad().NotFound.Ignore().Cascade.None().Fetch.Select();
            References(m => m.FilialRetirada, "FILIALRETIRADA").PropertyRef("Codigo").LazyLoad().NotFound.Ignore().ReadOnly().Cascade.None().Fetch.Select();
            // Joined on Filial's Codigo like the branch above, and read-only; FILIALTRANSFERENCIA
            // is written through CodigoFilialTransferencia.
            References(m => m.FilialTransferencia, "FILIALTRANSFERENCIA").PropertyRef("Codigo").LazyLoad().NotFound.Ignore().ReadOnly().Cascade.None().Fetch.Select();
            // The invoice reference is read-only, so NumOrdRet is written only through
            // NumeroOrdemNotaFiscalRetirada.
            References(m => m.NotaFiscalRetirada, "NumOrdRet").LazyLoad().NotFound.Ignore().Cascade.None().ReadOnly().Fetch.Select();
            Map(m => m.NumeroOrdemNotaFiscalRetirada, "NumOrdRet");
            // NotFound.Ignore gives null when no invoice matches the number.
            References(m => m.NotaFiscalTransferencia, "NumOrdTransf").LazyLoad().NotFound.Ignore().Cascade.None().ReadOnly().Fetch.Select();
            // Read-only, with no writable property on NumOrdFat in this map, so the billing
            // invoice link is only read here; the ItemFoiFaturado formula matches invoices against
            // the same column.
            References(m => m.NotaFiscalFaturamento, "NumOrdFat").LazyLoad().NotFound.Ignore().ReadOnly().Fetch.Select();
                // Inverse means the lot rows own RITEM: adding to or removing from ReservaLote
                // writes nothing from this side, and with Cascade.None each lot entity must be
                // saved on its own.
                HasMany(m => m.ReservaLote)
                    .KeyColumn("RITEM")
                    .LazyLoad().NotFound.Ignore()
                    .Fetch.Select()
                    .Cascade.None()
                    .Inverse();

                // Same inverse, non-cascading setup for output lots, joined on their ITEMPEDIDO
                // column instead of RITEM.
                HasMany(m => m.SaidaLote)
                    .KeyColumn("ITEMPEDIDO")
                    .LazyLoad().NotFound.Ignore()
                    .Fetch.Select()
                    .Cascade.None()
                    .Inverse();


#region ITEMCLICOMPLEMENTO
            // Every property inside this lambda lives in ITEMCLICOMPLEMENTO, whose RITEM holds the
            // item key, so one ItemPedido spans two tables.
            Join("ITEMCLICOMPLEMENTO", j =>
            {
                // Fetch.Join reads the complement in the same select as the item. Optional makes
                // that an outer join, so an item with no complement row still loads with these
                // properties empty. NHibernate only writes a complement row when at least one of
                // its properties is non-null.
                j.Fetch.Join().Optional();

                j.KeyColumn("RITEM");
                j.Map(m => m.CodigoCor, "CODCOR").Nullable();
                j.Map(m => m.Encomenda, "ENCOMENDA");
                j.Map(m => m.CodigoTinta, "IDTINTA").Nullable();
                j.Map(m => m.DataCancelamento, "DATACANCELAMENTO").Nullable();
                j.Map(m => m.ItemOferta, "ITEMOFERTA").Nullable();
                j.Map(m => m.ValorSubsTributaria, "VALORSUBSTRIBUTARIA").Nullable();

                j.Map(x => x.CotacaoMoeda)
                    .Column("COTACAOMOEDA");

                j.Map(x => x.DescontoRateadoMoeda2)
                    .Column("DESCRATEMOEDA2");

                j.Map(x => x.DataEmisaoAvulso)
                    .Column("DTEMISAVULSO");

                j.Map(x => x.Montagem)
                    .Column("MONTAGEM");

                j.Map(x => x.NumeroNotaAvulso)
                    .Column("NUMNOTAAVULSO");

                j.Map(x => x.NumeroOrdemAvulso)
                    .Column("NUMORDAVULSO");

                // Like the Pedido reference, this NUMPED is set on insert and left alone on
                // update; the two NUMPED columns sit in different tables.
                j.Map(x => x.NumeroPedidoItemComplemento)
                    .Column("NUMPED")
                    .Not.Update();

                j.Map(x => x.OidFuncionario)
                    .Column("OIDFUNCIONARIO");

                j.Map(x => x.PercentualComissaoItemComplemento)
                    .Column("PERCCOMISSAO");

                j.Map(x => x.PesoFinal)
                    .Column("PESOFINAL");

                j.Map(x => x.PesoInicial)
                    .Column("PESOINICIAL");

                j.Map(x => x.PrecoBase)
                    .Column("PRECOBASE");

                j.Map(x => x.PrecoMoeda2)
                    .Column("PRECOMOEDA2");

                j.Map(x => x.OidConcorrente)
                    .Column("RCONCORRENTE");

                j.Map(x => x.SerieAvulso)
                    .Column("SERIEAVULSO");

                // Conference situation converted through TypeUserType for SituacaoConferencia.
                j.Map(x => x.SituacaoConferencia)
                    .Column("SITCONF").CustomType(typeof(TypeUserType<SituacaoConferencia>));

                j.Map(x => x.TpaSemDesconto)
                    .Column("TPASEMDESCONTO");

                j.Map(x => x.ValorIpiMoeda2)
                    .Column("VALORIPIMOEDA2");

                j.Map(x => x.ValorNfAvulso)
                    .Column("VALORNFAVULSO");

                j.Map(x => x.ComprarTotal)
                    .Column("COMPRARTOTAL");

                j.Map(x => x.MarkupReal)
                    .Column("MARKUPREAL");

                j.Map(x => x.OidPesquisaDePreco)
                    .Column("OIDPESQUISADEPRECO");

                j.Map(x => x.PercentualBonificacao)
                    .Column("PERCBONIFICACAO");

                j.Map(x => x.PercentualComissaoVendedorExternoOrcamento)
                    .Column("PERCCOMISVENDEXTORCAMENTO");

                j.Map(x => x.PercentualComissaovendedorExternoOriginal)
                    .Column("PERCCOMISVENDEXTORIGINAL");

                j.Map(x => x.PercentualCustoFinanceiro)
                    .Column("PERCCUSTOFINANCEIRO");

                j.Map(x => x.PrecoVendaMinimo)
                    .Column("PRECOVENDAMINIMO");

                j.Map(x => x.ProdutoEmOferta)
                    .Column("PRODUTOEMOFERTA");

                // Not.Nullable declares RSEGURO not-null, so both NHibernate's nullability check
                // at flush and any generated schema require a value.
                j.Map(x => x.OidSeguro)
                    .Column("RSEGURO").Not.Nullable();

                j.Map(x => x.ValorCustoFrete)
                    .Column("VALCUSTOFRETE");

                j.Map(x => x.ValorCustoReal)
                    .Column("VALCUSTOREAL");

                j.Map(x => x.ValorSeguro)
                    .Column("VALORSEGURO").Not.Nullable();

                j.Map(x => x.ItemOriginal)
                    .Column("ITEMORIGINAL");

                j.Map(x => x.DataMarcada)
                    .Column("DATAMARCADA");

                j.Map(x => x.EntregaPosterior)
                    .Column("ENTREGAPOSTERIOR");

                j.Map(x => x.LibBonificacao)
                    .Column("LIBBONIFICACAO");

                j.Map(x => x.PercentualDescontoUnitario)
                    .Column("PERCDESCTOUNITARIO");

                j.Map(x => x.PrecoTabela)
                    .Column("PRECOTABELA");

                j.Map(x => x.PrecoUnitarioComercial)
                    .Column("PRECOUNITARIOCOMERCIAL");

                j.Map(x => x.RateioOutrasDespesas)
                    .Column("RATEIOOUTRASDESPESAS");

                j.Map(x => x.OidCodigoLista)
                    .Column("RCODLISTA");

                j.Map(x => x.Turno)
                    .Column("TURNO");

                j.Map(x => x.VendaDeSeguro)
                    .Column("VENDADESEGURO");

                j.Map(x => x.VendaDeServico)
                    .Column("VENDADESERVICO");

                j.Map(x => x.ItemNF)
                    .Column("ITEMNF");

                j.Map(x => x.QuantidadeSaga)
                    .Column("QUANTSAGA");

                j.Map(x => x.IcmsCompra)
                    .Column("ICMSCOMPRA");

                j.Map(x => x.ImprimeSegundaUnidade)
                    .Column("IMPRIME2UNIDADE");

                j.Map(x => x.Pesagem)
                    .Column("PESAGEM");

                j.Map(x => x.PrecoCustoUnitidadeAreaVenda)
                    .Column("PRECOCUSTOUNITAREAVENDA");

                j.Map(x => x.QuantidadePrimeiraUnidadeLiberada)
                    .Column("QUANT1LIBERADA");

                j.Map(x => x.QuantidadePrimeiraUnidadeReal)
                    .Column("QUANT1REAL");

                j.Map(x => x.QuantidadePrimeiraUnidadeTeorico)
                    .Column("QUANT1TEORICO");

                j.Map(x => x.TabelaUtilizada)
                    .Column("TABELAUTILIZADA");

                j.Map(x => x.UnidadePedida)
                    .Column("UNIDPEDIDA");

                j.Map(x => x.CodigoDepositoDestino)
                    .Column("CODIGODEPOSITODESTINO");

                j.Map(x => x.CodigoDepositoOrigem)
                    .Column("CODIGODEPOSITOORIGEM");

                j.Map(x => x.ConjuntoRelacionado)
                    .Column("CONJUNTORELACIONADO");

                j.Map(x => x.CustoMedioGerencial)
                    .Column("CUSTOMEDIOGERENCIAL");

                j.Map(x => x.DescricaoProdutoNF)
                    .Column("DESCRPRODUTONF");

                j.Map(x => x.EtiquetaPesagem)
                    .Column("ETIQUETAPESAGEM");

                j.Map(x => x.NumeroCupom)
                    .Column("NUMEROCUPOM");

                j.Map(x => x.PrecoNfTx)
                    .Column("PRECONFTX");

                j.Map(x => x.PrecoVendaMarkup)
                    .Column("PRECOVENDAMK");

                j.Map(x => x.ObservacaoDoItem)
                    .Column("OBSERVACAO");

                j.Map(x => x.Ambiente)
                    .Column("AMBIENTE");

                j.Map(x => x.ValorDescontoMaximo)
                    .Column("VALORDESCONTOMAXIMO");

                j.Map(x => x.CodigoProdutoTinta)
                    .Column("CODPROTINTA");

                j.Map(x => x.DescricaoTemporaria)
                    .Column("descricaotemporaria");

                j.Map(x => x.Desdobrar)
                    .Column("DESDOBRAR");

                j.Map(x => x.PrecoDesdobramento)
                    .Column("PRECODESDOBRAMENTO");

                j.Map(x => x.ComissaoOferta)
                    .Column("ComisOferta");

                j.Map(x => x.UsoMensagem)
                    .Column("USOMENS");

                j.Map(x => x.CF)
                    .Column("CF");

                j.Map(x => x.CM)
                    .Column("CM");

                j.Map(x => x.TipoMensagem)
                    .Column("TIPOMENS");

                j.Map(x => x.BaseIcms)
                    .Column("BASEICMS");

                j.Map(x => x.AliquotaIcms)
                    .Column("ALIQICMS");

                // ValorIcms here is the complement table's VALORICMS; ValorICMS further down maps
                // the ITEMCLICAD column of the same name, so the two properties differ only in
                // letter case and hold separate values.
                j.Map(x => x.ValorIcms)
                    .Column("VALORICMS");

                j.Map(x => x.PrecoComDescontodeIcms)
                    .Column("PRECOCOMDESCONTODEICMS");

                j.Map(x => x.AliquotaPis)
                    .Column("ALIQPIS");

                j.Map(x => x.ValorPis)
                    .Column("VALORPIS");

                j.Map(x => x.AliquotaCofins)
                    .Column("ALIQCOFINS");

                j.Map(x => x.ValorCofins)
                    .Column("VALORCOFINS");

                j.Map(x => x.SimplesRemessa)
                    .Column("SIMPLESREMESSA").Not.Nullable();

                j.Map(x => x.PercentualPrecoVendaMadeira)
                    .Column("PercPrecoVendaMadeira");

                j.Map(x => x.PercentualComissaoIndicador)
                    .Column("PERCOMISSAOINDICADOR");

                j.Map(x => x.PercentualMva)
                    .Column("PERCMVA");

                j.Map(x => x.C2MoedaTran)
                    .Column("C2MOETRAN");

                j.Map(x => x.CodigoTransportadora)
                    .Column("CODTRAN");

                j.Map(x => x.CodigoTransportadora2)
                    .Column("CODTRAN2");

                j.Map(x => x.CodigoVendedorItemComplemento)
                    .Column("CODVEND");

                j.Map(x => x.Contrato)
                    .Column("CONTRATO");

                j.Map(x => x.CustoVenda)
                    .Column("CUSTOVENDA");

                j.Map(x => x.CustoTransporte)
                    .Column("CUSTTRAN");

                j.Map(x => x.IcmTransporte)
                    .Column("ICMTRAN");

                j.Map(x => x.ImprimiuComprovanteEntrega)
                    .Column("IMPRIMIUCOMPROVANTEENTREGA").Not.Nullable();

                j.Map(x => x.IncluidoEcf)
                    .Column("INCLUIDOECF");

                j.Map(x => x.ItemDesmembrado)
                    .Column("ITEMDESMEMBRADO");

                j.Map(x => x.LibDtMaxEntrega)
                    .Column("LIBDTMAXENTREGA");

                j.Map(x => x.LinhaOrdemCompra)
                    .Column("LINHAORDCOMPRA").Not.Nullable();

                j.Map(x => x.OrdemItem)
                    .Column("OrdemItem").Not.Nullable();

                j.Map(x => x.NumeroOrdemEntradaColigada)
                    .Column("NUMORDENTRACOLIGADA");

                j.Map(x => x.NumeroOrdemSaidaColigada)
                    .Column("NUMORDSAIDACOLIGADA");

                j.Map(x => x.PedidoCompra)
                    .Column("PEDIDOCOMPRA");

                j.Map(x => x.ReferenciaItem)
                    .Column("referenciaitem");

                j.Map(x => x.PercentualDecontoAdicionalOferta)
                    .Column("PERCDESCTOADICIONALOFERTA");

                j.Map(x => x.PercentualDecontoDestacado)
                    .Column("PERDESCUNITDESTACADO");

                j.Map(x => x.ProfissionalExterno)
                    .Column("PROFEXTERNO");

                j.Map(x => x.ProfissionalInterno)
                    .Column("PROFINTERNO");

                j.Map(x => x.QuantidadeAtendidaContrato)
                    .Column("QUANTATENDIDACONTRATO");

                j.Map(x => x.QuantidadeFaturadaAnterior)
                    .Column("QUANTFATURADAANTERIOR").Not.Nullable();

                j.Map(x => x.QuantidadePendente)
                    .Column("QUANTPENDENTE").Not.Nullable();

                j.Map(x => x.CodigoProdutoRelacionado)
                    .Column("RCODPRO");

                j.Map(x => x.ReservaSimplificada)
                    .Column("RESERVASIMPLIFICADA");

                j.Map(x => x.ItemClasseRelacionado)
                    .Column("RITEMCLASSE");

                j.Map(x => x.SituacaoMontagem)
                    .Column("SITMON");

                j.Map(x => x.StatusConferenciaWms)
                    .Column("STATUSCONFERENCIAWMS");

                j.Map(x => x.TrocouFilialRetirada)
                    .Column("TROCOUFILIALRETIRADA");

                j.Map(x => x.ValorIpiTx)
                    .Column("VALORIPITX");

                j.Map(x => x.ValorSubstributariaTx)
                    .Column("VALORSUBSTRIBUTARIATX");

                j.Map(x => x.ValorSubstributariaUnitario)
                    .Column("VALORSUBSTRIBUTARIAUNT");

                j.Map(x => x.DescontoIcmsSuframa)
                    .Column("DESCICMSSUFRAMA").Not.Nullable();

                j.Map(x => x.DescontoEntrega)
                    .Column("DESCONTOENTREGA");

                // Length 100 sets the column size used for schema generation and for the string
                // parameter NHibernate sends.
                j.Map(x => x.NumeroFci)
                    .Column("NFCI").Length(100);

                j.Map(x => x.FciNumeroOrdemOrigem)
                    .Column("FCI_NUMORDORIGEM");

                j.Map(x => x.FciItemOrigem)
                    .Column("FCI_RITEMORIGEM");

                j.Map(x => x.PercentualFrete)
                    .Column("PercFrete").Not.Nullable();

                j.Map(x => x.UsuLibAltPrecoMargem)
                    .Column("USULIBALTPRECOMARGEM");

                j.Map(x => x.PrioridadeMontagem)
                    .Column("PRIORIDADEMONTAGEM");

                j.Map(x => x.DispensaSeparacao)
                    .Column("DISPENSASEPARACAO").Not.Nullable();

                j.Map(x => x.DesativaRegimeEspecial)
                    .Column("DesativaRegimeEspecial");

                j.Map(x => x.Remessa)
                    .Column("REMESSA");

            });
            #endregion


                // From here on the properties map columns of ITEMCLICAD again, outside the joined
                // table.
                Map(x => x.Dv)
                    .Column("dv").Not.Nullable();

                Map(x => x.ValorDesconto)
                    .Column("valdesc").Not.Nullable();

                // numord is a separate column from NumOrdFat, NumOrdRet and NumOrdTransf, which
                // the invoice references above use.
                Map(x => x.NumeroOrdemNota)
                    .Column("numord").Not.Nullable();

                Map(x => x.AliquotaIPI)
                    .Column("aliqipi").Not.Nullable();

                Map(x => x.OrdemProduto)
                    .Column("ordprod");

                Map(x => x.Observacao)
                    .Column("obs");

                Map(x => x.NumeroPedidoTransferenciaFilial)
                    .Column("numpedfil");

                Map(x => x.Situacao)
                    .Column("situacao");

                Map(x => x.FilialCliente)
                    .Column("filialcli");

                Map(x => x.PercentualDesconto)
                    .Column("perdesc").Not.Nullable();

                // PendenteNoEstoque reads pendest, not LIBQUANT, which PendenteEstoque maps.
                Map(x => x.PendenteNoEstoque)
                    .Column("pendest");

                Map(x => x.Libest)
                    .Column("libest").Not.Nullable();

                Map(x => x.QuantidadeEfetivaDeEntrega)
                    .Column("novquanent").Not.Nullable();

                Map(x => x.QuantidadeDisponivelLiberada)
                    .Column("qtddisplib").Not.Nullable();

                Map(x => x.PrecoSemTaxaFinanceira)
                    .Column("precostx");

                Map(x => x.CodigoListaPrecoAuxiliar)
                    .Column("tpa_cod");

                Map(x => x.FatorConversaoUnidade)
                    .Column("faconv").Not.Nullable();

                Map(x => x.PrecoNF)
                    .Column("preconf");

                Map(x => x.PrecoCompra)
                    .Column("precocomp");

                Map(x => x.QuantidadeDisponivel)
                    .Column("quantdisp");

                Map(x => x.QuantidadePed)
                    .Column("quantped");

                Map(x => x.DescontoRateado)
                    .Column("descrate");

                Map(x => x.QuantidadeCancelada)
                    .Column("quantcan");

                Map(x => x.Pendente)
                    .Column("pendente");

                Map(x => x.ItemRelacionado)
                    .Column("itemrelacionado");

                Map(x => x.OidCarenciaParcela)
                    .Column("rcarenciaparcela");

                Map(x => x.OidDocumentoPlano)
                    .Column("rdocplano");

                Map(x => x.OidDocumentoEntrada)
                    .Column("rdocentrada");

                Map(x => x.FatorFinanceira)
                    .Column("fator1").Not.Nullable();

                Map(x => x.FatorEmpresa)
                    .Column("fator2").Not.Nullable();

                Map(x => x.ItemServico)
                    .Column("ITEMSERVICO");

                Map(x => x.Mostruario)
                    .Column("mostruario");

                Map(x => x.PrecoComissao)
                    .Column("PRECOCOMIS");

                Map(x => x.PlanoSemJuros)
                    .Column("PLANOSEMJUROS");

                Map(x => x.NumeroPedidoFilial)
                    .Column("NUMPEDFILIAL");

                Map(x => x.ValorEntrada)
                    .Column("valentrada");

                Map(x => x.FatorAuxiliar)
                    .Column("fatoraux");

                Map(x => x.ItemSelecionado)
                    .Column("itemselecionado");

                Map(x => x.LoteNF)
                    .Column("lotenf");

                Map(x => x.ValidadeNF)
                    .Column("validadenf");

                Map(x => x.FlagEmitido)
                    .Column("FlagEmit");

                Map(x => x.GarantiaVenda)
                    .Column("garantiavenda");

                Map(x => x.CmIPI)
                    .Column("CMIPI");

                Map(x => x.QuantidadeSolicitada)
                    .Column("QUANTSOLICITADA");

                Map(x => x.PaginaOrdemSeparacao)
                    .Column("PaginaOrdemSeparacao");

                Map(x => x.SequenciaOrdemSeparacao)
                    .Column("SequenciaOrdemSeparacao");

                Map(x => x.TemSeguro)
                    .Column("TemSeguro").Not.Nullable();

                Map(x => x.EntregaExpedicao)
                    .Column("entregaexped");

                Map(x => x.FlagOferta)
                    .Column("flagoferta");

                // ItemFat is a plain stored column, unrelated to the ItemFoiFaturado formula,
                // which derives its value from invoices on each select.
                Map(x => x.CodigoItemFaturado)
                    .Column("ItemFat").Not.Nullable();

                Map(x => x.CustoReposicao)
                    .Column("custoreposicao");

                Map(x => x.PrecoTaxa)
                    .Column("PRECOTX");

                Map(x => x.PrecoUnitarioOriginal)
                    .Column("PRECOUNITORIG");


                // Required key that the NomeCentroCusto formula uses to find the cost-centre name
                // for this item.
                Map(x => x.IdClienteCentroCusto)
                    .Column("ID_CLIENTECENTROCUSTO").Not.Nullable();

                Map(x => x.PrecoComICMS)
                .Column("PRECOCOMICMS");

                // This is ITEMCLICAD's own VALORICMS; the complement block maps another column of
                // the same name to ValorIcms.
                Map(x => x.ValorICMS)
                .Column("VALORICMS");

                Map(x => x.FlagComFaixa)
                .Column("FLAGCOMFAIXA")
                .Not.Nullable();

                Map(x => x.PercentualComissao)
                    .Column("PERCCOM")
                    .Not.Nullable();

                // PERCFAIXADESC here and PERCFAIXADESCONTO on the next mapping are two different
                // columns behind two properties.
                Map(x => x.PercentualFaixaDesc)
                    .Column("PERCFAIXADESC")
                    .Not.Nullable();

                Map(x => x.PercentualFaixaDesconto)
                   .Column("PERCFAIXADESCONTO")
                   .Not.Nullable();

                // RCADASTROFAIXADESCONTO is mapped as a plain value, not a reference, so loading
                // an item never reads the discount range table.
                Map(x => x.ItemCadastroFaixaDesconto)
                    .Column("RCADASTROFAIXADESCONTO")
                    .Not.Nullable();

                Map(x => x.PrecoOferta)
                .Column("PRECOOFERTA");
        }
    }
}
