/*
 * An order line of a sales order, saved through its repository base, carrying price, tax,
 * delivery, branch and stock-reservation data. Derived properties build the line total, its share
 * of the order-level discount and the net total from Preco, Quantidade and the parent Pedido.
 * SaveOrUpdate fills defaults and a new Codigo for unsaved lines, then saves and flushes, with an
 * extra repository step after the first insert. CancelarItem releases stock, lot and offer
 * reservations, cancels the billed item and ends by saving the line through SaveOrUpdate. The
 * conference helpers compare reserved quantities with checked quantities read from conference
 * records, per lot or in total, and the order-wide checks apply them to every line of
 * Pedido.Itens.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Core.Enums;
using GalraRo.Core.Exceptions;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Fiscal.NotaFiscal.Saida;
using GalraRo.Entidades.Produto.Estoque;
using GalraRo.Entidades.Produto.Lote;
using GalraRo.Entidades.Produto.Preco;
using GalraRo.Entidades.Venda.Faturamento;
using GalraRo.Entidades.Vendedor;
using GalraRo.Repositorios.Produto.Estoque;
using GalraRo.Repositorios.Produto.Lote;
using GalraRo.Repositorios.Produto.Preco;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;
using GalraRo.Venda;
using Spring.Transaction.Interceptor;
using Oferta = GalraRo.Entidades.Produto.Preco.Oferta;
using SituacaoConferencia = GalraRo.Comum.SituacaoConferencia;
namespace GalraRo.Entidades.Venda
{
	/// <summary>
	/// Most members are mapped persistent properties; the logic lives in the derived totals, the
	/// save defaults, the cancellation flow and the conference checks at the end.
	/// </summary>
	public class ItemPedido : DomainBaseRepository<ItemPedido, IItemPedidoRepository> 
	{
        /// <summary>
        /// Backing fields for FilialRetirada and FilialTransferencia, whose setters also copy the
        /// branch code into the matching string property.
        /// </summary>
        private FilialOrcamento _filialRetirada;
        private FilialOrcamento _filialTransferencia;
        
        public virtual int Codigo { get; set; }

        public virtual string CodigoProduto { get; set; }

        public virtual int CodigoCor { get; set; }

        public virtual int CodigoTinta { get; set; }

        public virtual DateTime? DataCancelamento { get; set; }

        /// <summary>
        /// Looks up the description of the current SituacaoFaturamento by its enum member name
        /// through EnumHelper.
        /// </summary>
        public virtual string DescricaoSituacaoDeFaturamento
        {
            get { return EnumHelper.GetItemDescription(typeof(SituacaoDeFaturamentoItemPedido), SituacaoFaturamento.ToString()); }
        }

        public virtual int Encomenda { get; set; }

        public virtual FilialOrcamento Filial { get; set; }

        /// <summary>
        /// The setter ignores null, so once a branch object is assigned it cannot be cleared
        /// through this property. CodigoFilialRetirada can also be set on its own, so the object
        /// and the code may differ if only the code was written.
        /// </summary>
        public virtual FilialOrcamento FilialRetirada
        {
            get { return _filialRetirada; }
            set
            {
                if (value != null)
                {
                    _filialRetirada = value;
                    CodigoFilialRetirada = _filialRetirada.Codigo;
                }
            }
        }

        /// <summary>
        /// Same rule as FilialRetirada: null is ignored, and a non-null value also overwrites
        /// CodigoFilialTransferencia.
        /// </summary>
        public virtual FilialOrcamento FilialTransferencia
        {
            get { return _filialTransferencia; }
            set
            {
                if (value != null)
                {
                    _filialTransferencia = value;
                    CodigoFilialTransferencia = _filialTransferencia.Codigo;
                }
            }
        }

        public virtual int? ItemOferta { get; set; }

        public virtual Pedido Pedido { get; set; }

        public virtual double Preco { get; set; }

        public virtual Entidades.Produto.Produto Produto { get; set; }

        public virtual double Quantidade { get; set; }

        public virtual double QuantidadeEntregue { get; set; }

        public virtual double QuantidadeRestanteEntrega { get; set; }

        public virtual IList<ReservaLoteProduto> ReservaLote { get; set; }

        public virtual IList<SaidaLoteProduto> SaidaLote { get; set; }

        public virtual SituacaoDeFaturamentoItemPedido SituacaoFaturamento { get; set; }

        public virtual string PendenteEstoque { get; set; }

        public virtual TipoEntrega TipoEntrega { get; set; }

        public virtual string Unidade { get; set; }

        public virtual string NumeroCarga { get; set; }

        public virtual DateTime? DataPrevisaoEntrega { get; set; }

        /// <summary>
        /// Truncates rather than rounds to two decimals, working in decimal to avoid double error.
        /// Example: Preco 3.335 and Quantidade 3 give 10.005, times 100 is 1000.5, truncated to
        /// 1000, so the total is 10.00. Truncation goes toward zero for negative values too.
        /// </summary>
        public virtual double PrecoTotal
        {
            get { return (double) (Math.Truncate((decimal) Preco * (decimal) Quantidade * 100m) / 100m); }
        }

        public virtual TiposFaturamentoItemOrcamento? TipoFaturamento { get; set; }

        public virtual NotaFiscalSaida NotaFiscalRetirada { get; set; }

        public virtual NotaFiscalSaida NotaFiscalTransferencia { get; set; }

        public virtual NotaFiscalSaida NotaFiscalFaturamento { get; set; }

        public virtual int? Remessa { get; set; }

        public virtual int NumeroOrdemNotaFiscalRetirada { get; set; }

        /// <summary>
        /// Needs Produto to be loaded. It is true only when a colour code is set and the product's
        /// TipoComponente is anything other than "B".
        /// </summary>
        public virtual bool ProdutoTipoCorante
        {
            get { return CodigoCor > 0 && Produto.TipoComponente != "B"; }
        }

        public virtual string Reserva { get; set; }

        public virtual Vendedor.Vendedor Vendedor { get; set; }

        public virtual double DescontoUnitario { get; set; }

        /// <summary>
        /// Gives this line its share of the order discount, in proportion to its PrecoTotal,
        /// rounded to two places. Example: PrecoTotal 50, TotalMercadoriasParaRatearDesconto 200
        /// and ValorDesconto 10 give 50 / 200 * 10 = 2.50. When the order has no discount the share
        /// is 0. Pedido must be set.
        /// </summary>
        public virtual double DescontoGeralProporcional
        {
            get
            {
                return Math.Round(Pedido.ValorDesconto > 0
                    ? PrecoTotal / Pedido.TotalMercadoriasParaRatearDesconto * Pedido.ValorDesconto
                    : 0, 2);
            }
        }

        /// <summary>
        /// Adds the per-unit discount times the quantity to the proportional order discount. The
        /// order share is left out only for offer lines (ItemOferta &gt; 0) when the parameter
        /// RATEIA_DESCONTO_PRODUTO_OFERTA is "N". The parameter is read on every call. Example:
        /// DescontoUnitario 0.5, Quantidade 4 and a share of 2.50 give 2.00 + 2.50 = 4.50.
        /// </summary>
        public virtual double Descontos
        {
            get
            {
                var descontoUnitarioTotal = (double) (DescontoUnitario*Quantidade);
                var descontoGeral = 0.0;
                bool rateiaDescontoPorQuantidadeItemOferta;
                rateiaDescontoPorQuantidadeItemOferta = Parametro.Obter("RATEIA_DESCONTO_PRODUTO_OFERTA") != "N";
                if (!ItemOferta.HasValue || ItemOferta.Value <= 0 || rateiaDescontoPorQuantidadeItemOferta)
                    descontoGeral = DescontoGeralProporcional;

                descontoUnitarioTotal = Math.Round(descontoUnitarioTotal + descontoGeral, 2);
                return descontoUnitarioTotal;
            }
        }

        public virtual double TotalComDescontos
        {
            // Net line value. With the figures above, 50.00 - 4.50 = 45.50.
            get { return Math.Round((double) PrecoTotal - Descontos, 2); }
        }

        public virtual int ItemFoiFaturado { get; set; }

        public virtual int? FaturamentoDireto { get; set; }

        public virtual string CodigoFilial { get; set; }

        public virtual string CodigoFilialRetirada { get; set; }

        public virtual string CodigoFilialTransferencia { get; set; }

        public virtual double ValorIpi { get; set; }

        public virtual double ValorSubsTributaria { get; set; }

        public virtual string Dv { get; set; }

        public virtual double ValorDesconto { get; set; }

        public virtual int NumeroOrdemNota { get; set; }

        public virtual double AliquotaIPI { get; set; }

        public virtual string OrdemProduto { get; set; }

        public virtual string Observacao { get; set; }

        public virtual int? NumeroPedidoTransferenciaFilial { get; set; }

        public virtual string Situacao { get; set; }

        public virtual string FilialCliente { get; set; }

        public virtual double PercentualDesconto { get; set; }

        public virtual double? PendenteNoEstoque { get; set; }

        public virtual double Libest { get; set; }

        public virtual double QuantidadeEfetivaDeEntrega { get; set; }

        public virtual double QuantidadeDisponivelLiberada { get; set; }

        public virtual double? PrecoSemTaxaFinanceira { get; set; }

        public virtual string CodigoListaPrecoAuxiliar { get; set; }

        public virtual decimal FatorConversaoUnidade { get; set; }

        public virtual double? PrecoNF { get; set; }

        public virtual double? PrecoCompra { get; set; }

        public virtual double? QuantidadeDisponivel { get; set; }

        public virtual double? QuantidadePed { get; set; }

        public virtual double? DescontoRateado { get; set; }

        public virtual double? QuantidadeCancelada { get; set; }

        public virtual double? Pendente { get; set; }

        public virtual int? ItemRelacionado { get; set; }

        public virtual int? OidCarenciaParcela { get; set; }

        public virtual int? OidDocumentoPlano { get; set; }

        public virtual int? OidDocumentoEntrada { get; set; }

        public virtual decimal FatorFinanceira { get; set; }

        public virtual decimal FatorEmpresa { get; set; }

        public virtual int? ItemServico { get; set; }

        public virtual double? Mostruario { get; set; }

        public virtual double? PrecoComissao { get; set; }

        public virtual double? PlanoSemJuros { get; set; }

        public virtual int? NumeroPedidoFilial { get; set; }

        public virtual double? ValorEntrada { get; set; }

        public virtual double? FatorAuxiliar { get; set; }

        public virtual double? ItemSelecionado { get; set; }

        public virtual string LoteNF { get; set; }

        public virtual DateTime? ValidadeNF { get; set; }

        public virtual double? FlagEmitido { get; set; }

        public virtual double? GarantiaVenda { get; set; }

        public virtual string CmIPI { get; set; }

        public virtual double? QuantidadeSolicitada { get; set; }

        public virtual double? PaginaOrdemSeparacao { get; set; }

        public virtual string SequenciaOrdemSeparacao { get; set; }

        public virtual double TemSeguro { get; set; }

        public virtual string EntregaExpedicao { get; set; }

        public virtual double? FlagOferta { get; set; }

        public virtual string CodigoItemFaturado { get; set; }

        public virtual double? CustoReposicao { get; set; }

        public virtual decimal? PrecoTaxa { get; set; }

        public virtual double? PrecoUnitarioOriginal { get; set; }

        public virtual int IdClienteCentroCusto { get; set; }

        public virtual string NomeCentroCusto { get; set; }

        public virtual double? PrecoComICMS { get; set; }

        public virtual double? ValorICMS { get; set; }

        public virtual double FlagComFaixa { get; set; }

        public virtual double PercentualComissao { get; set; }

        public virtual double PercentualFaixaDesc { get; set; }

        public virtual double PercentualFaixaDesconto { get; set; }

        public virtual int ItemCadastroFaixaDesconto { get; set; }

        public virtual double? PrecoOferta { get; set; }

        public virtual double? CotacaoMoeda { get; set; }

        public virtual double? DescontoRateadoMoeda2 { get; set; }

        public virtual DateTime? DataEmisaoAvulso { get; set; }

        public virtual double? Montagem { get; set; }

        public virtual string NumeroNotaAvulso { get; set; }

        public virtual int? NumeroOrdemAvulso { get; set; }

        public virtual int? NumeroPedidoItemComplemento { get; set; }

        public virtual int? OidFuncionario { get; set; }

        public virtual double? PercentualComissaoItemComplemento { get; set; }

        public virtual double? PesoFinal { get; set; }

        public virtual double? PesoInicial { get; set; }

        public virtual double? PrecoBase { get; set; }

        public virtual double? PrecoMoeda2 { get; set; }

        public virtual int? OidConcorrente { get; set; }

        public virtual string SerieAvulso { get; set; }

        public virtual SituacaoConferencia SituacaoConferencia { get; set; }

        public virtual string TpaSemDesconto { get; set; }

        public virtual double? ValorIpiMoeda2 { get; set; }

        public virtual double? ValorNfAvulso { get; set; }

        public virtual double? ComprarTotal { get; set; }

        public virtual double? MarkupReal { get; set; }

        public virtual int? OidPesquisaDePreco { get; set; }

        public virtual double? PercentualBonificacao { get; set; }

        public virtual double? PercentualComissaoVendedorExternoOrcamento { get; set; }

        public virtual double? PercentualComissaovendedorExternoOriginal { get; set; }

        public virtual double? PercentualCustoFinanceiro { get; set; }

        public virtual double? PrecoVendaMinimo { get; set; }

        public virtual bool? ProdutoEmOferta { get; set; }

        public virtual int OidSeguro { get; set; }

        public virtual double? ValorCustoFrete { get; set; }

        public virtual double? ValorCustoReal { get; set; }

        public virtual double ValorSeguro { get; set; }

        public virtual int? ItemOriginal { get; set; }

        public virtual DateTime? DataMarcada { get; set; }

        public virtual double? EntregaPosterior { get; set; }

        public virtual string LibBonificacao { get; set; }

        public virtual double? PercentualDescontoUnitario { get; set; }

        public virtual double? PrecoTabela { get; set; }

        public virtual double? PrecoUnitarioComercial { get; set; }

        public virtual double? RateioOutrasDespesas { get; set; }

        public virtual double? OidCodigoLista { get; set; }

        public virtual string Turno { get; set; }

        public virtual double? VendaDeSeguro { get; set; }

        public virtual double? VendaDeServico { get; set; }

        public virtual string ItemNF { get; set; }

        public virtual double? QuantidadeSaga { get; set; }

        public virtual double? IcmsCompra { get; set; }

        public virtual double? ImprimeSegundaUnidade { get; set; }

        public virtual double? Pesagem { get; set; }

        public virtual double? PrecoCustoUnitidadeAreaVenda { get; set; }

        public virtual double? QuantidadePrimeiraUnidadeLiberada { get; set; }

        public virtual double? QuantidadePrimeiraUnidadeReal { get; set; }

        public virtual double? QuantidadePrimeiraUnidadeTeorico { get; set; }

        public virtual int? TabelaUtilizada { get; set; }

        public virtual string UnidadePedida { get; set; }

        public virtual string CodigoDepositoDestino { get; set; }

        public virtual string CodigoDepositoOrigem { get; set; }

        public virtual string ConjuntoRelacionado { get; set; }

        public virtual double? CustoMedioGerencial { get; set; }

        public virtual string DescricaoProdutoNF { get; set; }

        public virtual double? EtiquetaPesagem { get; set; }

        public virtual string NumeroCupom { get; set; }

        public virtual double? PrecoNfTx { get; set; }

        public virtual double? PrecoVendaMarkup { get; set; }

        public virtual string ObservacaoDoItem { get; set; }

        public virtual string Ambiente { get; set; }

        public virtual decimal? ValorDescontoMaximo { get; set; }

        public virtual string CodigoProdutoTinta { get; set; }

        public virtual string DescricaoTemporaria { get; set; }

        public virtual double? Desdobrar { get; set; }

        public virtual double? PrecoDesdobramento { get; set; }

        public virtual double? ComissaoOferta { get; set; }

        public virtual string UsoMensagem { get; set; }

        public virtual string CF { get; set; }

        public virtual string CM { get; set; }

        public virtual string TipoMensagem { get; set; }

        public virtual double? BaseIcms { get; set; }

        public virtual double? AliquotaIcms { get; set; }

        public virtual double? ValorIcms { get; set; }

        public virtual double? PrecoComDescontodeIcms { get; set; }

        public virtual double? AliquotaPis { get; set; }

        public virtual double? ValorPis { get; set; }

        public virtual double? AliquotaCofins { get; set; }

        public virtual double? ValorCofins { get; set; }

        public virtual double SimplesRemessa { get; set; }

        public virtual decimal? PercentualPrecoVendaMadeira { get; set; }

        public virtual double? PercentualComissaoIndicador { get; set; }

        public virtual double? PercentualMva { get; set; }

        public virtual double? C2MoedaTran { get; set; }

        public virtual string CodigoTransportadora { get; set; }

        public virtual string CodigoTransportadora2 { get; set; }

        public virtual string CodigoVendedorItemComplemento { get; set; }

        public virtual int? Contrato { get; set; }

        public virtual double? CustoVenda { get; set; }

        public virtual double? CustoTransporte { get; set; }

        public virtual double? IcmTransporte { get; set; }

        public virtual bool ImprimiuComprovanteEntrega { get; set; }

        public virtual bool? IncluidoEcf { get; set; }

        public virtual int? ItemDesmembrado { get; set; }

        public virtual string LibDtMaxEntrega { get; set; }

        public virtual double LinhaOrdemCompra { get; set; }

        public virtual double OrdemItem { get; set; }

        public virtual int? NumeroOrdemEntradaColigada { get; set; }

        public virtual int? NumeroOrdemSaidaColigada { get; set; }

        public virtual int? PedidoCompra { get; set; }

        public virtual string ReferenciaItem { get; set; }

        public virtual double? PercentualDecontoAdicionalOferta { get; set; }

        public virtual double? PercentualDecontoDestacado { get; set; }

        public virtual int? ProfissionalExterno { get; set; }

        public virtual int? ProfissionalInterno { get; set; }

        public virtual double? QuantidadeAtendidaContrato { get; set; }

        public virtual double QuantidadeFaturadaAnterior { get; set; }

        public virtual double QuantidadePendente { get; set; }

        public virtual string CodigoProdutoRelacionado { get; set; }

        public virtual double? ReservaSimplificada { get; set; }

        public virtual int? ItemClasseRelacionado { get; set; }

        public virtual string SituacaoMontagem { get; set; }

        public virtual double? StatusConferenciaWms { get; set; }

        public virtual bool? TrocouFilialRetirada { get; set; }

        public virtual double? ValorIpiTx { get; set; }

        public virtual double? ValorSubstributariaTx { get; set; }

        public virtual double? ValorSubstributariaUnitario { get; set; }

        public virtual double DescontoIcmsSuframa { get; set; }

        public virtual double? DescontoEntrega { get; set; }

        public virtual string NumeroFci { get; set; }

        public virtual int? FciNumeroOrdemOrigem { get; set; }

        public virtual string FciItemOrigem { get; set; }

        public virtual double PercentualFrete { get; set; }

        public virtual string UsuLibAltPrecoMargem { get; set; }

        public virtual double? PrioridadeMontagem { get; set; }

        public virtual bool DispensaSeparacao { get; set; }

        public virtual bool? DesativaRegimeEspecial { get; set; }

        public virtual bool? BloquearRegimeEspecial { get; set; }

        public virtual bool? DesativaRegimeEspecialAntes { get; set; }

        /// <summary>
        /// Codigo is read into itemGravado before anything else, because Codigo is assigned below.
        /// The saved value is what later decides whether the post-insert step runs.
        /// </summary>
        [Transaction(System.Data.IsolationLevel.ReadUncommitted)]
        public override void SaveOrUpdate()
        {
            //É necessário verificar se o condigo foi populado, pois não confiando no generator now do hibernate
            var itemGravado = Codigo;
            // A line cannot be saved without its order. Pedido is used for the item number, the
            // default branch and the post-insert adjustment.
            if (Pedido == null)
                throw new DomainLayerException("Não é possível gravar item do pedido sem informar o pedido");
            // Either a product code or a Produto object is required. When only the object is
            // given, its code is copied into CodigoProduto.
            if (string.IsNullOrEmpty(CodigoProduto) && Produto == null)
                throw new DomainLayerException("Não é possível gravar item do pedido sem informar o produto");

            if (string.IsNullOrEmpty(CodigoProduto) && Produto != null)
                CodigoProduto = Produto.Codigo;

            // Copied from Pedido.Numero on every save, whether the line is new or not.
            NumeroPedidoItemComplemento = Pedido.Numero;

            // Defaults apply only to lines that have never been saved, that is Codigo <= 0. An
            // update leaves all of these fields as they are.
            if (itemGravado <= 0)
            {
                Codigo = Repository.ObterNumeroProximoItem();

                // A new line given only CodigoProduto gets its Produto loaded for the defaults below.
                if (Produto == null)
                    Produto = Entidades.Produto.Produto.Repository.Obter(CodigoProduto, true);
                // Unit data comes from the product only where the caller left the field empty or,
                // for the conversion factor, zero or negative.
                if (string.IsNullOrEmpty(Dv))
                    Dv = Produto.DigitoVerificador;
                if (FatorConversaoUnidade <= 0)
                    FatorConversaoUnidade = (decimal) Produto.FatorConversao;
                if (string.IsNullOrEmpty(Unidade))
                    Unidade = Produto.Unidade1;
                // The product's purchase price is used only if the line has none and the product's
                // price is positive.
                if ((PrecoCompra == null || PrecoCompra == 0) && Produto.PrecoCompra > 0)
                    PrecoCompra = Produto.PrecoCompra;
                // Null text fields become empty strings. Reserva defaults to "N", which is the
                // value CancelarItem treats as "no stock reservation".
                if (string.IsNullOrEmpty(CodigoItemFaturado))
                    CodigoItemFaturado = string.Empty;
                if (string.IsNullOrEmpty(Reserva))
                    Reserva = "N";
                if (string.IsNullOrEmpty(NumeroCarga))
                    NumeroCarga = string.Empty;
                // The branch defaults to the order's branch. CodigoFilial is not derived from it
                // here and only becomes an empty string if it is null.
                if (Filial == null)
                    Filial = Pedido.Filial;
                if (!PrecoOferta.HasValue)
                    PrecoOferta = 0;
                // Negative MVA percentages and delivery discounts are clamped to 0, the same as
                // missing ones.
                if (!PercentualMva.HasValue || PercentualMva < 0)
                    PercentualMva = 0;
                if (!DescontoEntrega.HasValue || DescontoEntrega < 0)
                    DescontoEntrega = 0;
                if (!ProdutoEmOferta.HasValue)
                    ProdutoEmOferta = false;
                if (CodigoFilial == null)
                    CodigoFilial = string.Empty;
                if (CodigoFilialRetirada == null)
                    CodigoFilialRetirada = string.Empty;
                if (CodigoFilialTransferencia == null)
                    CodigoFilialTransferencia = string.Empty;
                if (FilialCliente == null)
                    FilialCliente = string.Empty;
            }

            // The base save is flushed first so that the row exists in the database before the
            // insert adjustment runs.
            base.SaveOrUpdate();
            Flush();

            // itemGravado holds the Codigo from before the save, so this block runs only on the
            // first insert of the line.
            if (itemGravado <= 0)
            {
                Repository.AjustarInsertNoItemCliComplemento(Pedido.Numero);
                Flush();
            }
        }

        /// <summary>
        /// Reports failure by throwing, with a message naming the rule that failed; when all checks
        /// pass it returns true. The error messages use Produto.Codigo, so Produto must be loaded.
        /// </summary>
        public virtual bool ValidoParaConferencia(ItemFaturado ultimoItemFaturado)
        {
            // With no billing load record for the line there is nothing to check against.
            if (ultimoItemFaturado == null)
                throw new NullReferenceException(string.Format(
                    "A carga do item pedido [{0}] do produto [{1}] não existe ou foi excluída.", Codigo,
                    Produto.Codigo));
            // The order must be awaiting billing, already billed, or awaiting transfer.
            if (Pedido.Situacao != SituacaoVenda.AguardandoFaturamento && Pedido.Situacao != SituacaoVenda.Faturado &&
                Pedido.Situacao != SituacaoVenda.AguardandoTransferencia)
                throw new ApplicationException(string.Format(
                    "Pedido [{0}] com a situação da venda inválida. - Situação atual [{1}]", Pedido.Numero,
                    Pedido.Situacao));
            // The order's conference status is stored as a short, so each enum value is cast
            // before comparing.
            if (Pedido.SituacaoConferencia != (short) SituacaoConferencia.AguardandoConferencia &&
                Pedido.SituacaoConferencia != (short) SituacaoConferencia.ParcialmenteConferido &&
                Pedido.SituacaoConferencia != (short) SituacaoConferencia.ConferidoEConfirmado)
                throw new ApplicationException(string.Format(
                    "Pedido [{0}] com a situação da conferência inválida[2]. - Situação atual [{1}]", Pedido.Numero,
                    Pedido.SituacaoConferencia));
            // Only lines that are not yet billed can be checked.
            if (SituacaoFaturamento != SituacaoDeFaturamentoItemPedido.NaoFaturado)
                throw new ApplicationException(string.Format(
                    "Item pedido [{0}] do produto [{1}] com a situação do faturamento inválida. - Situação atual [{2}]",
                    Codigo, Produto.Codigo, SituacaoFaturamento));
            // SituacaoManutencao is trimmed first, so a value of only spaces counts as free. Any
            // other text means the order is held by another process.
            if (!string.IsNullOrEmpty(Pedido.SituacaoManutencao.Trim()))
                throw new ApplicationException(string.Format("Pedido [{0}] em uso.", Pedido.Numero));
            // At line level only the awaiting and partially checked statuses are accepted. Fully
            // confirmed is allowed at order level but not here.
            if (SituacaoConferencia != SituacaoConferencia.AguardandoConferencia &&
                SituacaoConferencia != SituacaoConferencia.ParcialmenteConferido)
                throw new ApplicationException(string.Format(
                    "Item pedido [{0}] do produto [{1}] com a situação da conferência inválida[2]. - Situação atual [{2}]",
                    Codigo, Produto.Codigo, SituacaoConferencia));
            // The billing load record must also have a blank maintenance flag.
            if (!string.IsNullOrEmpty(ultimoItemFaturado.SituacaoManutencao.Trim()))
                throw new ApplicationException(string.Format("Carga [{0}] do produto [{1}] em uso.",
                    ultimoItemFaturado.NumeroLista, Produto.Codigo));
            return true;
        }
    
        /// <summary>
        /// Picks the branch that stock leaves from for WMS. Pickup is used when it differs from the
        /// line branch and no transfer branch is set. Otherwise a transfer branch that differs from
        /// the line branch is used. Otherwise the line branch is returned. Example: CodigoFilial
        /// "01", pickup "02" and no transfer gives "02". The same with transfer "03" gives "03".
        /// The comparisons use the untrimmed strings.
        /// </summary>
        public virtual string ObterFilialRetiradaWMS()
        {
            if (!string.IsNullOrEmpty(CodigoFilialRetirada?.Trim()) && CodigoFilial != CodigoFilialRetirada && string.IsNullOrEmpty(CodigoFilialTransferencia?.Trim()))
            {
                return CodigoFilialRetirada;
            }
            else if (!string.IsNullOrEmpty(CodigoFilialTransferencia?.Trim()) && CodigoFilialTransferencia != CodigoFilial)
            {
                return CodigoFilialTransferencia;
            }

            return CodigoFilial;
        }

        /// <summary>
        /// True while a pickup or transfer invoice exists that is neither cancelled nor confirmed.
        /// </summary>
        public virtual bool EmTransito()
        {
            bool emTransito = (NotaFiscalRetirada != null && NotaFiscalRetirada.DataCancelamento == null && !NotaFiscalRetirada.Confirmada) || (NotaFiscalTransferencia != null && NotaFiscalTransferencia.DataCancelamento == null && !NotaFiscalTransferencia.Confirmada);
            return emTransito;
		}

        /// <summary>
        /// The stock release runs only when the line holds a reservation ("S"), PendenteEstoque is
        /// not "*", no billing invoice exists (null or Codigo 0), and the order is not a unified
        /// quote.
        /// </summary>
        [Transaction(System.Data.IsolationLevel.ReadUncommitted)]
        public virtual void CancelarItem()
        {
            ItemFaturado itemFaturado;
            if (Reserva == "S" && PendenteEstoque != "*" && (NotaFiscalFaturamento == null || NotaFiscalFaturamento.Codigo == 0) && !this.Pedido.OrcamentoUnificado)
            {
                // Chooses which branch's stock to release. The default is the line branch. The
                // pickup branch is used if its invoice has not been issued. The transfer branch is
                // used if the pickup invoice exists but neither the transfer nor the billing
                // invoice does.
                var codigoFilial = Filial.Codigo;
                if (FilialRetirada != null && !string.IsNullOrWhiteSpace(FilialRetirada.Codigo) &&
                    (NotaFiscalRetirada == null || NotaFiscalRetirada.Codigo == 0))
                {
                    codigoFilial = FilialRetirada.Codigo;
                }
                else if (FilialTransferencia != null && !string.IsNullOrWhiteSpace(FilialTransferencia.Codigo) &&
                         NotaFiscalRetirada != null && NotaFiscalRetirada.Codigo > 0 &&
                         (NotaFiscalTransferencia == null || NotaFiscalTransferencia.Codigo == 0) &&
                         (NotaFiscalFaturamento == null || NotaFiscalFaturamento.Codigo == 0))
                {
                    codigoFilial = FilialTransferencia.Codigo;
                }

                EstoqueProdutoFilial oEstoqueProdutoFilial =
                    DomainBaseRepository<EstoqueProdutoFilial, IEstoqueProdutoFilialRepository>.Repository
                        .ObterPorCodigoProdutoEhFilial(Produto.Codigo, codigoFilial);
                // If no stock record exists for the product in that branch, this step is skipped
                // and the lot and offer handling still runs.
                if (oEstoqueProdutoFilial != null)
                {
                    oEstoqueProdutoFilial.CancelarReserva(Quantidade);
                    oEstoqueProdutoFilial.SaveOrUpdate();
                    oEstoqueProdutoFilial.Flush();
                }

                // With GRUPO_OFERTAS set to "S", each lot reservation lowers the promotional lot's
                // reserved quantity and its record is deleted. In every case the in-memory list is
                // then cleared.
                if (ReservaLote.Count > 0)
                {
                    if (Parametro.Igual("GRUPO_OFERTAS", "S", false))
                    {
                        foreach (ReservaLoteProduto reserva in ReservaLote)
                        {
                            LotePromocao loteEncontrado =
                                DomainBaseRepository<LotePromocao, ILotePromocaoRepository>.Repository
                                    .Obter(Produto.Codigo, reserva.LoteProduto.LoteInterno);

                            if (loteEncontrado != null)
                            {
                                // Clamped at zero. Example: reserved 10 minus 3 gives 7, while
                                // reserved 5 minus 8 gives 0.
                                loteEncontrado.QuantidadeReservada = loteEncontrado.QuantidadeReservada -
                                                                     reserva.Quantidade > 0
                                    ? loteEncontrado.QuantidadeReservada - reserva.Quantidade
                                    : 0;
                            }

                            reserva.Delete();
                            reserva.Flush();
                        }
                    }

                    ReservaLote.Clear();
                }
            }

            // A null ItemOferta compares as false, so only lines with a positive offer item enter
            // here. The GRUPO_OFERTAS parameter chooses between the Oferta and the ProdutoPromocao
            // reservation models.
            if (ItemOferta > 0)
            {
                if (!Parametro.Igual("GRUPO_OFERTAS", "S", false))
                {
                    IOfertaRepository repository = DomainBaseRepository<Oferta, IOfertaRepository>.Repository;
                    // The Oferta lookup needs the product code as an integer, so Produto.Codigo is
                    // converted with ToInt32.
                    Oferta oferta =
                        repository.ObterOfertaPorProdutoEItemOferta(this.Produto.Codigo.ToInt32(), ItemOferta.Value);
                    if (oferta != null)
                    {
                        // The same clamp at zero as for lots. The whole line quantity is removed
                        // from the offer's reserved quantity.
                        oferta.QuantidadeReserva = oferta.QuantidadeReserva - Quantidade > 0
                            ? oferta.QuantidadeReserva - Quantidade
                            : 0;
                    }
                }
                else
                {
                    IProdutoPromocaoRepository repository =
                        DomainBaseRepository<ProdutoPromocao, IProdutoPromocaoRepository>.Repository;
                    ProdutoPromocao oferta = repository.Get(ItemOferta.Value, Produto.Codigo);
                    if (oferta != null)
                    {
                        oferta.CancelarReserva(Quantidade);
                        oferta.SaveOrUpdate();
                        oferta.Flush();
                    }
                }
            }

            // Any billed-item record for this line is marked cancelled with the current time.
            itemFaturado =
                DomainBaseRepository<ItemFaturado, IItemFaturadoRepository>.Repository.ObterPorItemPedido(Codigo, false);

            if (itemFaturado != null)
            {
                itemFaturado.DataCancelamento = DateTime.Now;
                itemFaturado.SaveOrUpdate();
                itemFaturado.Flush();
            }

            // Final state of a cancelled line: cancelled billing status, no billing type, no
            // reservation, a cancellation date, and QuantidadeEntregue equal to Quantidade. The
            // SaveOrUpdate that follows skips the default block because Codigo is already
            // positive.
            SituacaoFaturamento = SituacaoDeFaturamentoItemPedido.Cancelado;
            TipoFaturamento = null;
            Reserva = "N";
            DataCancelamento = DateTime.Now;
            QuantidadeEntregue = Quantidade;
            SaveOrUpdate();
            Flush();
        }

        /// <summary>
        /// A line already marked Conferido counts as complete without any lookup. Otherwise a
        /// conference record without lot is required. For lines without lot reservations the whole
        /// Quantidade must equal QtdConferido exactly, as a double.
        /// </summary>
        public virtual bool ItemCompletamenteConferido()
        {
            if (SituacaoConferencia == SituacaoConferencia.Conferido)
                return true;

            var confereSemLote =
                DomainBaseRepository<ConfereSemLote, IConfereSemLoteRepository>.Repository
                    .ObterLotePorPedidoEItemPedido(Pedido.Numero, Codigo);

            if (confereSemLote == null)
                return false;

            if (!ReservaLote.Any())
                return Quantidade == confereSemLote.QtdConferido;

            // For lot-reserved lines the totals are compared instead. Example: reservations of 4
            // and 6 against checked quantities of 6 and 4 give 10 = 10, so the result is true.
            var confereComLoteItemPedido =
                DomainBaseRepository<ConfereSaidaComLote, IConfereSaidaComLoteRepository>.Repository
                    .ObterLotePorItemPedido(Codigo);

            return ReservaLote.Sum(l => l.Quantidade) == confereComLoteItemPedido.Sum(l => l.QtdConferido);
        }

        /// <summary>
        /// True when there is no conference record or when its checked quantity is 0.
        /// </summary>
        public virtual bool ItemQuantidadeConferidoZerado()
        {
            var confereSemLote =
                DomainBaseRepository<ConfereSemLote, IConfereSemLoteRepository>.Repository
                    .ObterLotePorPedidoEItemPedido(Pedido.Numero, Codigo);

            return (confereSemLote?.QtdConferido ?? 0) == 0;
        }

        /// <summary>
        /// Per-lot variant. The lot is matched to a reservation by LoteInterno, ignoring case.
        /// SingleOrDefault throws if more than one reservation matches.
        /// </summary>
        public virtual bool ItemCompletamenteConferido(string loteProduto)
        {
            if (SituacaoConferencia == SituacaoConferencia.Conferido)
                return true;

            var confereSemLote =
                DomainBaseRepository<ConfereSemLote, IConfereSemLoteRepository>.Repository
                    .ObterLotePorPedidoEItemPedido(Pedido.Numero, Codigo);

            if (confereSemLote == null)
                return false;

            var reservaLoteFiltrada =
                ReservaLote.SingleOrDefault(l => l.LoteProduto.LoteInterno.ToUpper().Equals(loteProduto.ToUpper()));

            // When the lot is not among the reservations, the check falls back to comparing the
            // whole line quantity.
            if (reservaLoteFiltrada == null)
                return Quantidade == confereSemLote.QtdConferido;

            var confereComLote =
                DomainBaseRepository<ConfereSaidaComLote, IConfereSaidaComLoteRepository>.Repository
                    .ObterLotePorItemPedidoELote(Codigo, reservaLoteFiltrada.LoteProduto.LoteInterno);

            // If no conference record exists for the lot, the comparison with null yields false.
            return reservaLoteFiltrada.Quantidade == confereComLote?.QtdConferido;
        }

        /// <summary>
        /// Applies the item check to every line of the order, not only this one. An order with no
        /// lines yields true.
        /// </summary>
        public virtual bool PedidoCompletamenteConferido()
        {
            return Pedido.Itens.All(item => item.ItemCompletamenteConferido());
        }

        /// <summary>
        /// True only when no line of the order has any checked quantity. An empty item list also
        /// yields true.
        /// </summary>
        public virtual bool PedidoPossuiTodosItensQuantidadeConferidoZerado()
        {
            return Pedido.Itens.All(item => item.ItemQuantidadeConferidoZerado());
        }
	}
}
