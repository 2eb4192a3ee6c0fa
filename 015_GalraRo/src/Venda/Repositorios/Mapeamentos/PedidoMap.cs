/*
 * Maps the Pedido sales-order entity onto the PEDICLICAD table and its one-to-one extension table
 * PEDICLICOMPLEMENTO with FluentNHibernate, so that each order loads as one object spanning both
 * rows. The constructor declares the identifier and a row filter, then plain column properties,
 * then the joined extension columns, and finally the associations to customer, seller, branches,
 * operation type, carrier, addresses and child collections. Several foreign-key columns are mapped
 * twice, once as a plain code property and once as a read-only reference, so the code property
 * decides what is written and the reference only navigates. No association cascades, so saving an
 * order never saves related entities or child rows.
 */
namespace GalraRo.Venda.Repositorios.Mapeamentos
{
    using FluentNHibernate.Mapping;
    using GalraRo.Comum;
    using GalraRo.Data.NHibernate.Mapping.EnumMapper;
    using GalraRo.Domain.Orcamento.Entities.Integracao;
    using GalraRo.Entidades.Comum;
    using GalraRo.Entidades.Empresa;
    using GalraRo.Entidades.Transporte;
    using GalraRo.Entidades.Vendedor;
    using GalraRo.Entidades.Venda;

