/*
 * Models a sales order with its items, installments and history, and persists it through the
 * DomainBaseRepository base: the static Repository does lookups and counters, and the instance
 * calls SaveOrUpdate, Delete and Flush write to the database. Saving gives a new order its number,
 * writes the order row first and then saves each item and installment. Cancelling is split across
 * methods that share state on the instance. GerarNotaCredito writes an origin document and a
 * negative receivable and keeps the receivable's Oid in _codigoNotaCredito, which a later
 * CancelarItens on the same instance copies onto every cancelled item. DeduzirCrPrevisto reports
 * whether forecast receivables were reduced, and CalcularValorParcelaNotaCredito uses that answer
 * to size the credit. AprovarCrediario validates the order, marks it through SituacaoManutencao,
 * runs the requested credit approvals and then clears the mark.
 */
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Core.Enums;
using GalraRo.Core.Exceptions;
using GalraRo.Domain.Orcamento.Entities.Comum;
using GalraRo.Domain.Orcamento.Entities.Integracao;
using GalraRo.Domain.Orcamento.Entities.Venda;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Comum;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Venda.Orcamento;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Financeiro;
using GalraRo.Entidades.Fiscal.NotaFiscal.Saida;
using GalraRo.Entidades.Transporte;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Entidades.Vendedor;
using GalraRo.Regras.Vendedor;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Financeiro;
using GalraRo.Repositorios.Fiscal.NotaFiscal.Saida;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Repositorios.Vendedor;
using GalraRo.Security;
using GalraRo.Spring.Data;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Venda.Contratos.Orcamento.Cancelamento;
using GalraRo.Venda.Excecoes.Orcamento;
using SituacaoVenda = GalraRo.Comum.SituacaoVenda;
using TipoEntrega = GalraRo.Comum.TipoEntrega;
using Spring.Transaction.Interceptor;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace GalraRo.Entidades.Venda
{
    /// <summary>
    /// Holds both the mapped columns and the order's behaviour. Derived properties such as
    /// DescricaoSituacao, Vencido, OrcamentoTransferenciaAutomatica, PossuiCPFCNPJCliente and the
    /// totals are recomputed from other members on every read. Members that enumerate Itens,
    /// Parcelas or Historico need those collections to have been assigned first, because the
    /// constructor does not create Itens or Parcelas.
    /// </summary>
    public class Pedido : DomainBaseRepository<Pedido, IPedidoRepository>
    {
        /// <summary>
        /// AprovarCrediario compares the whole SituacaoCrediario string against this value. The
        /// order is released only when the string is exactly these three characters, so a string of
        /// any other length never matches.
        /// </summary>
        private const string _situacaoCrediarioLiberado = "111";

        private bool _orcamentoUnificado;

        private int _numero;
        private EnderecoPessoa _enderecoEntrega;
        /// <summary>
        /// Starts at 7 on every new instance and is replaced only by GerarNotaCredito, which stores
        /// the Oid of the receivable it created. CancelarItens copies the current value into
        /// OidNotaCredito of each cancelled item. If GerarNotaCredito has not run on this same
        /// instance first, the items keep the initial value. PegarProximaParcelaNotaCredito skips
        /// items holding that initial value.
        /// </summary>
        private int _codigoNotaCredito = 7;

        /// <summary>
        /// Sets the listed string columns to empty text instead of null. Later checks such as
        /// string.IsNullOrEmpty(FilialVendedor) in SaveOrUpdate and the positional reads of
        /// SituacaoCrediario then start from an empty string. The nullable dates begin with no
        /// value.
        /// </summary>
        public Pedido()
        {
            FilialVendedor = string.Empty;
            CodigoMensagem = string.Empty;
            ReferenciaQualidade = string.Empty;
            SituacaoMontagem = string.Empty;
            SituacaoCrediario = string.Empty;
            Classe = string.Empty;
            DataMarcada = null;
            DataPrevisaoFaturamento = null;
            DataPrimeiraParcela = null;
            DataLibOrcRecAntecipado = null;
            DataEmissaoDAV = null;
            PrevisaoEntrega = null;
            DataPrimeiroPagamento = null;
        }

        public virtual Pessoa Cliente { get; set; }

        public virtual DateTime DataCriacao { get; set; }

        public virtual DateTime? DataValidade { get; set; }

        /// <summary>
        /// Looks up the description attribute of the SituacaoVenda member by its name, which comes
        /// from Situacao.ToString().
        /// </summary>
        public virtual string DescricaoSituacao => EnumHelper.GetItemDescription(typeof(SituacaoVenda), Situacao.ToString());

        public virtual FilialOrcamento Filial { get; set; }

        public virtual IList<ItemPedido> Itens { get; set; }

        public virtual int Numero
        {
            get => _numero;
            set => _numero = value;
        }

        public virtual int? NumeroLista { get; set; }

        public virtual string NomeCliente { get; set; }

        public virtual int NumeroPedidoGerado { get; set; }

        public virtual SituacaoVenda Situacao { get; set; }

        public virtual int SituacaoConferencia { get; set; }

        public virtual TipoOperacao TipoOperacao { get; set; }

        public virtual double Valor { get; set; }

        /// <summary>
        /// Both sides are cut to the day before comparing, so the hour never matters. With
        /// DataValidade set, the order is overdue once that day is before today. Without it,
        /// DataCriacao is used, so an order created yesterday with no validity date already reads
        /// as overdue.
        /// </summary>
        public virtual bool Vencido => DataValidade != null ? DataValidade.Value.GetWithoutTime() < DateTime.Now.GetWithoutTime() : DataCriacao.GetWithoutTime() < DateTime.Now.GetWithoutTime();

        public virtual Venda Venda { get; set; }

        public virtual Vendedor.Vendedor Vendedor { get; set; }

        /// <summary>
        /// A null NumeroLista compares as false, so only a positive list number marks the order as
        /// an automatic transfer.
        /// </summary>
        public virtual bool OrcamentoTransferenciaAutomatica => NumeroLista > 0;

        public virtual bool OrcamentoUnificado
        {
            // True as soon as any item carries a vendor whose code is not blank after trimming.
            // The value is computed from Itens on every read.
            get => Itens.Where(i => i.Vendedor != null && !string.IsNullOrEmpty(i.Vendedor.Codigo.Trim())).Count() > 0;

            set => _orcamentoUnificado = value;
        }

        /// <summary>
        /// Requires a loaded client with a positive code and a non-empty document number. A missing
        /// client returns false and does not throw.
        /// </summary>
        public virtual bool PossuiCPFCNPJCliente => Cliente != null && Cliente.Codigo > 0 && !string.IsNullOrEmpty(Cliente.CpfCnpj);

        public virtual double ValorDesconto { get; set; }

        /// <summary>
        /// The sum of PrecoTotal across all items. ObterValorAbaterCrPrevisto divides ValorDesconto
        /// by it to spread the order discount over cancelled items.
        /// </summary>
        public virtual double TotalMercadorias => Itens.Sum(x => x.PrecoTotal);

        public virtual double TotalMercadoriasParaRatearDesconto
        {
            get
            {
                var total = 0.0;
                // The parameter is read again on every access to this property. Only the exact
                // value "N" switches to the filtered total; any other value, including an empty
                // one, sums every item.
                var breakeven = Parametro.Obter("RATEIA_DESCONTO_PRODUTO_OFERTA");

                if (breakeven != "N")
                {
                    total = Itens.Sum(x => x.PrecoTotal);
                }
                else
                {
                    // In the "N" case only items whose ItemOferta is at most 7 count. For example,
                    // items priced 100 (ItemOferta 0) and 50 (ItemOferta 9) total 100 instead of
                    // 150.
                    var itensSemOferta = Itens.Where(x => x.ItemOferta <= 7).ToList();
                    total = itensSemOferta.Sum(x => x.PrecoTotal);
                }

                return total;
            }
        }

        public virtual string SituacaoManutencao { get; set; }

        public virtual decimal ValorFrete { get; set; }

        public virtual IList<ControleIntegracao> ControleIntegracao { get; set; }

        public virtual string Contato { get; set; }

        public virtual bool Empenho { get; set; }

        /// <summary>
        /// The setter ignores null, so the delivery address cannot be cleared through it and
        /// OidEnderecoEntrega keeps its last value. A non-null address also copies its Codigo into
        /// OidEnderecoEntrega, keeping the two in step.
        /// </summary>
        public virtual EnderecoPessoa EnderecoEntrega
        {
            get => _enderecoEntrega;
            set
            {
                // Null assignments are dropped here, which also keeps OidEnderecoEntrega
                // unchanged.
                if (value != null)
                {
                    _enderecoEntrega = value;
                    OidEnderecoEntrega = _enderecoEntrega?.Codigo ?? 7;
                }
            }
        }

        public virtual Transportadora Transportadora { get; set; }

        public virtual FilialOrcamento FilialDestino { get; set; }

        public virtual string CodigoFilialDestino { get; set; }

        public virtual double? AgregaFrete { get; set; }

        public virtual double? CodigoRegiao { get; set; }

        public virtual double? Consignacao { get; set; }

        public virtual double? DescontoItens { get; set; }

        public virtual double? DescontoMoeda2 { get; set; }

        public virtual double? DescontoInformadoFormaDePagar { get; set; }

        public virtual double? DescontoInformadoTipoFrete { get; set; }

        public virtual double? DescontoInformadoTotalPedido { get; set; }

        public virtual double? FreteOrcamentoMoeda2 { get; set; }

        public virtual double? FretePagar { get; set; }

        public virtual double? KmAtual { get; set; }

        public virtual double? KmMes { get; set; }

        public virtual int? Moeda { get; set; }

        public virtual string MotivoCancelamento { get; set; }

        public virtual string ObservacaoCrediario { get; set; }

        public virtual int? OidContratante { get; set; }

        public virtual string Placa { get; set; }

        public virtual double? SemConsolidacao { get; set; }

        public virtual string TabelaPrecoAuxiliar { get; set; }

        public virtual string TipoUsuario { get; set; }

        public virtual double? ValorPedidoMoeda2 { get; set; }

        public virtual double? ValorSeguroMoeda2 { get; set; }

        public virtual double? DiferencaPedidoExterno { get; set; }

        public virtual double? EntregaPosterior { get; set; }

        public virtual string LibEntregaPosterior { get; set; }

        public virtual double? MarkupRealTotal { get; set; }

        public virtual int? OidSeguro { get; set; }

        public virtual int? VendaEspecial { get; set; }

        public virtual string Classe { get; set; }

        public virtual DateTime? DataMarcada { get; set; }

        public virtual int? FormaPagamentoComissao { get; set; }

        public virtual string LibDescPagtoCliente { get; set; }

        public virtual string LibOrcOutrVen { get; set; }

        public virtual int? MeioDeDivulgacao { get; set; }

        public virtual double? PercentualDescontoAdicionalProdutoEmOferta { get; set; }

        public virtual double? PercentualDescontoAdicionalProdutoSemOferta { get; set; }

        public virtual int OidBairro { get; set; }

        public virtual double? TefAtivo { get; set; }

        public virtual int? TipoDocumentoComissao { get; set; }

        public virtual string Turno { get; set; }

        public virtual double? ValorCustoFrete { get; set; }

        public virtual double? CopiaPedido { get; set; }

        public virtual DateTime? DataPrevisaoFaturamento { get; set; }

        public virtual DateTime? DataPrimeiraParcela { get; set; }

        public virtual string ObservacaoNotaFiscal { get; set; }

        public virtual double? ObservacaoNotaFiscalTextoLivre { get; set; }

        public virtual string ReferenciaEndereco { get; set; }

        public virtual string LibOrctoEspecial { get; set; }

        public virtual string LibPesoDivergente { get; set; }

        public virtual string LibPessoaAutorizada { get; set; }

        public virtual int? LibTabPreco { get; set; }

        public virtual string LibTransportadora { get; set; }

        public virtual string NumeroDAV { get; set; }

        public virtual int? OidPessoaAutorizada { get; set; }

        public virtual double? SimplesFaturamento { get; set; }

        public virtual DateTime? DataLibOrcRecAntecipado { get; set; }

        public virtual string FilialEstoque { get; set; }

        public virtual string LibAutEletronica { get; set; }

        public virtual string LibManterReserva { get; set; }

        public virtual string LibOrctoRecAntecipado { get; set; }

        public virtual string LibPrecoMinimo { get; set; }

        public virtual double? ManterReserva { get; set; }

        public virtual string NumeroCupom { get; set; }

        public virtual int? NumeroPedidoTransferencia { get; set; }

        public virtual int OidSessaoDeUso { get; set; }

        public virtual double? TokenCelularReferencia { get; set; }

        public virtual string UltimoCodigoSenhaCelular { get; set; }

        public virtual double? ValorIcmsDispensado { get; set; }

        public virtual string LibFilialPreferencial { get; set; }

        public virtual string LibLoteReservado { get; set; }

        public virtual int? ClienteSolidario { get; set; }

        public virtual string LibVenFutDocDev { get; set; }

        public virtual double? EntregaExpressa { get; set; }

        public virtual double? ExpedicaoExpressa { get; set; }

        public virtual double? Alteracao { get; set; }

        public virtual double? DescontoSuframa { get; set; }

        public virtual string Email { get; set; }

        public virtual double? Impressao { get; set; }

        public virtual string LibCheque { get; set; }

        public virtual double? PercentualFreteComplemento { get; set; }

        public virtual string LibAlteraPrecoOferta { get; set; }

        public virtual double AcrescimoFinanceiro { get; set; }

        public virtual double TaxaAcrescimoFinanceiro { get; set; }

        public virtual string SenhaAlterarAcrescimo { get; set; }

        public virtual string Finalidade { get; set; }

        public virtual double? ValorDescontoPisCofins { get; set; }

        public virtual string CCFDav { get; set; }

        public virtual string LibParcelaMinima { get; set; }

        public virtual double? ValorDescontoMaximoFormaPagamento { get; set; }

        public virtual double? DescontoImportados { get; set; }

        public virtual int OidSeparador { get; set; }

        public virtual int OidConferente { get; set; }

        public virtual double? VendaParaCaemg { get; set; }

        public virtual string VendedorDesdobramento { get; set; }

        public virtual double? PercentualDescontoImportados { get; set; }

        public virtual double? PontuacaoProfissional { get; set; }

        public virtual double? ComissaoProfissional { get; set; }

        public virtual string LibFatTipoDocRestrito { get; set; }

        public virtual string LibSemEnderecoCobranca { get; set; }

        public virtual string LibAlteracaoPrecoUnitario { get; set; }

        public virtual string LibValorChequeAcimaPermitido { get; set; }

        public virtual int? OidEnderecoSeguro { get; set; }

        public virtual string LibCliVen { get; set; }

        public virtual string LibFreteInferior { get; set; }

        public virtual string LibRecebeNaEntrega { get; set; }

        public virtual string LibRecEntrega { get; set; }

        public virtual string LibReserva { get; set; }

        public virtual string LibTipoTransporte { get; set; }

        public virtual int? MercadoriaRevenda { get; set; }

        public virtual string ObservacaoPendencia { get; set; }

        public virtual double? PendenciaDocumentos { get; set; }

        public virtual int? RecalcularVencimento { get; set; }

        public virtual string EnderecoFaturamento { get; set; }

        public virtual string BairroFaturamento { get; set; }

        public virtual string ComplementoFaturamento { get; set; }

        public virtual string NumeroFaturamento { get; set; }

        public virtual string CepFaturamento { get; set; }

        public virtual string CidadeFaturamento { get; set; }

        public virtual string EstadoFaturamento { get; set; }

        public virtual string ReferenciaFaturamento { get; set; }

        public virtual int? OidEnderecoFaturamento { get; set; }

        public virtual int? Exportado { get; set; }

        public virtual string LibBloqueioProdTransp { get; set; }

        public virtual int? OidSegmento { get; set; }

        public virtual int? OidAreaDeVendas { get; set; }

        public virtual double? ValorDescontoFrete { get; set; }

        public virtual string SerialEcfDAV { get; set; }

        public virtual string CooDAV { get; set; }

        public virtual DateTime? DataEmissaoDAV { get; set; }

        public virtual int? UsuLibPendPlanoBase { get; set; }

        public virtual int? NumeroPedidoImportado { get; set; }

        public virtual string CodigoVendedorInterno { get; set; }

        public virtual string LibDesctoItemOferta { get; set; }

        public virtual string LibAlteracaoDepositoInterno { get; set; }

        public virtual double? DescontoPorPercentual { get; set; }

        public virtual double BloqueiaDesdobramento { get; set; }

        public virtual string DavCancelado { get; set; }

        public virtual string IntegraSaga { get; set; }

        public virtual string LibAltValServico { get; set; }

        public virtual string LibEmissaoBoleto { get; set; }

        public virtual string LibParcelaMinimaCartao { get; set; }

        public virtual string LibUltimaSenha { get; set; }

        public virtual double? TipoRecebimento { get; set; }

        public virtual string ObservacaoPessoaAutorizada { get; set; }

        public virtual double DescontoAcumuladoPorPercentual { get; set; }

        public virtual int? OidReferencia { get; set; }

        public virtual double? TaxaPadrao { get; set; }

        public virtual string IndicadorPresenca { get; set; }

        public virtual string NumeroOrcamento { get; set; }

        public virtual decimal ValorEntrada { get; set; }

        public virtual DateTime? PrevisaoEntrega { get; set; }

        public virtual int OidCondicaoPagamento { get; set; }

        public virtual DateTime? DataPrimeiroPagamento { get; set; }

        public virtual string Observacao { get; set; }

        public virtual int? NumeroOrdemNotaFiscal { get; set; }

        public virtual string Referencia { get; set; }

        public virtual int MoedaCorrecao { get; set; }

        public virtual DateTime? DataAtualizacao { get; set; }

        public virtual string OrdemProduto { get; set; }

        public virtual decimal PercentualFrete { get; set; }

        public virtual decimal PercentualSeguro { get; set; }

        public virtual decimal ValorSeguro { get; set; }

        public virtual string EnderecoCliente { get; set; }

        public virtual string BairroCliente { get; set; }

        public virtual string CidadeCliente { get; set; }

        public virtual string CepCliente { get; set; }

        public virtual string CnpjCliente { get; set; }

        public virtual string InscricaoEstadualCliente { get; set; }

        public virtual string EstadoCliente { get; set; }

        public virtual string TipoNota { get; set; }

        public virtual string CodigoTransportadora { get; set; }

        public virtual string CodigoTransportadoraRedespacho { get; set; }

        public virtual int? OidEnderecoCobranca { get; set; }

        public virtual int? OidEnderecoEntrega { get; set; }

        public virtual string Observervacao { get; set; }

        public virtual string FilialCliente { get; set; }

        public virtual string ResponsavelCliente { get; set; }

        public virtual string ResponsavelFornacedor { get; set; }

        public virtual string TpoEntrega { get; set; }

        public virtual string NumeroPedidoFilial { get; set; }

        public virtual bool? Atuarec { get; set; }

        public virtual string NumeroRomaneio { get; set; }

        public virtual string Pendente { get; set; }

        public virtual string LibCred { get; set; }

        public virtual string LibDesc { get; set; }

        public virtual string LibLimi { get; set; }

        public virtual string LibBloq { get; set; }

        public virtual string LibAtra { get; set; }

        public virtual string NaoAprovado { get; set; }

        public virtual string TelefoneCliente { get; set; }

        public virtual string HoraPedido { get; set; }

        public virtual string NumeroFrete { get; set; }

        public virtual string UsuarioCrediario { get; set; }

        public virtual decimal Credito { get; set; }

        public virtual string LibForm { get; set; }

        public virtual int? OidFormaDePagar { get; set; }

        public virtual string CodigoLista { get; set; }

        public virtual string TipoFrete { get; set; }

        public virtual string CodigoRoteiro { get; set; }

        public virtual string NumeroEnderecoCliente { get; set; }

        public virtual string ContribuinteCliente { get; set; }

        public virtual string FilialVendedor { get; set; }

        public virtual string CodigoMensagem { get; set; }

        public virtual bool Tributado { get; set; }

        public virtual string InscricaoSuframaCliente { get; set; }

        public virtual string ComplementoEnderecoCliente { get; set; }

        public virtual int? Codforout { get; set; }

        public virtual string CodigoDepositoOrigem { get; set; }

        public virtual int? TpoOutrasEntradas { get; set; }

        public virtual decimal? Cqualidade { get; set; }

        public virtual string ReferenciaQualidade { get; set; }

        public virtual int CondicaoPagamentoPosterior { get; set; }

        public virtual double? Etapa { get; set; }

        public virtual double? ValorFaturamento { get; set; }

        public virtual double? ValorRecebimento { get; set; }

        public virtual double? TaxaNF { get; set; }

        public virtual string Receber { get; set; }

        public virtual string TipoVenda { get; set; }

        public virtual int? OidRevenda { get; set; }

        public virtual string SituacaoMontagem { get; set; }

        public virtual bool? TemConjunto { get; set; }

        public virtual double? TaxaRevenda { get; set; }

        public virtual string SituacaoCrediario { get; set; }

        public virtual string FlagEmitido { get; set; }

        public virtual string SituacaoSaga { get; set; }

        public virtual int OidContato { get; set; }

        public virtual string LibTpDoc { get; set; }

        public virtual string Apelido { get; set; }

        public virtual double? PercentualDesconto { get; set; }

        public virtual string ReservaConjunto { get; set; }

        public virtual double ViaMontagem { get; set; }

        public virtual double TemSeguro { get; set; }

        public virtual double? PlanoSemJuros { get; set; }

        public virtual int? OidCarenciaParcela { get; set; }

        public virtual int? OidDocumentoPlano { get; set; }

        public virtual int? OidDocumentoEntrada { get; set; }

        public virtual string ArquivoCDL { get; set; }

        public virtual double FatorEmpresa { get; set; }

        public virtual int? Urgente { get; set; }

        public virtual double? PercentualIpiSeguro { get; set; }

        public virtual double? OutrasDespesasInclusas { get; set; }

        public virtual string LibMarkMin { get; set; }

        public virtual double? ViaOrcamento { get; set; }

        public virtual double? ViaOrdemSeparacao { get; set; }

        public virtual string LibPrazoMedio { get; set; }

        public virtual string LiFfrete { get; set; }

        public virtual double? PrazoMedio { get; set; }

        public virtual double? Desmembrado { get; set; }

        public virtual decimal? ValorPedidoTx { get; set; }

        public virtual string OrgaoPublicoCliente { get; set; }

        public virtual string EnderecoFatura { get; set; }

        public virtual double? Contrato { get; set; }

        public virtual bool? ManterVencimentoParcelas { get; set; }

        public virtual IList<ParcelaPedidoVenda> Parcelas { get; set; }

        public virtual IList<HistoricoPedido> Historico { get; set; }

        public virtual int OidAplicativo { get; set; }

        public virtual int OidMarketPlace { get; set; }

        public virtual int OidTipoDocumento { get; set; }

        /// <summary>
        /// Each item is deleted and flushed one by one before the order row itself is removed. No
        /// item row is left referring to an order that is already gone.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted)]
        public override void Delete()
        {
            foreach (var item in Itens)
            {
                item.Delete();
                item.Flush();
            }

            base.Delete();
            Flush();
        }

        /// <summary>
        /// Inserts or updates the order and then cascades to items and installments, flushing after
        /// each write. The same method serves both new and existing orders; the branch keyed on
        /// Numero tells them apart.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted)]
        public override void SaveOrUpdate()
        {
            // A number of zero or less marks a new order. Only then are the number and the
            // creation defaults filled in, so updates keep their original values.
            if (Numero <= 0)
            {
                // The repository supplies the next raw order number, and GerarChaveUnica combines
                // it with the sales-order prefix to give the stored number.
                Numero = DomainBaseRepository<ChaveUnica, IChaveUnicaRepository>.Repository.GerarChaveUnica(ChaveUnicaPrefixo.PedidoSaidaVenda, Repository.ObterNovoNumeroPedido());
                if (SituacaoManutencao == null)
                    SituacaoManutencao = string.Empty;

                if (DataCriacao == DateTime.MinValue)
                    DataCriacao = DateTime.Now;

                // Takes the seller's branch only when none was set; Vendedor.Filial must then be
                // loaded.
                if (string.IsNullOrEmpty(FilialVendedor) && Vendedor != null)
                    FilialVendedor = Vendedor.Filial.Codigo;

                // For sale-group operations a new order starts with no destination branch, no
                // message code and untaxed. The check further down can refill CodigoFilialDestino
                // straight away if FilialDestino is set.
                if (TipoOperacao.GrupoVenda())
                {
                    CodigoFilialDestino = string.Empty;
                    CodigoMensagem = string.Empty;
                    Tributado = false;
                }
            }

            // Runs on every save, new or existing. An empty destination code is filled from the
            // FilialDestino entity, so the two stay consistent.
            if (string.IsNullOrEmpty(CodigoFilialDestino) && FilialDestino != null)
                CodigoFilialDestino = FilialDestino.Codigo;

            // The timestamp is set before the order row is written. The flush that follows puts
            // the row in place before any child row is saved.
            DataAtualizacao = DateTime.Now;
            base.SaveOrUpdate();
            Flush();

            if (Itens != null && Itens.Count > 0)
            {
                foreach(var item in Itens)
                {
                    // Each item is pointed back at this instance before saving, so items added to
                    // the list without a parent are linked as well.
                    item.Pedido = this;
                    item.SaveOrUpdate();
                    item.Flush();
                }
            }
            if (Parcelas != null && Parcelas.Count > 0)
            {
                foreach (var parcela in Parcelas)
                {
                    // Installments get the order number, the operation's hierarchy number and the
                    // branch code copied in. Filial must therefore be loaded whenever Parcelas has
                    // entries.
                    parcela.NumeroPedido = Numero;
                    parcela.Tpo = TipoOperacao.HierarquiaNumero;
                    parcela.CodigoFilial = Filial.Codigo;
                    parcela.SaveOrUpdate();
                    parcela.Flush();
                }
            }
        }

        /// <summary>
        /// Never returns false: a failed check throws. A vendor code that finds no vendor passes
        /// the first check, so only a found vendor without GerenciaOutrosVendedores is refused. The
        /// situation check runs second, so a refused vendor gets the vendor exception even on an
        /// order that is already cancelled.
        /// </summary>
        public virtual bool PermitidoCancelar(string codigoVendedor)
        {
            var usuario = DomainBase<Vendedor.Vendedor, IVendedorRepository, IVendedorRules>.Repository.Obter(codigoVendedor);

            if (usuario != null && !usuario.GerenciaOutrosVendedores)
                throw new VendedorNaoPermitidoCancelarOrcamentoException();

            if (Situacao == SituacaoVenda.Cancelado)
                throw new OrcamentoJaCanceladoException();

            return true;
        }

        /// <summary>
        /// Builds a display order that puts each base component ("B") directly before the items
        /// that share its CodigoTinta, then adds every item not yet placed. For example, A (base,
        /// tinta 1), C (tinta 2) and B (tinta 1) come back as A, B, C. Every item needs a loaded
        /// Produto. The order's own Itens collection is emptied at the end, so callers must use the
        /// returned list.
        /// </summary>
        public virtual List<ItemPedido> OrdernarItens()
        {
            var itensProntoOrdenado = new List<ItemPedido>();

            var itensBase = Itens.Where(i => i.Produto.TipoComponente == "B").ToList();

            foreach (var itemPai in itensBase)
            {
                itensProntoOrdenado.Add(itemPai);
                // The base item itself is left out by comparing Codigo, so it is not added twice
                // for its own paint code.
                var itensFilhos = Itens.Where(i => i.CodigoTinta == itemPai.CodigoTinta && !(i.Codigo == itemPai.Codigo));

                foreach (var itemFilho in itensFilhos)
                    itensProntoOrdenado.Add(itemFilho);
            }

            foreach (var item in Itens)
            {
                // Items already placed are matched by Codigo. Those without a base, such as C in
                // the example, are appended here in their original sequence.
                if (itensProntoOrdenado.Where(i => i.Codigo == item.Codigo).ToList().Count() == 0)
                    itensProntoOrdenado.Add(item);
            }

            // Itens is emptied after the result is built. The returned list holds the only copy of
            // the ordering.
            Itens.Clear();

            return itensProntoOrdenado;
        }


        /// <summary>
        /// Records a cancellation for the requested items and returns the new cancellation id. The
        /// header is filled from the order loaded by numeroPedido, the logged-in user and the
        /// request. Vendedor and Filial come from this instance. Each requested item then gets an
        /// ItemCancelado, has its ItemPedido cancelled and saved, and gets a history entry. The
        /// SituacaoFinanceira and SituacaoFiscal strings in the request are upper-cased, so they
        /// must not be null. An empty item list throws before anything is written.
        /// </summary>
        public virtual int CancelarItens(int numeroPedido, CancelarOrcamentoContract itensACancelar, string notaCreditoGerada)
        {
            if (itensACancelar.Itens == null || !itensACancelar.Itens.Any())
                throw new DomainLayerException("Nenhum item selecionado");

            var pedidoACancelar = new PedidoCancelado
            {
                Pedido = DomainBaseRepository<Pedido, IPedidoRepository>.Repository.Get(numeroPedido),
                Data = DateTime.Now,
                Motivo = DomainBaseRepository<Motivo, IMotivoRepository>.Repository.Get(itensACancelar.CodigoMotivo),
                CodigoUsuario = UsuarioLogado.Current.UserCredential.GetData<int>("OidUsuario"),
                SituacaoComissao = 0,
                SituacaoFinanceira = itensACancelar.SituacaoFinanceira.ToUpper(),
                SituacaoFiscal = itensACancelar.SituacaoFiscal.ToUpper(),
                ObservacaoFinanceira = itensACancelar.ObservacaoSituacaoFinanceira,
                ObservacaoFiscal = itensACancelar.ObservacaoSituacaoFiscal,
                DataSituacaoFinanceira = DateTime.Now,
                DataSituacaoFiscal = DateTime.Now,
                DataSituacaoComissao = DateTime.Now,
                Vendedor = Vendedor,
                ItensCancelados = new List<ItemCancelado>()
            };

            // Ids come from the highest existing id plus one per item. For example, with a last id
            // of 40 and three items, the ids are 41, 42 and 43. The header id is computed the same
            // way just before saving.
            var proximoID = DomainBaseRepository<ItemCancelado, IItemCanceladoRepository>.Repository.ObterUltimoID();
            foreach (var item in itensACancelar.Itens)
            {
                proximoID++;

                // The observation falls back in steps. The item's own note is used first. Next
                // comes the note of the base item ("B") with the same CodigoTinta in this request,
                // if that note is non-empty. Otherwise the general observation of the request is
                // used.
                var itemCancelado = new ItemCancelado
                {
                    Codigo = proximoID,
                    Pedido = pedidoACancelar.Pedido,
                    ItemPedido = DomainBaseRepository<ItemPedido, IItemPedidoRepository>.Repository.Get(item.Codigo),
                    Observacao = !string.IsNullOrEmpty(item.ObservacaoItem) ? item.ObservacaoItem
                        : (itensACancelar.Itens.FirstOrDefault(i => i.CodigoTinta == item.CodigoTinta && i.TipoComponente == "B") != null
                        && !string.IsNullOrEmpty(itensACancelar.Itens.FirstOrDefault(i => i.CodigoTinta == item.CodigoTinta && i.TipoComponente == "B").ObservacaoItem))
                        ? itensACancelar.Itens.FirstOrDefault(i => i.CodigoTinta == item.CodigoTinta && i.TipoComponente == "B").ObservacaoItem
                        : itensACancelar.Observacao,
                    Quantidade = item.Quantidade,
                    Preco = item.Preco,
                    CodigoProduto = item.CodigoProduto,
                    CodigoFilial = Filial.Codigo,
                    PedidoCancelado = pedidoACancelar,
                    OidNotaCredito = _codigoNotaCredito,
                    ItemPedidoCancelado = item.Codigo
                };

                pedidoACancelar.ItensCancelados.Add(itemCancelado);

                // The item is loaded again by code and cancelled through its own CancelarItem. It
                // is saved and flushed before the history entry is written.
                var itemPedido = DomainBaseRepository<ItemPedido, IItemPedidoRepository>.Repository.Get(item.Codigo);

                itemPedido.CancelarItem();

                itemPedido.SaveOrUpdate();
                itemPedido.Flush();

                // The same credit-note code is appended to the history of every cancelled item in
                // the call.
                GerarHistoricoPedido(pedidoACancelar, itemCancelado.CodigoProduto, notaCreditoGerada);

            }
            // The header id is taken only after all items are processed, as the highest existing
            // cancellation id plus one. Salvar then persists the header together with its
            // ItensCancelados list.
            pedidoACancelar.Id = DomainBaseRepository<PedidoCancelado, IPedidoCanceladoRepository>.Repository.ObterUltimoID() + 1;


            pedidoACancelar.Salvar();

            return pedidoACancelar.Id;
        }

        /// <summary>
        /// Writes one history entry per cancelled item, stating that a credit receipt was printed
        /// for that product. A null argument writes nothing. The private overload of the same name
        /// writes the cancellation text instead.
        /// </summary>
        public virtual void GerarHistoricoPedido(PedidoCancelado pedidoCancelado)
        {
            if (pedidoCancelado != null)
            {
                foreach (var itemCancelado in pedidoCancelado.ItensCancelados)
                {
                    var historico = new HistoricoPedido();
                    historico.AtribuirDadosPedido(pedidoCancelado.Pedido);
                    historico.Historico = string.Format("O produto de código: {0} foi impresso comprovante de crédito.", itemCancelado.CodigoProduto);

                    historico.SaveOrUpdate();
                    historico.Flush();
                }
            }
        }

        /// <summary>
        /// The order becomes cancelled only when no item is left outside the Cancelado billing
        /// state. An empty Itens list also qualifies. The SaveOrUpdate call saves items and
        /// installments again along with the order.
        /// </summary>
        public virtual void CancelarPedido()
        {
            var itensNaoCancelados = Itens.Where(i => i.SituacaoFaturamento != SituacaoDeFaturamentoItemPedido.Cancelado);
            if (itensNaoCancelados == null || !itensNaoCancelados.Any())
            {
                Situacao = SituacaoVenda.Cancelado;
                SaveOrUpdate();
                Flush();
            }
        }

        /// <summary>
        /// Creates an origin document for the credit and a receivable with the negated value, then
        /// returns the receivable's item code. The receivable's Oid is kept in _codigoNotaCredito
        /// for a later CancelarItens. The document number comes from Numero, while the payment form
        /// and discount formula are looked up by numeroPedido. A client code of 7 or less is
        /// rejected before anything is written.
        /// </summary>
        public virtual string GerarNotaCredito(int numeroPedido, CancelarOrcamentoContract itensACancelar, int codigoCliente, double valor)
        {
            if (codigoCliente <= 7)
                throw new DomainLayerException("Não é possível gerar nota de crédito de cancelamento para pedidos em cliente informado");

            var documentoOrigem = new DocumentoOrigem(Numero.ToString(), 15933)
            {
                TipoOperacao = Parametro.Obter("TPO_GERACAO_NOTA_CREDITO_CANCELAMENTO_PEDIDO").ToInt32(),
                CodigoFornecedor = UsuarioLogado.Current.UserCredential.GetData<int>("OidFilial"),
                CodigoDestinatario = codigoCliente,
                CodigoEmitente = UsuarioLogado.Current.UserCredential.GetData<int>("OidFilial"),
                CodigoTipo = 15931,
                CodigoSituacao = 7,
                CodigoRepresentante = 7,
                Valor = Convert.ToDecimal(valor),
                CodigoFormaPagar = ObterFormaDePagarPedidoCancelado(numeroPedido),
                CodigoCliente = codigoCliente,
                CodigoEndereco = 7,
                DataChegada = DateTime.Now.Date,
                DataEmissao = DateTime.Now.Date,
                Moeda1 = Parametro.Obter("MOEDA1").ToInt32(),
                Moeda2 = Parametro.Obter("MOEDA2").ToInt32(),
                StatusEmissao = 2,
                Formula = ObterDescontoMaximoFormaPagamento(numeroPedido)
            };

            // The document is flushed here so that its Oid exists when the receivable below stores
            // it in OidDocumentoOrigem.
            documentoOrigem.SaveOrUpdate();
            documentoOrigem.Flush();

            // CodigoItem joins "CRECAN", the order number and the next credit sequence. For
            // example, order 1234 with two earlier notes gives "CRECAN1234/3". With valor 150, the
            // document holds 150 and the receivable holds -150.
            var contaReceber = new ContaReceber
            {
                CodigoItem = "CRECAN" + Numero.ToString() + "/" + PegarProximaParcelaNotaCredito(),
                TipoOperacao = Parametro.Obter("TPO_GERACAO_NOTA_CREDITO_CANCELAMENTO_PEDIDO").ToInt32(),
                CodigoFornecedor = UsuarioLogado.Current.UserCredential.GetData<int>("OidFilial"),
                CodigoDestinatario = codigoCliente,
                CodigoEmitente = UsuarioLogado.Current.UserCredential.GetData<int>("OidFilial"),
                CodigoTipo = 15932,
                CodigoSituacao = 2347,
                CodigoRepresentante = 7,
                Valor = -1 * documentoOrigem.Valor,
                CodigoFormaPagar = documentoOrigem.CodigoFormaPagar,
                CodigoCliente = codigoCliente,
                CodigoEndereco = 7,
                DataChegada = DateTime.Now.Date,
                DataEmissao = DateTime.Now.Date,
                OidBorderoAReceber = 7,
                OidContaCobranca = 7,
                OidTipoCobranca = 7,
                OidPortador = (int)DomainBaseRepository<Aditivo, IAditivoRepository>.Repository.ObterValorNumerico(UsuarioLogado.Current.UserCredential.GetData<int>("OidUsuario"), CodigosAditivo.CodigoParaCaixaPadrao.ToInt32()),
                OidDocumentoOrigem = documentoOrigem.Oid,
                OidTipoVencimento = 2311,
                CodigoSituacaoPrevisao = 3,
                DataVencimento = DateTime.Now.Date,
                Moeda1 = Parametro.Obter("MOEDA1").ToInt32(),
                Moeda2 = Parametro.Obter("MOEDA2").ToInt32(),
                Formula = documentoOrigem.Formula
            };

            contaReceber.SaveOrUpdate();
            contaReceber.Flush();

            // Runs after the flush, so the receivable's Oid is available for the items that
            // CancelarItens builds next.
            _codigoNotaCredito = contaReceber.Oid;

            return contaReceber.CodigoItem;
        }

        /// <summary>
        /// Removes the records that depend on the sale's origin document, then deletes the sale.
        /// Venda must be loaded, and the dependencies go first so the sale row is removed last.
        /// </summary>
        public virtual void ExcluirVendaFinanceiroFaturado()
        {
            DomainBaseRepository<Excluido, IExcluidoRepository>.Repository.ExcluirDependenciasMasterEn(Venda.OidDocumentoOrigem);
            Venda.Delete();
        }

        /// <summary>
        /// Sums what cancelled items take off forecast receivables. Each item's net value is price
        /// times quantity minus unit discount times quantity, less its share of the order discount,
        /// plus its IPI and ST. The share uses ValorDesconto / TotalMercadorias and is rounded to
        /// two places per item. For example, with a total of 1000 and a discount of 100 the index
        /// is 0.1. An item at 50 x 2 with a unit discount of 5 nets 90, its share is 9.00, and with
        /// IPI 3 and ST 2 it adds 86.
        /// </summary>
        public virtual double ObterValorAbaterCrPrevisto(IList<ItemCancelamentoOrcamentoContract> itensCancelar)
        {
            var indiceRateioDesconto = ValorDesconto / TotalMercadorias;

            var totalDescontoItensCancelados = itensCancelar.Sum(x => Math.Round((x.Preco * x.Quantidade - x.DescontoUnitario * x.Quantidade) * indiceRateioDesconto, 2));
            var totalItensCancelados = itensCancelar.Sum(x => (x.Preco * x.Quantidade) - (x.DescontoUnitario * x.Quantidade));

            var totalIPIDosItensCancelados = itensCancelar.Sum(x => x.ValorIpi);
            var totalSTDosItensCancelados = itensCancelar.Sum(x => x.ValorSubsTributaria);

            var totalAbaterCRPrevisto = (totalItensCancelados - totalDescontoItensCancelados + totalIPIDosItensCancelados + totalSTDosItensCancelados);

            return totalAbaterCRPrevisto;
        }

        /// <summary>
        /// Reduces the forecast receivable for a cancellation and returns whether it did. When
        /// nothing could be deducted, mensagemRetorno asks for a manual adjustment. The boolean
        /// result is meant for the deduzidoCrPrevisto argument of CalcularValorParcelaNotaCredito.
        /// A full cancellation is detected by comparing the request's item count with the order's
        /// total item count.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted)]
        public virtual bool DeduzirCrPrevisto(CancelarOrcamentoContract itensACancelar, double totalCrPrevisto, double totalCrConfirmado, out string mensagemRetorno)
        {
            var isDeduzido = false;
            mensagemRetorno = string.Empty;

            var isTotalCancelado = itensACancelar.Itens.Count == Itens.Count;
            // Counts order items whose billing state is still other than Cancelado. Zero makes the
            // repository call below treat the cancellation as total, even when the request lists
            // fewer items than the order has.
            var qntItensACancelarNaoCancelados = Itens.Count(x => x.SituacaoFaturamento != SituacaoDeFaturamentoItemPedido.Cancelado);

            var vaiCancelarItemEntregaFutura = itensACancelar.Itens.Count(x => x.TipoEntrega == TipoEntrega.Futura) > 0;

            var totalAbaterCrPrevisto = (decimal)ObterValorAbaterCrPrevisto(itensACancelar.Itens);

            // Freight is refunded only when a future-delivery item is being cancelled and the
            // order carries freight. It is also required that no future-delivery item stays open,
            // that is, with billing state 0 and a quantity not fully delivered. The amount
            // refunded is the freight minus the freight already billed on delivered items.
            if (vaiCancelarItemEntregaFutura && ValorFrete > 0)
            {
                var qntItensEntregaFuturaNaoCancelado = Itens.Count(x => x.TipoEntrega == TipoEntrega.Futura && x.SituacaoFaturamento == 0 && x.Quantidade - x.QuantidadeEntregue > 0);

                if (qntItensEntregaFuturaNaoCancelado <= 0)
                    totalAbaterCrPrevisto += ValorFrete - DomainBaseRepository<NotaFiscalSaida, INotaFiscalSaidaRepository>.Repository.ObterValorTotalFretelItensEntregue(Numero);
            }

            if (totalAbaterCrPrevisto > 0)
            {
                // For a partial cancellation, what the customer already settled is subtracted:
                // confirmed receivables plus cash entries, minus the value of items already
                // delivered. For example, 500 - (200 + 100 - 150) leaves 350 to deduct.
                if (!isTotalCancelado)
                {
                    var totalLancamentosAVista = (decimal)DomainBaseRepository<LancamentoCaixa, ILancamentoCaixaRepository>.Repository.ObterTotalLancamentosAVista(Numero);
                    var valorTotalItensEntregues = DomainBaseRepository<NotaFiscalSaida, INotaFiscalSaidaRepository>.Repository.ObterValorTotalItensEntregue(Numero);

                    totalAbaterCrPrevisto = (totalAbaterCrPrevisto - (Convert.ToDecimal(totalCrConfirmado) + totalLancamentosAVista - Convert.ToDecimal(valorTotalItensEntregues)));
                }

                // After that subtraction only a positive amount is deducted. Zero or less leaves
                // the receivables as they are and returns the manual-adjustment message.
                if (totalAbaterCrPrevisto > 0)
                {
                    DomainBaseRepository<Venda, IVendaRepository>.Repository.AbaterCreditoCancelamentoDocumentoPrevisto(Numero, totalAbaterCrPrevisto, totalCrPrevisto, isTotalCancelado || qntItensACancelarNaoCancelados == 0);
                    isDeduzido = true;
                }
                else
                {
                    mensagemRetorno = "O Financeiro deverá ser acertado manualmente.";
                }
            }

            return isDeduzido;
        }

        /// <summary>
        /// Sizes the credit note as the stored TotalComDescontos of each requested item plus the
        /// request's IPI and ST. Every requested item code must exist in the repository. A full
        /// cancellation subtracts the whole forecast receivable. In a partial cancellation that
        /// already had a deduction, the value drops to zero when it exceeds confirmed receivables
        /// minus delivered value. For example, 300 against 350 - 100 gives 0, while 300 against 500
        /// - 100 stays 300.
        /// </summary>
        public virtual double CalcularValorParcelaNotaCredito(CancelarOrcamentoContract itensACancelar, double totalCrPrevisto, double totalCrConfirmado, bool deduzidoCrPrevisto)
        {
            var valor = 0.0;

            foreach (var item in itensACancelar.Itens)
            {
                valor += (double)DomainBaseRepository<ItemPedido, IItemPedidoRepository>.Repository.Get(item.Codigo)?.TotalComDescontos;
            }

            valor += itensACancelar.Itens.Sum(x => x.ValorIpi);
            valor += itensACancelar.Itens.Sum(x => x.ValorSubsTributaria);

            var isTotalCancelado = itensACancelar.Itens.Count == Itens.Count;

            if (isTotalCancelado)
                valor -= totalCrPrevisto;

            if (!isTotalCancelado && deduzidoCrPrevisto)
            {
                var subtrairValorNotaEntregaFutura = DomainBaseRepository<NotaFiscalSaida, INotaFiscalSaidaRepository>.Repository.ObterValorTotalItensEntregue(Numero);

                if (valor > totalCrConfirmado - subtrairValorNotaEntregaFutura)
                    valor = 0;
            }

            return valor;
        }

        /// <summary>
        /// Puts a non-blank mark in SituacaoManutencao. While it is there,
        /// DefinirManutencaoCrediario refuses credit approval as maintenance by another user.
        /// ExcluirControleDeExclusividade removes the mark.
        /// </summary>
        public virtual void AdicionarControleDeExclusividade()
        {
            SituacaoManutencao = 'Y'.ToString();
        }

        public virtual void ExcluirControleDeExclusividade()
        {
            SituacaoManutencao = string.Empty;
        }

        /// <summary>
        /// Checks the order and marks it as in maintenance, then asks AnaliseCrediario for each
        /// approval whose password was given. A limit password triggers both the overall and the
        /// monthly limit approvals. The order moves to awaiting billing only when the resulting
        /// SituacaoCrediario equals the released value. The returned contract reports the three
        /// release states from the analysis.
        /// </summary>
        public virtual SituacaoAprovacaoCreditoContract AprovarCrediario(string senhaBloqueio, string senhaMaiorAtraso, string senhaLimite)
        {
            // Throws before any approval when the order is blocked, in a refused situation or past
            // validity. If an approval further down throws, the maintenance mark set here stays in
            // place because the clearing line is not reached.
            DefinirManutencaoCrediario();

            var analiseCredito = new Domain.Orcamento.Entities.Venda.AnaliseCrediario(this);

            if (!string.IsNullOrWhiteSpace(senhaBloqueio))
                analiseCredito.AprovarCreditoBloqueado(senhaBloqueio);

            if (!string.IsNullOrWhiteSpace(senhaMaiorAtraso))
                analiseCredito.AprovarMaiorAtraso(senhaMaiorAtraso);

            if (!string.IsNullOrWhiteSpace(senhaLimite))
            {
                analiseCredito.AprovarLimiteCredito(senhaLimite);
                analiseCredito.AprovarLimiteCreditoMensal();
            }

            // The comparison is exact over the whole string, so all three positions must hold the
            // released flag at once. Releasing clears NaoAprovado and logs a history entry of type
            // "5".
            if (SituacaoCrediario == _situacaoCrediarioLiberado)
            {
                Situacao = SituacaoVenda.AguardandoFaturamento;
                NaoAprovado = string.Empty;

                AdicionarHistorico("Aprovação de orçamento no Crediário", string.Empty, "5");
            }

            var nomeUsuario = UsuarioLogado.Current.UserCredential.Name;
            // Keeps at most the first 8 characters of the user name. A name of 11 characters is
            // stored as its first 8, and shorter names are stored unchanged.
            UsuarioCrediario = nomeUsuario.Length > 8 ? nomeUsuario.Substring(0, 8) : nomeUsuario;
            SituacaoManutencao = string.Empty;

            return new SituacaoAprovacaoCreditoContract
            {
                SituacaoLiberacaoBloqueio = analiseCredito.SituacaoLiberacaoBloqueio,
                SituacaoLiberacaoMaiorAtraso = analiseCredito.SituacaoLiberacaoAtraso,
                SituacaoLiberacaoLimite = analiseCredito.SituacaoLiberacaoLimite
            };
        }

        /// <summary>
        /// Creates the history list on first use, saves the new entry without flushing, and appends
        /// it to the in-memory list. The entry copies the order data through AtribuirDadosPedido
        /// before being saved.
        /// </summary>
        public virtual void AdicionarHistorico(string historico, string codigoSenha, string tipoLiberacao)
        {
            if (Historico == null)
                Historico = new List<HistoricoPedido>();

            var entidade = new HistoricoPedido
            {
                CodigoSenha = codigoSenha,
                TipoLiberacao = tipoLiberacao,
                Historico = historico
            };

            entidade.AtribuirDadosPedido(this);
            entidade.SaveOrUpdate();

            Historico.Add(entidade);
        }

        /// <summary>
        /// SituacaoCrediario holds one character per flag, and the enum's integer value selects the
        /// position. For example, "101" read at index 1 gives "0". An index past the end of the
        /// string throws.
        /// </summary>
        public virtual string ObterSituacaoCrediarioIndice(IndiceSituacaoCrediario indice)
        {
            return SituacaoCrediario.Substring((int)indice, 1);
        }

        /// <summary>
        /// Replaces the single character at the position with valor. Updating "101" at index 1 with
        /// "1" gives "111". A valor longer than one character makes the string longer and shifts
        /// every later position.
        /// </summary>
        public virtual void AtualizarSituacaoCrediarioIndice(IndiceSituacaoCrediario indice, string valor)
        {
            SituacaoCrediario = SituacaoCrediario.Remove((int)indice, 1).Insert((int)indice, valor);
        }

        /// <summary>
        /// Refuses maintenance when the order is already marked or is only a quote, pending,
        /// cancelled, billed or not approved, in that order of checks. It then checks validity and
        /// finally writes the mark. Any exception leaves SituacaoManutencao as it was.
        /// </summary>
        private void DefinirManutencaoCrediario()
        {
            if (!string.IsNullOrWhiteSpace(SituacaoManutencao))
                throw new DomainLayerException("Pedido em manutenção por outro usuário.");

            if (Situacao == SituacaoVenda.ApenasOrcandoNaoFazReservaEstoque)
                throw new DomainLayerException("Apenas orçando.");

            if (Situacao == SituacaoVenda.Pendente)
                throw new DomainLayerException("Pedido pendente de liberação.");

            if (Situacao == SituacaoVenda.Cancelado)
                throw new DomainLayerException("Pedido cancelado.");

            if (Situacao == SituacaoVenda.Faturado)
                throw new DomainLayerException("Pedido faturado.");

            if (Situacao == SituacaoVenda.NaoAprovado)
                throw new DomainLayerException("Pedido não aprovado no crediário.");

            ConsistirValidade();

            SituacaoManutencao = '7'.ToString();
        }

        private void ConsistirValidade()
        {
            // Applies only when the company parameter equals "S". A null DataValidade makes the
            // comparison false, so orders without a validity date pass. The time of day counts
            // here, unlike in Vencido, which compares whole days.
            if (Parametro.Igual("CONSISTE_VALIDADE_ORCAMENTO", UsuarioLogado.Current.UserCredential.GetData<int>("OidEmpresa"), "S", false) &&
                DataValidade < DateTime.Now)
            {
                throw new DomainLayerException("Orçamento Vencido.");
            }
        }

        //this metodo pertency a logica de montagem do pedido de cancelamento
        private void GerarHistoricoPedido(PedidoCancelado pedidoCancelado, string codigoProduto, string notaCreditoGerada)
        {
            // The text depends on which inputs are present. A product code gives "O produto de
            // código: X foi cancelado", and a credit-note code appends ". Nota de crédito gerada:
            // Y". With only the note code, the text starts with the appended part. With neither,
            // nothing is saved.
            var historico = new HistoricoPedido();
            historico.AtribuirDadosPedido(pedidoCancelado.Pedido);

            if (!string.IsNullOrEmpty(codigoProduto))
                historico.Historico = string.Format("O produto de código: {0} foi cancelado", codigoProduto);

            if (!string.IsNullOrEmpty(notaCreditoGerada))
                historico.Historico += string.Format(". Nota de crédito gerada: {0}", notaCreditoGerada);

            if (!string.IsNullOrEmpty(historico.Historico))
            {
                historico.SaveOrUpdate();
                historico.Flush();
            }
        }

        [Transaction(ReadOnly = true)]
        private int ObterFormaDePagarPedidoCancelado(int numeroPedido)
        {
            // Starts from 7 and keeps it unless the given order exists, has the requested number
            // and has a payment form above 7. In that case the order's payment form is returned.
            // Orders numbered 0 or less, or exactly 7, are not looked up.
            var formaDePagar = 7;
            if (numeroPedido > 0 && numeroPedido != 7)
            {
                var pedidoOrigem = DomainBaseRepository<Pedido, IPedidoRepository>.Repository.Obter(numeroPedido, true);
                if (pedidoOrigem != null && pedidoOrigem.Numero == numeroPedido && pedidoOrigem.OidFormaDePagar != null && pedidoOrigem.OidFormaDePagar > 7)
                    formaDePagar = pedidoOrigem.OidFormaDePagar.Value;
            }
            return formaDePagar;
        }

        private string ObterDescontoMaximoFormaPagamento(int numeroPedido)
        {
            // Returns empty text unless the parameter equals "S". Otherwise the percentage stored
            // in the credit-note relation is used, and it is computed from the order when the
            // stored value is zero. Only a positive result is formatted: the invariant culture
            // output has its dot replaced by a comma, so 12.5 becomes "12,5".
            var descontoMaximoFormaPagamento = string.Empty;

            if (Parametro.Obter("VALIDAR_DESCONTO_MAXIMO_FORMAPGTO_CREDITO_CLIENTE_ORCAMENTO") == "S")
            {
                var percenualDescontoMaximo = DomainBaseRepository<RelacionaNotaCreditoOrcamento, IRelacionaNotaCreditoOrcamentoRepository>.Repository.ObterPercentualDescontoMaximoDoPedido(numeroPedido);
                if (percenualDescontoMaximo == 0)
                {
                    percenualDescontoMaximo = DomainBaseRepository<Pedido, IPedidoRepository>.Repository.CalcularPercentualDescontoMaximo(numeroPedido);
                }
                if (percenualDescontoMaximo > 0)
                {
                    descontoMaximoFormaPagamento = percenualDescontoMaximo.ToString(System.Globalization.CultureInfo.InvariantCulture).Replace(".", ",");
                }
            }

            return descontoMaximoFormaPagamento;
        }

        private string PegarProximaParcelaNotaCredito()
        {
            // Counts the distinct cancellations of this order that have cancelled items with
            // OidNotaCredito above 7, that is, cancellations already tied to a credit note. It
            // returns that count plus one. For example, two such cancellations give "3". Items
            // from a cancellation not yet saved are not counted.
            var itensCancelados = DomainBaseRepository<ItemCancelado, IItemCanceladoRepository>.Repository.List<ItemCancelado>("Pedido.Numero", Numero).Where(x => x.OidNotaCredito > 7);

            var notasGeradas = itensCancelados.Select(x => x.PedidoCancelado.Id).Distinct().Count();

            return (notasGeradas + 1).ToString();
        }
    }
}