    /// <summary>
    /// Fluent mapping class for Pedido; FluentNHibernate discovers ClassMap subclasses and turns
    /// the declarations made in the constructor into the NHibernate mapping for the entity.
    /// </summary>
    public class PedidoMap : ClassMap<Pedido>
    {
        /// <summary>
        /// All mapping is declared here, and it runs once when the session factory configuration is
        /// built, not per query or per entity instance.
        /// </summary>
        public PedidoMap() 
        {
            // PEDICLICAD is the primary table: it owns the identifier, and the extension table
            // declared further down is keyed by the same NUMPED value.
            Table("PEDICLICAD");
            // With dynamic update each UPDATE lists only the columns whose values changed since
            // load, which keeps the statement short for an entity this wide and leaves untouched
            // columns alone; e.g. changing only Observacao produces an UPDATE that sets obs alone.
            this.DynamicUpdate();

            // Assigned generator means NHibernate never produces the order number: Numero must be
            // set before the first save, and two instances with the same Numero in one session are
            // treated as the same entity.
            this.Id(m => m.Numero, "NUMPED").GeneratedBy.Assigned();
            // Class-level filter added to every load and query of Pedido; a row with NUMPED 0 or
            // negative is invisible, so a Get for number 0 returns null even if the row exists.
            this.Where("NUMPED > 0");
            // Not.Update makes DTPEDIDO insert-only: the value is written when the order is
            // created and later changes to DataCriacao in memory are silently ignored on flush.
            this.Map(m => m.DataCriacao, "DTPEDIDO").Not.Update();
            this.Map(m => m.DataValidade, "DTVALIDADE");    
            this.Map(m => m.Valor, "VALPED");

            this.Map(m => m.SituacaoConferencia, "SitConf");
            // SITVEN goes through a custom user type that converts between the column value and
            // the SituacaoVenda enum; the other properties rely on NHibernate's default conversion
            // for their property type.
            this.Map(m => m.Situacao, "SITVEN").CustomType<TypeUserType<SituacaoVenda>>();
            this.Map(m => m.ValorDesconto, "DESCONTO");            
            this.Map(m => m.NomeCliente, "RAZAOCLI");            
            this.Map(m => m.SituacaoManutencao, "SITMANUT");
            this.Map(m => m.ValorFrete, "FRETEORC");            
            this.Map(m => m.Contato, "CONTATO");
            this.Map(m => m.Empenho, "EMPENHO");            
            // DESTINO is also the key of the FilialDestino reference below, which is read-only, so
            // the destination branch is changed by setting CodigoFilialDestino, not by assigning
            // FilialDestino.
            this.Map(m => m.CodigoFilialDestino, "Destino");            
            this.Map(x => x.NumeroOrcamento).Column("numorc");
            // Not.Nullable marks the column NOT NULL for schema export, and NHibernate's
            // nullability check rejects a null value for such a property at flush with a
            // PropertyValueException.
            this.Map(x => x.ValorEntrada).Column("valentrad").Not.Nullable();
            this.Map(x => x.PrevisaoEntrega).Column("dtprevent");
            this.Map(x => x.OidCondicaoPagamento).Column("condpag").Not.Nullable();
            this.Map(x => x.DataPrimeiroPagamento).Column("dtpripag");
            this.Map(x => x.Observacao).Column("obs");
            this.Map(x => x.NumeroOrdemNotaFiscal).Column("numord");
            this.Map(x => x.Referencia).Column("referencia");
            this.Map(x => x.MoedaCorrecao).Column("moedcor").Not.Nullable();
            this.Map(x => x.DataAtualizacao).Column("dataatu");
            this.Map(x => x.OrdemProduto).Column("ordprod");
            this.Map(x => x.PercentualFrete).Column("perfrete").Not.Nullable();
            this.Map(x => x.PercentualSeguro).Column("perseguro").Not.Nullable();
            this.Map(x => x.ValorSeguro).Column("valseguro").Not.Nullable();
            this.Map(x => x.EnderecoCliente).Column("endercli");
            this.Map(x => x.BairroCliente).Column("bairrcli");
            this.Map(x => x.CidadeCliente).Column("cidadcli");
            this.Map(x => x.CepCliente).Column("cepcli");
            // Length 18 fits a CNPJ in formatted form: 14 digits plus the two dots, slash and
            // hyphen give 18 characters; the length also sizes the column in schema export.
            this.Map(x => x.CnpjCliente).Column("cgccli").Length(18);
            this.Map(x => x.InscricaoEstadualCliente).Column("inscli");
            this.Map(x => x.EstadoCliente).Column("estcli");
            this.Map(x => x.TipoNota).Column("tipnota");
            // CODTRAN is shared with the Transportadora reference, which is read-only, so this
            // code property is the only one that writes the carrier.
            this.Map(x => x.CodigoTransportadora).Column("CODTRAN");
            this.Map(x => x.CodigoTransportadoraRedespacho).Column("codtran2");
            // codendent also backs the EnderecoEntrega reference, mapped read-only, so the
            // delivery address is changed through OidEnderecoEntrega.
            this.Map(x => x.OidEnderecoEntrega).Column("codendent");
            this.Map(x => x.OidEnderecoCobranca).Column("codendCob");
            this.Map(x => x.Observervacao).Column("observ");
            this.Map(x => x.FilialCliente).Column("filialcli");
            this.Map(x => x.ResponsavelCliente).Column("respcli");
            this.Map(x => x.ResponsavelFornacedor).Column("respfor");
            this.Map(x => x.TpoEntrega).Column("tpoent");
            this.Map(x => x.NumeroPedidoFilial).Column("numpedfil");
            this.Map(x => x.Atuarec).Column("atuarec");
            this.Map(x => x.NumeroRomaneio).Column("numrom");
            this.Map(x => x.Pendente).Column("pendente");
            this.Map(x => x.LibDesc).Column("libdesc");
            this.Map(x => x.LibCred).Column("libcred");
            this.Map(x => x.LibLimi).Column("liblimi");
            this.Map(x => x.LibBloq).Column("libbloq");
            this.Map(x => x.LibAtra).Column("libatra");
            this.Map(x => x.NaoAprovado).Column("naoaprov");
            this.Map(x => x.TelefoneCliente).Column("telecli");
            this.Map(x => x.HoraPedido).Column("horaped");
            this.Map(x => x.NumeroFrete).Column("numfrete");
            this.Map(x => x.UsuarioCrediario).Column("usucred");
            this.Map(x => x.Credito).Column("credito").Not.Nullable();
            this.Map(x => x.LibForm).Column("libform");
            this.Map(x => x.OidFormaDePagar).Column("rformadepagar");
            this.Map(x => x.CodigoLista).Column("codlis");
            this.Map(x => x.TipoFrete).Column("tipofrete");
            this.Map(x => x.CodigoRoteiro).Column("codrote");
            this.Map(x => x.NumeroEnderecoCliente).Column("NumClie");
            this.Map(x => x.ContribuinteCliente).Column("ContribClie");
            this.Map(x => x.FilialVendedor).Column("FilialVend").Not.Nullable();
            this.Map(x => x.CodigoMensagem).Column("CodMens").Not.Nullable();
            this.Map(x => x.Tributado).Column("Tributado").Not.Nullable();
            this.Map(x => x.InscricaoSuframaCliente).Column("inscsufracli");
            this.Map(x => x.ComplementoEnderecoCliente).Column("COMPLCLI");
            this.Map(x => x.Codforout).Column("codforout");
            this.Map(x => x.CodigoDepositoOrigem).Column("deporigem");
            this.Map(x => x.TpoOutrasEntradas).Column("tpooutraent");
            this.Map(x => x.Cqualidade).Column("Cqualidade");
            this.Map(x => x.ReferenciaQualidade).Column("Refqualidade").Not.Nullable();
            this.Map(x => x.CondicaoPagamentoPosterior).Column("condpagposterior").Not.Nullable();
            this.Map(x => x.Etapa).Column("Etapa");
            this.Map(x => x.ValorFaturamento).Column("valorfat");
            this.Map(x => x.ValorRecebimento).Column("valorrec");
            this.Map(x => x.TaxaNF).Column("taxanf");
            this.Map(x => x.Receber).Column("receber");
            this.Map(x => x.TipoVenda).Column("tipovenda");
            this.Map(x => x.OidRevenda).Column("oidrevenda");
            this.Map(x => x.SituacaoMontagem).Column("sitmon").Not.Nullable();
            this.Map(x => x.TemConjunto).Column("temconjunto");
            this.Map(x => x.TaxaRevenda).Column("txrevenda");
            this.Map(x => x.SituacaoCrediario).Column("SitCred").Not.Nullable();
            this.Map(x => x.FlagEmitido).Column("FlagEmit");
            this.Map(x => x.SituacaoSaga).Column("sitsaga");
            this.Map(x => x.OidContato).Column("oidcontato").Not.Nullable();
            this.Map(x => x.LibTpDoc).Column("LIBTPDOC");
            this.Map(x => x.Apelido).Column("Apelido");
            this.Map(x => x.PercentualDesconto).Column("PerDescto");
            this.Map(x => x.ReservaConjunto).Column("reservaconjunto");
            this.Map(x => x.ViaMontagem).Column("viamont").Not.Nullable();
            this.Map(x => x.TemSeguro).Column("TemSeguro").Not.Nullable();
            this.Map(x => x.PlanoSemJuros).Column("PLANOSEMJUROS");
            this.Map(x => x.OidCarenciaParcela).Column("rcarenciaparcela");
            this.Map(x => x.OidDocumentoPlano).Column("rdocplano");
            this.Map(x => x.OidDocumentoEntrada).Column("rdocentrada");
            this.Map(x => x.ArquivoCDL).Column("ARQUIVOCDL");
            this.Map(x => x.FatorEmpresa).Column("FatorEmpresa").Not.Nullable();
            this.Map(x => x.Urgente).Column("Urgente");
            this.Map(x => x.PercentualIpiSeguro).Column("PERCIPISEGURO");
            this.Map(x => x.OutrasDespesasInclusas).Column("OUTRASDESPESASINCLUSAS");
            this.Map(x => x.LibMarkMin).Column("libmarkmin");
            this.Map(x => x.ViaOrcamento).Column("VIAORCAMENTO");
            this.Map(x => x.ViaOrdemSeparacao).Column("ViaOrdemSeparacao");
            this.Map(x => x.LibPrazoMedio).Column("LIBPRAZOMEDIO");
            this.Map(x => x.LiFfrete).Column("LIBFRETE");
            this.Map(x => x.PrazoMedio).Column("prazomedio");
            this.Map(x => x.Desmembrado).Column("desmembrado");
            this.Map(x => x.ValorPedidoTx).Column("VALPEDTX");
            this.Map(x => x.OrgaoPublicoCliente).Column("ORGAOPUBCLIE");
            this.Map(x => x.EnderecoFatura).Column("ENDERECOFATURA");
            this.Map(x => x.Contrato).Column("CONTRATO");

            // Clausula JOIN - Extensão
            this.Join("PEDICLICOMPLEMENTO", j =>
            {
                // Join fetch loads the complement columns in the same SELECT; Not.Optional makes
                // it an inner join and makes every insert also write a PEDICLICOMPLEMENTO row, so
                // an order whose complement row is missing is not returned at all.
                j.Fetch.Join().Not.Optional();
                // The complement row uses the order's own NUMPED as its key, making the relation
                // strictly one row per order.
                j.KeyColumn("NUMPED");                
                // Nullable here only states the default; the property may hold null and schema
                // export creates a nullable column.
                j.Map(m => m.NumeroLista, "NUMEROLISTA").Nullable();
                j.Map(m => m.NumeroPedidoGerado, "NUMPEDGERADO").Nullable();
                j.Map(m => m.AgregaFrete).Column("AGREGAFRETE");
                j.Map(m => m.CodigoRegiao).Column("CODIGOREGIAO");
                j.Map(m => m.Consignacao).Column("CONSIGNACAO");
                j.Map(m => m.DescontoItens).Column("DESCONTOITENS");
                j.Map(m => m.DescontoMoeda2).Column("DESCONTOMOEDA2");
                j.Map(m => m.DescontoInformadoFormaDePagar).Column("DESCTOINFORMADOFORMADEPAGAR");
                j.Map(m => m.DescontoInformadoTipoFrete).Column("DESCTOINFORMADOTIPOFRETE");
                j.Map(m => m.DescontoInformadoTotalPedido).Column("DESCTOINFORMADOTOTALPEDIDO");
                j.Map(m => m.FreteOrcamentoMoeda2).Column("FRETEORCMOEDA2");
                j.Map(m => m.FretePagar).Column("FRETEPAGAR");
                // Precision 9 sets the numeric column size for schema export; it does not round or
                // validate values in memory.
                j.Map(m => m.KmAtual).Column("KMATUAL").Precision(9);
                j.Map(m => m.KmMes).Column("KMMES").Precision(9);
                j.Map(m => m.Moeda).Column("MOEDA");
                j.Map(m => m.MotivoCancelamento).Column("MOTIVOCANCELAMENTO");
                j.Map(m => m.ObservacaoCrediario).Column("OBSERVACAOCREDIARIO");
                j.Map(m => m.OidContratante).Column("OIDCONTRATANTE");
                j.Map(m => m.Placa).Column("PLACA");
                j.Map(m => m.SemConsolidacao).Column("SEMCONSOLIDACAO");
                j.Map(m => m.TabelaPrecoAuxiliar).Column("TABELAPRECOAUXILIAR");
                j.Map(m => m.TipoUsuario).Column("TIPOUSUARIO");
                j.Map(m => m.ValorPedidoMoeda2).Column("VALPEDMOEDA2");
                j.Map(m => m.ValorSeguroMoeda2).Column("VALSEGUROMOEDA2");
                j.Map(m => m.DiferencaPedidoExterno).Column("DIFERENCAPEDIDOEXTERNO");
                j.Map(m => m.EntregaPosterior).Column("ENTREGAPOSTERIOR");
                j.Map(m => m.LibEntregaPosterior).Column("LIBENTREGAPOSTERIOR");
                j.Map(m => m.MarkupRealTotal).Column("MARKUPREALTOTAL");
                j.Map(m => m.OidSeguro).Column("RSEGURO");
                j.Map(m => m.VendaEspecial).Column("VENDAESPECIAL");
                // Inside the join the same not-null rule applies: the complement insert fails at
                // flush if Classe is null.
                j.Map(m => m.Classe).Column("CLASSE").Not.Nullable();
                j.Map(m => m.DataMarcada).Column("DATAMARCADA");
                j.Map(m => m.FormaPagamentoComissao).Column("FORMAPAGAMENTOCOMISSAO");
                j.Map(m => m.LibDescPagtoCliente).Column("LIBDESCPAGTOCLIENTE");
                j.Map(m => m.LibOrcOutrVen).Column("LIBORCOUTRVEN");
                j.Map(m => m.MeioDeDivulgacao).Column("MEIODEDIVULGACAO");
                j.Map(m => m.PercentualDescontoAdicionalProdutoEmOferta).Column("PERCDESCADICIONALPRODEMOFERTA");
                j.Map(m => m.PercentualDescontoAdicionalProdutoSemOferta).Column("PERCDESCADICIONALPRODSEMOFERTA");
                j.Map(m => m.OidBairro).Column("RBAIRRO").Not.Nullable();
                j.Map(m => m.TefAtivo).Column("TEF_ATIVO");
                j.Map(m => m.TipoDocumentoComissao).Column("TIPODOCUMENTOCOMISSAO");
                j.Map(m => m.Turno).Column("TURNO");
                j.Map(m => m.ValorCustoFrete).Column("VALCUSTOFRETE");
                j.Map(m => m.CopiaPedido).Column("COPIAPEDIDO");
                j.Map(m => m.DataPrevisaoFaturamento).Column("DTPREVISAOFATURAMENTO");
                j.Map(m => m.DataPrimeiraParcela).Column("DTPRIMEIRAPARCELA");
                j.Map(m => m.ObservacaoNotaFiscal).Column("OBSERVACAONF");
                j.Map(m => m.ObservacaoNotaFiscalTextoLivre).Column("OBSNFTEXTOLIVRE");
                j.Map(m => m.ReferenciaEndereco).Column("REFERENCIAENDERECO");
                j.Map(m => m.LibOrctoEspecial).Column("LIBORCTOESPECIAL");
                j.Map(m => m.LibPesoDivergente).Column("LIBPESODIVERGENTE");
                j.Map(m => m.LibPessoaAutorizada).Column("LIBPESSOAAUTORIZADA");
                j.Map(m => m.LibTabPreco).Column("LIBTABPRECO");
                j.Map(m => m.LibTransportadora).Column("LIBTRANSPORTADORA");
                j.Map(m => m.NumeroDAV).Column("NUMDAV");
                j.Map(m => m.OidPessoaAutorizada).Column("OIDPESSOAAUTORIZADA");
                j.Map(m => m.SimplesFaturamento).Column("SIMPLESFATURAMENTO");
                j.Map(m => m.DataLibOrcRecAntecipado).Column("DTLIBORCRECANTECIPADO");
                j.Map(m => m.FilialEstoque).Column("FILIALESTOQUE");
                j.Map(m => m.LibAutEletronica).Column("LIBAUTELETRONICA");
                j.Map(m => m.LibManterReserva).Column("LIBMANTERRESERVA");
                j.Map(m => m.LibOrctoRecAntecipado).Column("LIBORCTORECANTECIPADO");
                j.Map(m => m.LibPrecoMinimo).Column("LIBPRECOMINIMO");
                j.Map(m => m.ManterReserva).Column("MANTERRESERVA");
                j.Map(m => m.NumeroCupom).Column("NUMEROCUPOM");
                j.Map(m => m.NumeroPedidoTransferencia).Column("NUMPEDTRANSF");
                // OidSessaoDeUso is required on the complement row, so it must be set before the
                // first save even though the base order columns are all present.
                j.Map(m => m.OidSessaoDeUso).Column("RSESSAODEUSO").Not.Nullable();
                j.Map(m => m.TokenCelularReferencia).Column("TOKENCELREF");
                j.Map(m => m.UltimoCodigoSenhaCelular).Column("ULTCODSENCEL");
                j.Map(m => m.ValorIcmsDispensado).Column("VALORICMSDISPENSADO");
                j.Map(m => m.LibFilialPreferencial).Column("LIBFILIALPREFERENCIAL");
                j.Map(m => m.LibLoteReservado).Column("LIBLOTERESERVADO");
                j.Map(m => m.ClienteSolidario).Column("CLIENTESOLIDARIO");
                j.Map(m => m.LibVenFutDocDev).Column("LIBVENFUTDOCDEV");
                j.Map(m => m.EntregaExpressa).Column("ENTREGAEXPRESSA");
                j.Map(m => m.ExpedicaoExpressa).Column("EXPEDICAOEXPRESSA");
                j.Map(m => m.Alteracao).Column("ALTERACAO");
                j.Map(m => m.DescontoSuframa).Column("DESCONTOSUFRAMA");
                j.Map(m => m.Email).Column("EMAIL");
                j.Map(m => m.Impressao).Column("IMPRESSAO");
                j.Map(m => m.LibCheque).Column("LIBCHEQUE");
                j.Map(m => m.PercentualFreteComplemento).Column("PERCFRETE");
                j.Map(m => m.LibAlteraPrecoOferta).Column("LibAlteraPrecoOferta");
                j.Map(m => m.AcrescimoFinanceiro).Column("ACRESCIMOFINANCEIRO").Not.Nullable();
                j.Map(m => m.TaxaAcrescimoFinanceiro).Column("TAXAACRESCIMOFINANCEIRO").Not.Nullable();
                j.Map(m => m.SenhaAlterarAcrescimo).Column("SENHAALTERARACRESCIMO");
                j.Map(m => m.Finalidade).Column("FINALIDADE");
                j.Map(m => m.ValorDescontoPisCofins).Column("VALORDESCONTOPISCOFINS");
                // Length 16 limits the ccfdav column size in schema export and parameter sizing;
                // longer strings are not truncated by this mapping itself.
                j.Map(m => m.CCFDav).Column("ccfdav").Length(16);
                j.Map(m => m.LibParcelaMinima).Column("libparcelaminima");
                j.Map(m => m.ValorDescontoMaximoFormaPagamento).Column("VALORDESCONTOMAXIMOFORMAPAGTO");
                j.Map(m => m.DescontoImportados).Column("DESCONTOIMPORTADOS");
                j.Map(m => m.OidSeparador).Column("rSeparador").Not.Nullable();
                j.Map(m => m.OidConferente).Column("rConferente").Not.Nullable();
                j.Map(m => m.VendaParaCaemg).Column("vendaparacaemg");
                j.Map(m => m.VendedorDesdobramento).Column("VENDEDORDESDOBRAMENTO");
                j.Map(m => m.PercentualDescontoImportados).Column("PERCDESCONTOIMPORTADOS");
                j.Map(m => m.PontuacaoProfissional).Column("PONTUACAOPROFISSIONAL");
                j.Map(m => m.ComissaoProfissional).Column("COMISSAOPROFISSIONAL");
                j.Map(m => m.LibFatTipoDocRestrito).Column("LIBFATTIPODOCRESTRITO");
                j.Map(m => m.LibSemEnderecoCobranca).Column("LIBSEMENDERECOCOBRANCA");
                j.Map(m => m.LibAlteracaoPrecoUnitario).Column("LIBALTERACAOPRECOUNITARIO");
                j.Map(m => m.LibValorChequeAcimaPermitido).Column("LIBVALORCHEQUEACIMAPERMITIDO");
                j.Map(m => m.OidEnderecoSeguro).Column("CODENDSEG");
                j.Map(m => m.LibCliVen).Column("LIBCLIVEN");
                j.Map(m => m.LibFreteInferior).Column("LIBFRETEINFERIOR");
                j.Map(m => m.LibRecebeNaEntrega).Column("LIBRECEBENAENTREGA");
                j.Map(m => m.LibRecEntrega).Column("LIBRECENTREGA");
                j.Map(m => m.LibReserva).Column("LIBRESERVA");
                j.Map(m => m.LibTipoTransporte).Column("LIBTIPOTRANSPORTE");
                j.Map(m => m.MercadoriaRevenda).Column("MERCADORIAREVENDA");
                j.Map(m => m.ObservacaoPendencia).Column("OBSPENDENCIA");
                j.Map(m => m.PendenciaDocumentos).Column("PENDENCIADOCUMENTOS");
                j.Map(m => m.RecalcularVencimento).Column("RECALCULARVENCIMENTO");
                j.Map(m => m.EnderecoFaturamento).Column("ENDERECOFAT");
                j.Map(m => m.BairroFaturamento).Column("BAIRROFAT");
                j.Map(m => m.ComplementoFaturamento).Column("COMPLEMENTOFAT");
                j.Map(m => m.NumeroFaturamento).Column("NUMEROFAT");
                j.Map(m => m.CepFaturamento).Column("CEPFAT");
                j.Map(m => m.CidadeFaturamento).Column("CIDADEFAT");
                j.Map(m => m.EstadoFaturamento).Column("ESTADOFAT");
                j.Map(m => m.ReferenciaFaturamento).Column("REFERENCIAFAT");
                j.Map(m => m.OidEnderecoFaturamento).Column("CODENDFAT");
                j.Map(m => m.Exportado).Column("EXPORTADO");
                j.Map(m => m.LibBloqueioProdTransp).Column("LIBBLOQUEIOPRODTRANSP");
                j.Map(m => m.OidSegmento).Column("OidSegmento");
                j.Map(m => m.OidAreaDeVendas).Column("AreaDeVendas");
                j.Map(m => m.ValorDescontoFrete).Column("VALDESCONTOFRETE");
                j.Map(m => m.SerialEcfDAV).Column("SERIALECFDAV");
                // CooDAV is sized to 60 characters for schema export, wider than most text columns
                // in this mapping.
                j.Map(m => m.CooDAV).Column("COODAV").Length(60);
                j.Map(m => m.DataEmissaoDAV).Column("DTEMISDAV");
                j.Map(m => m.UsuLibPendPlanoBase).Column("USULIBPENDPLANOBASE");
                j.Map(m => m.NumeroPedidoImportado).Column("NUMPEDIMPORTADO");
                j.Map(m => m.CodigoVendedorInterno).Column("CODVENDINTERNO");
                j.Map(m => m.LibDesctoItemOferta).Column("LIBDESCTOITEMOFERTA");
                j.Map(m => m.LibAlteracaoDepositoInterno).Column("LIBALTERACAODEPOSITOINTERNO");
                j.Map(m => m.DescontoPorPercentual).Column("DescontoPorPercentual");
                j.Map(m => m.BloqueiaDesdobramento).Column("BLOQUEIADESDOBRAMENTO").Not.Nullable();
                j.Map(m => m.DavCancelado).Column("DAVCANCELADO");
                j.Map(m => m.IntegraSaga).Column("INTEGRASAGA");
                j.Map(m => m.LibAltValServico).Column("LIBALTVALSERVICO");
                j.Map(m => m.LibEmissaoBoleto).Column("LIBEMISSAOBOLETO");
                j.Map(m => m.LibParcelaMinimaCartao).Column("LIBPARCELAMINIMACARTAO");
                j.Map(m => m.LibUltimaSenha).Column("LIBULTIMASENHA");
                j.Map(m => m.TipoRecebimento).Column("TIPORECEBIMENTO");
                j.Map(m => m.ObservacaoPessoaAutorizada).Column("OBSPESSOAAUTORIZADA");
                // This is one of the few required complement columns; a null
                // DescontoAcumuladoPorPercentual makes the whole order insert fail, since both
                // rows are written together.
                j.Map(m => m.DescontoAcumuladoPorPercentual).Column("DescAcumuladoPorPercentual").Not.Nullable();
                j.Map(m => m.OidReferencia).Column("OidReferencia");
                j.Map(m => m.TaxaPadrao).Column("TAXAPADRAO");
                j.Map(m => m.ManterVencimentoParcelas).Column("ManterVencimentoParcelas");
                j.Map(m => m.OidAplicativo).Column("OidAplicativo");
                j.Map(m => m.OidMarketPlace).Column("OidMarketPlace");
                j.Map(m => m.OidTipoDocumento).Column("rTipoDocumento");
                j.Map(m => m.IndicadorPresenca).Column("INDPRES");                
            });

            // The customer is reached through CODCLIE by a separate SELECT; NotFound.Ignore turns
            // a dangling code into a null Cliente instead of an exception, and because NHibernate
            // must check the row to tell null from an entity, this reference is not truly
            // deferred. Cascade.None means saving or deleting the order never touches the
            // customer.
            this.References(m => m.Cliente, "CODCLIE")
                .LazyLoad()
                .NotFound.Ignore()
                .Cascade.None()
                .Fetch.Select();

            // Same pattern for the seller through CODVEND: separate SELECT, null when the code
            // points to no seller, no cascade; assigning Vendedor is what writes CODVEND.
            this.References(m => m.Vendedor, "CODVEND")
                .LazyLoad()
                .NotFound.Ignore()
                .Cascade.None()
                .Fetch.Select();

            // PropertyRef matches FILIAL against the branch's Codigo property instead of its
            // identifier, so Codigo has to be unique among branches; assigning Filial writes its
            // Codigo into FILIAL.
            this.References(m => m.Filial, "FILIAL")
                .PropertyRef(m => m.Codigo)
                .NotFound.Ignore()
                .Cascade.None()
                .LazyLoad()
                .Fetch.Select();

            // The sale is found by matching this order's NUMPED to the Venda entity's Pedido
            // property; Not.Insert and Not.Update are needed because NUMPED is already written as
            // the identifier, and a second writable mapping of the same column would put it twice
            // in the INSERT.
            this.References(m => m.Venda, "NUMPED")
                .PropertyRef("Pedido")
                .Not.Insert().Not.Update()
                .Cascade.None()
                .NotFound.Ignore()
                .LazyLoad()
                .Fetch.Select();

            // TPO is compared with the operation type's HierarquiaNumero property; the reference
            // is writable, so assigning TipoOperacao stores that HierarquiaNumero in TPO, and an
            // unmatched TPO loads as null.
            this.References(m => m.TipoOperacao, "TPO")
                .PropertyRef("HierarquiaNumero")
                .LazyLoad()
                .Cascade.None()
                .NotFound.Ignore()
                .Fetch.Select();

            // Items point back to the order by NUMPED; Inverse leaves the foreign key to the item
            // side, and with Cascade.None each item must be saved on its own, as adding to Itens
            // alone writes nothing.
            this.HasMany(m => m.Itens)
                .KeyColumn("NUMPED")
                .LazyLoad()
                .NotFound.Ignore()
                .Cascade.None()
                .Inverse()
                .Fetch.Select();

            // Integration records are matched on CHAVEPRIMARIA equal to NUMPED, and the extra
            // filter keeps only rows SQL Server's ISNUMERIC accepts, e.g. '1523' is kept while
            // 'ABC' is dropped before the comparison. ISNUMERIC ties this mapping to SQL Server,
            // and ReadOnly keeps the collection from ever being written.
            this.HasMany(m => m.ControleIntegracao)
                .KeyColumn("CHAVEPRIMARIA").ForeignKeyConstraintName("none")
                .Where("(ISNUMERIC(CHAVEPRIMARIA) = 1)")
                .LazyLoad()
                .ReadOnly()
                .NotFound.Ignore()
                .Cascade.None()
                .Fetch.Select();

            // RelationShips
            this.References(m => m.EnderecoEntrega, "CODENDENT")
                .LazyLoad()
                .Cascade.None()
                .ReadOnly()
                .NotFound.Ignore()
                .Fetch.Select();

            // Navigation-only view of the carrier keyed by CODTRAN; ReadOnly stops it from writing
            // the column also mapped by CodigoTransportadora, so assigning Transportadora has no
            // effect on save.
            this.References(m => m.Transportadora, "CODTRAN")
                .LazyLoad()
                .NotFound.Ignore()
                .ReadOnly()
                .Cascade.None()
                .Fetch.Select();

            // The destination branch is looked up by Codigo like Filial above, but read-only
            // because DESTINO is written through CodigoFilialDestino.
            this.References(m => m.FilialDestino, "DESTINO")
                .PropertyRef(m => m.Codigo)
                .NotFound.Ignore()
                .ReadOnly()
                .Cascade.None()
                .LazyLoad()
                .Fetch.Select();

            // Installments hang off NUMPED like Itens: inverse, not cascaded, loaded by a separate
            // SELECT on first access; each installment row is persisted on its own.
            this.HasMany(m => m.Parcelas)
                .KeyColumn("NUMPED")
                .LazyLoad()
                .Cascade.None()
                .Inverse()
                .NotFound.Ignore()
                .Fetch.Select();

            // Order history rows are mapped the same way, so adding an entry to Historico must be
            // followed by saving that entry explicitly.
            this.HasMany(m => m.Historico)
                .KeyColumn("NUMPED")
                .LazyLoad()
                .Cascade.None()
                .Inverse()
                .NotFound.Ignore()
                .Fetch.Select();
        }
    }
}
