/*
 * Loads a stored sales quote through its repository and turns it into an
 * OrcamentoImpressaoContract for printing. ObterImpressao is the entry point: it loads the record
 * by number, maps it with Transform, then fills client, destination branch, items, indicator,
 * installments, freight text, totals and seller through private helpers that all write into the
 * same contract instance. The discount, tax, merchandise and pendency totals are computed on every
 * read from Itens, so the item list must be loaded before any of them is used. Parts of the output
 * also depend on system parameters read with Parametro.Obter, such as the long-description and
 * accumulated-discount flags.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Cliente.Contratos;
using GalraRo.Comum;
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Core.Enums;
using GalraRo.Domain.Orcamento.Entities.FENIX.Financeiro.Parcelamento;
using GalraRo.Domain.Orcamento.Entities.Integracao;
using GalraRo.Domain.Orcamento.Entities.Venda;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Venda.Orcamento;
using GalraRo.Empresa.Contratos;
using GalraRo.Entidades.Cliente;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Produto;
using GalraRo.Entidades.Produto.Lote;
using GalraRo.Entidades.Transporte;
using GalraRo.Entidades.Vendedor;
using GalraRo.Financeiro;
using GalraRo.Financeiro.Contratos;
using GalraRo.Financeiro.Contratos.Parcelamento;
using GalraRo.Infrastructure.CC.Core;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;
using GalraRo.Venda;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Venda.Contratos.Orcamento.Cliente;
using GalraRo.Venda.Contratos.Orcamento.Produto;
using GalraRo.Venda.Contratos.Orcamento.Transporte;

#endregion

namespace GalraRo.Entidades.Venda
{
    /// <summary>
    /// ObterImpressao loads instances of this entity through the static Repository reached from
    /// DomainBaseRepository, typed to IOrcamentoImpressaoRepository.
    /// </summary>
    public class OrcamentoImpressao : DomainBaseRepository<OrcamentoImpressao, IOrcamentoImpressaoRepository>
    {
        #region VARIAVEIS E CONSTANTES

        private const string _situacaoCrediarioLiberado = "111";

        /// <summary>
        /// Receives whatever is assigned to OrcamentoUnificado, but the getter of that property
        /// does not read this field and always derives its answer from Itens.
        /// </summary>
        private bool _orcamentoUnificado;

        private int _numero;

        /// <summary>
        /// Backing field for EnderecoEntrega. The setter ignores null, so once an address is stored
        /// here it cannot be cleared through the property.
        /// </summary>
        private EnderecoPessoa _enderecoEntrega;

        private int _codigoNotaCredito = 7;

        /// <summary>
        /// Starts these text fields as empty strings, so code that compares or trims them does not
        /// meet null before the repository fills them. The nullable dates are set to null, which is
        /// already their default.
        /// </summary>
        public OrcamentoImpressao()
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

        #endregion

        /// <summary>
        /// May be null. In that case ObterDadosImpressaoCliente builds the client contract from the
        /// flat client columns of the quote instead of from this entity.
        /// </summary>
        public virtual Cliente.Cliente Cliente { get; set; }

        public virtual DateTime DataCriacao { get; set; }
        public virtual DateTime? DataValidade { get; set; }

        /// <summary>
        /// Looks up the description attached to the SituacaoVenda member whose name matches
        /// Situacao. ObterImpressao copies it and, in some conference states, appends a read-only
        /// suffix.
        /// </summary>
        public virtual string DescricaoSituacao
        {
            get { return EnumHelper.GetItemDescription(typeof(SituacaoVenda), Situacao.ToString()); }
        }

        public virtual string CodigoSituacaoVenda { get; set; }

        public virtual FilialOrcamento Filial { get; set; }

        /// <summary>
        /// Source for ValorDescontoMercadorias, ValorIPI, ValorSubstituicao, TotalMercadorias,
        /// TotalPendencias and OrcamentoUnificado. Each of these sums or scans this list on every
        /// read, so it must be loaded first.
        /// </summary>
        public virtual IList<ItemPedido> Itens { get; set; }

        public virtual int Numero
        {
            get { return _numero; }
            set { _numero = value; }
        }

        /// <summary>
        /// Nullable list number. OrcamentoTransferenciaAutomatica compares it with zero, and a null
        /// value makes that comparison false.
        /// </summary>
        public virtual int? NumeroLista { get; set; }

        public virtual string NomeCliente { get; set; }

        public virtual int NumeroPedidoGerado { get; set; }

        public virtual SituacaoVenda Situacao { get; set; }

        /// <summary>
        /// Kept as an int. ObterImpressao compares it with members of
        /// GalraRo.Comum.SituacaoConferencia and casts it to that enum to read the attribute text.
        /// </summary>
        public virtual int SituacaoConferencia { get; set; }

        public virtual TipoOperacao TipoOperacao { get; set; }

        public virtual double Valor { get; set; }

        /// <summary>
        /// Compares dates without their time part, so a quote stays valid for the whole of its last
        /// day. Example: validity on day D checked on day D at any hour gives false; checked on day
        /// D+1 gives true.
        /// </summary>
        public virtual bool Vencido
        {
            get
            {
                // When a validity date exists, it alone decides the result.
                if (DataValidade.HasValue)
                    return DataValidade.Value.GetWithoutTime() < DateTime.Now.GetWithoutTime();

                // Without a validity date, the creation date is used, so such a quote counts as
                // expired from the day after it was created.
                return DataCriacao.GetWithoutTime() < DateTime.Now.GetWithoutTime();
            }
        }

        public virtual Venda Venda { get; set; }

        public virtual Vendedor.Vendedor Vendedor { get; set; }

        /// <summary>
        /// Verifica se o orçamento está marcado com a lista de transferencia automatica
        /// </summary>
        public virtual bool OrcamentoTransferenciaAutomatica
        {
            // A null NumeroLista makes the lifted comparison false, so the flag is true only for a
            // positive list number.
            get { return NumeroLista > 0; }
        }

        public virtual bool OrcamentoUnificado
        {
            get
            {
                // True when at least one item has a seller whose code is non-blank after trimming.
                // Items with no seller or a blank code do not count, and a single qualifying item
                // is enough.
                return Itens.Where(i => i.Vendedor != null && !string.IsNullOrEmpty(i.Vendedor.Codigo.Trim())).Count() > 0;
            }
            set
            {
                _orcamentoUnificado = value;
            }
        }

        /// <summary>
        /// Propriedade que verifica se possui o Cliente e CPf ou CNPJ do cliente das parcelas
        /// </summary>
        public virtual bool PossuiCPFCNPJCliente
        {
            get
            {
                // The checks run left to right and stop at the first false one, so Cliente is
                // never dereferenced when it is null. A client with code zero or an empty CpfCnpj
                // also gives false.
                return
                    Cliente != null &&
                    Cliente.Codigo > 0 &&
                    !string.IsNullOrEmpty(Cliente.CpfCnpj);
            }
        }

        /// <summary>
        /// Valor de desconto informado na forma de pagar
        /// </summary>	
        public virtual double ValorDesconto { get; set; }

        /// <summary>
        /// Valor dos descontos de cada mercadoria do pedido (desconto unitario rateado + desconto unitario informado no produto * a quantidade de cada item)
        /// </summary>
        public virtual double ValorDescontoMercadorias
        {
            get
            {
                // Quantity times the sum of the unit discount and the apportioned unit discount,
                // with a null apportioned discount counted as zero. Example: quantity 3,
                // ValorDesconto 2, DescontoRateado 0.5 gives 3 × 2.5 = 7.5. An empty item list
                // gives 0.
                return Itens.Sum(i => i.Quantidade * (i.ValorDesconto + (i.DescontoRateado ?? 0)));
            }
        }

        /// <summary>
        /// Soma de todos os descontos presentes no pedido (desconto informado no pedido + descontos nos itens)
        /// </summary>
        public virtual double ValorSomaDescontos
        {
            get
            {
                // Example: ValorDesconto 10 with item discounts of 7.5 gives 17.5. Every read
                // recomputes the item part from Itens.
                return ValorDesconto + ValorDescontoMercadorias;
            }
        }

        public virtual double ValorIPI
        {
            get
            {
                // Sum of each item's IPI value. An empty list gives 0.
                return Itens.Sum(x => x.ValorIpi);
            }
        }

        public virtual double ValorSubstituicao
        {
            get
            {
                // Sum of each item's tax-substitution value. An empty list gives 0.
                return Itens.Sum(x => x.ValorSubsTributaria);
            }
        }

        public virtual double TotalMercadorias
        {
            get
            {
                // Sum of each item's PrecoTotal as stored on the item, without further discounts
                // applied here.
                return Itens.Sum(x => x.PrecoTotal);
            }
        }

        public virtual double TotalPendencias
        {
            get
            {
                // Pending quantity times unit price for each item. Example: 2 units pending at 15
                // gives 30. Items with nothing pending add 0.
                return Itens.Sum(i => i.QuantidadePendente * i.Preco);
            }
        }

        #region Propriedades setadas com os médicos do FENIX.ItemOrcamento

        //Classe recuperada do campo HISTORICO_MANUT da tabela FENIX.ITEMORCAMENTO
        public virtual String SituacaoManutencao { get; set; }
        #endregion

        #region Propriedades incluidas

        /// <summary>
        /// FRETE DO ORCAMENTO
        /// </summary>
        public virtual decimal ValorFrete { get; set; }

        #endregion

        public virtual IList<ControleIntegracao> ControleIntegracao { get; set; }
        public virtual string Contato { get; set; }
        public virtual bool Empenho { get; set; }

        /// <summary>
        /// Setting a non-null address also stores its Codigo in OidEnderecoEntrega, so the object
        /// and the id point to the same address. A null assignment changes neither of them.
        /// </summary>
        public virtual EnderecoPessoa EnderecoEntrega
        {
            get { return _enderecoEntrega; }
            set
            {
                if (value != null)
                {
                    _enderecoEntrega = value;
                    OidEnderecoEntrega = _enderecoEntrega?.Codigo ?? 7;
                }
            }
        }
        public virtual Transportadora Transportadora { get; set; }
        /// <summary>
        /// Destination branch, held as a client entity. ObterDadosImpressaoFilialTransferencia maps
        /// it into the contract's FilialDestino.
        /// </summary>
        public virtual Cliente.Cliente FilialDestino { get; set; }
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
        /// <summary>
        /// Campo OID_BAIRRO da tabela FENIX.ORCAMENTO (Long)
        /// </summary>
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
        public virtual double? Alteracao { get; set; }
        public virtual double? DescontoSuframa { get; set; }
        public virtual string Email { get; set; }
        public virtual double? Impressao { get; set; }
        public virtual string LibCheque { get; set; }
        public virtual double? PercentualFreteComplemento { get; set; }
        public virtual string LibAlteraPrecoOferta { get; set; }
        /// <summary>
        /// Copied to the contract's ValorAcrescimoFinanceiro by ObterImpressao.
        /// </summary>
        public virtual double AcrescimoFinanceiro { get; set; }
        public virtual double TaxaAcrescimoFinanceiro { get; set; }
        public virtual string SenhaAlterarAcrescimo { get; set; }
        public virtual string Finalidade { get; set; }
        public virtual double? ValorDescontoPisCofins { get; set; }
        public virtual string CCFDav { get; set; }
        public virtual string LibParcelaMinima { get; set; }
        public virtual double? ValorDescontoMaximoFormaPagamento { get; set; }
        /// <summary>
        /// Becomes ValorDescontoSobreMercadoriasImportadas (null read as 0) when the
        /// imported-product split is active in ObterImpressao.
        /// </summary>
        public virtual double? DescontoImportados { get; set; }
        public virtual int OidSeparador { get; set; }
        public virtual int OidConferente { get; set; }
        public virtual double? VendaParaCaemg { get; set; }
        public virtual string VendedorDesdobramento { get; set; }
        /// <summary>
        /// Becomes PercentualDescontoSobreMercadoriasImportadas (null read as 0) when the
        /// imported-product split is active in ObterImpressao.
        /// </summary>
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
        /// <summary>
        /// Copied to PercentualDescontoAcumulado. It is replaced by a recomputed value when
        /// DESCONTO_ACUMULADO is "S" and the accumulated discount is above zero.
        /// </summary>
        public virtual double DescontoAcumuladoPorPercentual { get; set; }
        public virtual int? OidReferencia { get; set; }
        public virtual double? TaxaPadrao { get; set; }
        public virtual string NumeroOrcamento { get; set; }
        public virtual decimal ValorEntrada { get; set; }
        public virtual DateTime? PrevisaoEntrega { get; set; }
        public virtual int OidCondicaoPagamento { get; set; }
        public virtual DateTime? DataPrimeiroPagamento { get; set; }
        /// <summary>
        /// Printed as ObservacaoNF after Trim and TrimNonAscii.
        /// </summary>
        public virtual string Observacao { get; set; }
        public virtual int? NumeroOrdemNotaFiscal { get; set; }
        public virtual string Referencia { get; set; }
        public virtual int MoedaCorrecao { get; set; }
        public virtual DateTime? DataAtualizacao { get; set; }
        public virtual string OrdemProduto { get; set; }
        /// <summary>
        /// PercentualSeguro and ValorSeguro are decimals. ObterImpressao casts them to double for
        /// the contract.
        /// </summary>
        public virtual decimal PercentualFrete { get; set; }
        public virtual decimal PercentualSeguro { get; set; }
        public virtual decimal ValorSeguro { get; set; }

        #region Dados do cliente

        /// <summary>
        /// These flat client columns are the address source for the printed client in both paths of
        /// ObterDadosImpressaoCliente. They also fill the top-level address of FilialDestino when
        /// that branch has at least one address.
        /// </summary>
        public virtual string EnderecoCliente { get; set; }
        public virtual string BairroCliente { get; set; }
        public virtual string CidadeCliente { get; set; }
        public virtual string CepCliente { get; set; }
        public virtual string CnpjCliente { get; set; }
        public virtual string InscricaoEstadualCliente { get; set; }
        public virtual string EstadoCliente { get; set; }

        #endregion

        public virtual string TipoNota { get; set; }
        public virtual string CodigoTransportadora { get; set; }
        public virtual string CodigoTransportadoraRedespacho { get; set; }

        #region Propriedades FENIX

        /// <summary>
        /// Na tabela FENIX.ORCAMENTO esta relacionado ao campo OID_ENDERECOCOB
        /// </summary>
        public virtual int? OidEnderecoCobranca { get; set; }

        /// <summary>
        /// When present, ObterImpressao reads Cidade.Estado from it to fill state and city text, so
        /// the city and its state must be loaded with it.
        /// </summary>
        public virtual EnderecoPessoa EnderecoCobranca { get; set; }

        /// <summary>
        /// Na tabela FENIX.ORCAMENTO esta relacionado ao campo OID_ENDERECOENT
        /// </summary>
        public virtual int? OidEnderecoEntrega { get; set; }

        #endregion

        /// <summary>
        /// Printed as ObservacaoOrcamento after TrimNonAscii only, without the Trim applied to
        /// Observacao.
        /// </summary>
        public virtual string Observervacao { get; set; }

        public virtual string FilialCliente { get; set; }

        public virtual string ResponsavelCliente { get; set; }

        public virtual string ResponsavelFornacedor { get; set; }

        public virtual string TpoEntrega { get; set; }

        public virtual string NumeroPedidoFilial { get; set; }

        /// <summary>
        /// Esse campo é bit na tabela FENIX.ORCAMENTO; quando o valor é "N" está atribuido false
        /// </summary>
        public virtual bool? Atuarec { get; set; }

        public virtual string NumeroRomaneio { get; set; }

        public virtual string Pendente { get; set; }

        /// <summary>
        /// Na tabela FENIX.ORCAMENTO e o campo: LIBFIN
        /// </summary>
        public virtual string LibCred { get; set; }

        public virtual string LibDesc { get; set; }

        public virtual string LibLimi { get; set; }

        public virtual string LibBloq { get; set; }

        public virtual string LibAtra { get; set; }

        public virtual string NaoAprovado { get; set; }

        /// <summary>
        /// Na tabela FENIX.ORCAMENTO esta relacionado ao campo TELEFONE
        /// </summary>
        public virtual string TelefoneCliente { get; set; }

        /// <summary>
        /// Hora do Pedido
        /// </summary>
        public virtual string HoraPedido { get; set; }

        public virtual string NumeroFrete { get; set; }

        public virtual string UsuarioCrediario { get; set; }

        public virtual decimal Credito { get; set; }

        public virtual string LibForm { get; set; }

        public virtual int? OidFormaDePagar { get; set; } //Oid - Na tabela FENIX.ORCAMENTO e o campo campo OID_FPAGAR

        public virtual string CodigoLista { get; set; }

        /// <summary>
        /// Single-character freight code. ObterImpressao turns it into a description text and also
        /// copies it into the transport contract.
        /// </summary>
        public virtual string TipoFrete { get; set; }

        /// <summary>
        /// Trimmed into the transport contract as CodigoRoteiroEntrega.
        /// </summary>
        public virtual string CodigoRoteiro { get; set; }

        public virtual string NumeroEnderecoCliente { get; set; }

        /// <summary>
        /// Read only when no Cliente entity is loaded. It counts as a contributor when it equals
        /// "S" after trimming and upper-casing.
        /// </summary>
        public virtual string ContribuinteCliente { get; set; }

        public virtual string FilialVendedor { get; set; }

        public virtual string CodigoMensagem { get; set; }

        /// <summary>
        /// Na tabela FENIX.ORCAMENTO esta relacionado: TRIBUTADO
        /// </summary>
        public virtual bool Tributado { get; set; }

        #region Propriedades - Cliente

        /// <summary>
        /// Used as the complement text in both client paths. InscricaoSuframaCliente is read only
        /// in the fallback path.
        /// </summary>
        public virtual string InscricaoSuframaCliente { get; set; }
        public virtual string ComplementoEnderecoCliente { get; set; }

        #endregion

        public virtual int? Codforout { get; set; }

        public virtual string DepositoOrigem { get; set; }

        public virtual int? TpoOutrasEntradas { get; set; }

        public virtual decimal? Cqualidade { get; set; }

        public virtual string ReferenciaQualidade { get; set; }

        public virtual int CondicaoPagamentoPosterior { get; set; }

        #region Propriedades

        public virtual double? Etapa { get; set; }

        public virtual double? ValorFaturamento { get; set; }

        public virtual double? ValorRecebimento { get; set; }

        public virtual double? TaxaNF { get; set; }

        public virtual string Receber { get; set; }

        public virtual string TipoVenda { get; set; }

        /// <summary>
        /// Person id of the indicator. ObterDadosImpressaoIndicador fills the indicator only when
        /// this value is greater than 7.
        /// </summary>
        public virtual int? OidRevenda { get; set; }

        public virtual string SituacaoMontagem { get; set; }

        public virtual bool? TemConjunto { get; set; }

        public virtual double? TaxaRevenda { get; set; }

        public virtual string SituacaoCrediario { get; set; }

        public virtual string FlagEmitido { get; set; }

        public virtual string SituacaoSaga { get; set; }

        public virtual int OidContato { get; set; }

        public virtual string LibTpDoc { get; set; }

        /// <summary>
        /// Used as the client nickname only in the fallback client contract, after TrimEnd.
        /// </summary>
        public virtual string Apelido { get; set; }

        /// <summary>
        /// Null becomes 0 in the contract's PercentualDesconto, which is then moved to the national
        /// field when the imported-product split is active.
        /// </summary>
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

        /// <summary>
        /// Null becomes 0 in ValorDespesasInclusas.
        /// </summary>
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

        #endregion

        #region Propriedades MEDICO

        /// <summary>
        /// ObterImpressao turns each installment into a ParcelaContract in list order. The first
        /// installment also supplies the contract's document type.
        /// </summary>
        public virtual IList<ParcelaPedidoVenda> Parcelas { get; set; }
        public virtual IList<Parcela> ParcelasFormaPagamento { get; set; }
        public virtual IList<HistoricoPedido> Historico { get; set; }
        public virtual int OidAplicativo { get; set; }

        #endregion

        public virtual FormaPagamento FormaPagamento { get; set; }

        /// <summary>
        /// Builds the printable contract for quote numeroOrcamento. It throws when the quote does
        /// not exist and always returns a contract marked read-only. Helper calls run in a fixed
        /// order, because the item helper reads orc.Filial, which is assigned before it runs.
        /// </summary>
        public static OrcamentoImpressaoContract ObterImpressao(int numeroOrcamento)
        {
            // The split is active only when PERMITE_DESDOBRAR_PEDIDO_PRODUTO_IMPORTADO is "S" and
            // DESCONTO_ACUMULADO is "N". In that case the discount value and percentage are moved
            // into national and imported fields, and the overall ones are set to zero.
            var naoCalcularTotalProdutoImportado = Parametro.Obter("PERMITE_DESDOBRAR_PEDIDO_PRODUTO_IMPORTADO") == "S" &&
                                                   Parametro.Obter("DESCONTO_ACUMULADO") == "N";

            var pedido = Repository.BuscarImpressao(numeroOrcamento);

            // A missing record leaves both pedido and orc null, and the null check that follows
            // throws with the quote number in the message.
            var orc = pedido?.Transform<OrcamentoImpressaoContract>();
            if (orc == null)
                throw new Exception(string.Format("O orçamento com identificador {0} não foi encontrado.", numeroOrcamento));
            
            // A quote without a sales area is printed with area 0.
            orc.AreaVenda = pedido.OidAreaDeVendas ?? 0;
            // The client and destination branch go first. They read only the entity and write
            // their own parts of orc.
            ObterDadosImpressaoCliente(orc, pedido);

            ObterDadosImpressaoFilialTransferencia(orc, pedido);

            orc.CodigoDAV = pedido.NumeroDAV;
            // The document type code comes from the first installment, and only when there is at
            // least one installment.
            if(pedido.Parcelas != null && pedido.Parcelas.Count > 0)
                orc.CodigoTipoDocumento = pedido.Parcelas[0].OidTipoDeDocumento;
            // The contract's update date is taken from the quote's creation date.
            orc.DataAtualizacao = pedido.DataCriacao;
            orc.DataMarcadaEntrega = pedido.DataMarcada;
            orc.DataPrevisaoEntrega = pedido.PrevisaoEntrega;
            orc.DataValidade = pedido.DataValidade;
            // Only conference states other than NaoNecessitaDeConferencia and AguardandoConferencia get the read-only suffix.
            // In those two states the description keeps whatever Transform produced.
            if (pedido.SituacaoConferencia != (int) GalraRo.Comum.SituacaoConferencia.NaoNecessitaDeConferencia && pedido.SituacaoConferencia != (int) GalraRo.Comum.SituacaoConferencia.AguardandoConferencia)
            {
                var descricaoSituacao = string.Empty;

                // Reads the first custom attribute declared on the enum member and takes its
                // second constructor argument as text. A missing attribute, too few arguments or a
                // value with no matching member makes this throw. The catch swallows that and
                // leaves the extra text empty.
                try
                {
                    var @enum = (GalraRo.Comum.SituacaoConferencia) pedido.SituacaoConferencia;
                    descricaoSituacao = @enum.GetType().GetField(@enum.ToString()).CustomAttributes.First().ConstructorArguments[1].Value.ToString();
                }
                catch { }

                // Example result: the sale description, then " - Aberto como "SOMENTE LEITURA"",
                // then " - " and the attribute text when one was found.
                orc.DescricaoSituacao = pedido.DescricaoSituacao + " - Aberto como \"SOMENTE LEITURA\"" + (!string.IsNullOrEmpty(descricaoSituacao) ? " - " + descricaoSituacao : string.Empty);
            }

            // Fills state object, state code, trimmed city name and trimmed state abbreviation on
            // the contract's billing address from the entity's city.
            if (pedido.EnderecoCobranca != null)
            {
                orc.EnderecoCobranca.Estado = pedido.EnderecoCobranca.Cidade.Estado.Transform<EstadoContract>();
                orc.EnderecoCobranca.CodigoEstado = pedido.EnderecoCobranca.Cidade.Estado.Codigo;
                orc.EnderecoCobranca.NomeCidade = pedido.EnderecoCobranca.Cidade.Nome?.Trim();
                orc.EnderecoCobranca.SiglaUf = pedido.EnderecoCobranca.Cidade.Estado.Sigla?.Trim();
            }

            // Same filling for the delivery address, again taken through Cidade.Estado of the
            // entity address.
            if (pedido.EnderecoEntrega != null)
            {
                orc.EnderecoEntrega.Estado = pedido.EnderecoEntrega.Cidade.Estado.Transform<EstadoContract>();
                orc.EnderecoEntrega.CodigoEstado = pedido.EnderecoEntrega.Cidade.Estado.Codigo;
                orc.EnderecoEntrega.NomeCidade = pedido.EnderecoEntrega.Cidade.Nome?.Trim();
                orc.EnderecoEntrega.SiglaUf = pedido.EnderecoEntrega.Cidade.Estado.Sigla?.Trim();
            }

            // The branch state is copied from the branch city when both the branch and its address
            // exist.
            orc.Filial = pedido.Filial?.Transform<FilialContract>();
            if (orc.Filial != null && orc.Filial.Endereco != null)
            {
                orc.Filial.Endereco.Estado = orc.Filial.Endereco.Cidade?.Estado;
            }
            orc.Filial.RazaoSocial = pedido.Filial?.Pessoa?.RazaoSocial;
            orc.FinalidadeVenda = pedido.Finalidade;

            // Items must come after orc.Filial is assigned, because an item without a pickup
            // branch falls back to orc.Filial.Codigo.
            ObterDadosImpressaoItens(orc, pedido);

            ObterDadosImpressaoIndicador(orc, pedido);

            orc.Numero = pedido.Numero;
            // Observacao is trimmed and then stripped with TrimNonAscii. Observervacao gets only
            // TrimNonAscii.
            orc.ObservacaoNF = pedido.Observacao?.Trim().TrimNonAscii();
            orc.ObservacaoOrcamento = pedido.Observervacao?.TrimNonAscii();
            orc.ParcelasFormaPagamento = new List<ParcelaContract>();
            // One contract installment per entity installment, with Index set to its position in
            // the list.
            for (int i = 0; i < pedido.Parcelas.Count; i++)
            {
                // For two fixed document-type ids, Documento is the name returned by
                // Item.Repository.Get for the installment's client id. Otherwise it is the
                // document type's name. ComplementoDocumento split on '-' gives bank, agency and
                // account only when there are exactly three parts. Example: "001-1234-56789" gives
                // bank "001", agency "1234" and account "56789", and any other part count gives
                // empty strings. The card installment count is cast to int.
                orc.ParcelasFormaPagamento.Add(new ParcelaContract()
                {
                    CodigoCMC7 = pedido.Parcelas[i].CodigoBarra,
                    ContaPortadora = pedido.Parcelas[i].OidContaPortadora,
                    DescricaoTipo = EnumHelper.GetItemDescription(typeof(TipoParcela),pedido.Parcelas[i].Tipo.ToString()),
                    Documento = pedido.Parcelas[i].OidTipoDeDocumento == 17763 || pedido.Parcelas[i].OidTipoDeDocumento == 17752
                                    ? Item.Repository.Get(pedido.Parcelas[i].OidCliente).Nome
                                    : pedido.Parcelas[i].TipoDocumento.Nome,

                    RecebimentoNaEntrega = pedido.Parcelas[i].RecebeDocumentoEntrega,
                    IdTipoDocumento = pedido.Parcelas[i].OidTipoDeDocumento,
                    Index = i,
                    NumeroAgencia = pedido.Parcelas[i].ComplementoDocumento.Split('-').Length == 3 ? pedido.Parcelas[i].ComplementoDocumento.Split('-')[1] : string.Empty,
                    NumeroBanco = pedido.Parcelas[i].ComplementoDocumento.Split('-').Length == 3 ? pedido.Parcelas[i].ComplementoDocumento.Split('-')[0] : string.Empty,
                    NumeroConta = pedido.Parcelas[i].ComplementoDocumento.Split('-').Length == 3 ? pedido.Parcelas[i].ComplementoDocumento.Split('-')[2] : string.Empty,
                    NumeroDocumento = pedido.Parcelas[i].NumeroDocumento?.Trim(),
                    Tipo = pedido.Parcelas[i].Tipo,
                    Valor = pedido.Parcelas[i].Valor,
                    Vencimento = pedido.Parcelas[i].Vencimento,
                    QuantidadeParcelasCartao = (int)pedido.Parcelas[i].NumeroParcelas,
                    ValorParcelasCartao = pedido.Parcelas[i].ValorParcela,
                    TipoDocumentoPadrao = true,
                });
            }

            // The client's purchase order reference is printed from Referencia.
            orc.PedidoCompraCliente = pedido.Referencia;
            // Example with the split active: PercentualDesconto 5 and PercentualDescontoImportados
            // 3 give a national percentage of 5, an imported percentage of 3 and an overall
            // percentage of 0.
            orc.PercentualDesconto = pedido.PercentualDesconto ?? 0;
            if (naoCalcularTotalProdutoImportado)
            {
                orc.PercentualDescontoSobreMercadoriasNacionais = orc.PercentualDesconto;
                orc.PercentualDescontoSobreMercadoriasImportadas = pedido.PercentualDescontoImportados ?? 0;
                orc.PercentualDesconto = 0;
            }
            orc.PercentualDescontoAcumulado = pedido.DescontoAcumuladoPorPercentual;
            // The decimal insurance percentage is cast to double for the contract.
            orc.PercentualSeguroEntrega = (double) pedido.PercentualSeguro;
            orc.Situacao = pedido.Situacao;
            // Every contract built here is read-only.
            orc.SomenteLeitura = true;
            // Multiplying by 100 and dividing by 100 gives quantity × price. Example: quantity 2
            // at 10.5 gives 2100 / 100 = 21. Floating-point rounding can make the last digits
            // differ slightly from a plain product.
            orc.SubTotal = pedido.Itens.Sum(p => (100d * p.Quantidade * p.Preco) / 100);
            // Code, parent type and name of the document type are all taken from the first
            // installment, and only when one exists.
            if (pedido.Parcelas.Count > 0)
            {
                orc.TipoDocumento = new TipoDocumentoContract
                {
                    Codigo = pedido.Parcelas[0].OidTipoDeDocumento,
                    Tipo = pedido.Parcelas[0].TipoDocumento.OidSuper,
                    Descricao = pedido.Parcelas[0].TipoDocumento.Nome
                };
            }
            orc.TipoFrete = pedido.TipoFrete;
            // Known codes are "1" to "5" and "9". Any other code is shown inside the brackets: "8"
            // gives "Tipo de frete [8] desconhecido", and a null code gives empty brackets.
            switch (pedido.TipoFrete)
            {
                case "1":
                    orc.DescricaoTipoFrete = "Contratação do Frete por conta do Remetente (CIF)";
                    break;
                case "2":
                    orc.DescricaoTipoFrete = "Contratação do Frete por conta do Destinatário (FOB)";
                    break;
                case "3":
                    orc.DescricaoTipoFrete = "Contratação do Frete por conta de Terceiros";
                    break;
                case "4":
                    orc.DescricaoTipoFrete = "Transporte Próprio por conta do Remetente";
                    break;
                case "5":
                    orc.DescricaoTipoFrete = "Transporte Próprio por conta do Destinatário";
                    break;
                case "9":
                    orc.DescricaoTipoFrete = "Sem Ocorrência de Transporte (Sem Frete)";
                    break;
                default:
                    orc.DescricaoTipoFrete = "Tipo de frete [" + pedido.TipoFrete +
                                                   "] desconhecido";
                    break;
            }
            // The redispatch carrier is always null and CustoFretePendente always false in the
            // printed transport data. A null freight cost becomes 0.
            orc.Transportadora = new TransportadoraOrcamentoContract
                                 {
                                     CodigoRoteiroEntrega = pedido.CodigoRoteiro?.Trim(),
                                     CodigoTransportadora = pedido.Transportadora?.Codigo,
                                     TipoTransportadora = pedido.Transportadora?.TipoTransportadora?.Trim(),
                                     CodigoTransportadoraRedespacho = null,
                                     TipoFrete = pedido.TipoFrete,
                                     ClassificacaoFrete = pedido.Classe?.Trim(),
                                     ValorCustoFrete = pedido.ValorCustoFrete.GetValueOrDefault(),
                                     CustoFretePendente = false
                                 };

            // TipoOperacao is dereferenced directly, so it must be loaded with the quote.
            orc.TipoOperacao = pedido.TipoOperacao.Oid;
            orc.TipoOperacaoDescricao = pedido.TipoOperacao.Descricao;
            orc.TPO = pedido.TipoOperacao.Transform<TipoOperacaoContract>();
            orc.ValorAcrescimoFinanceiro = pedido.AcrescimoFinanceiro;
            orc.ValorDesconto = pedido.ValorDesconto;
            // These values are read from the computed properties, so they reflect Itens as loaded
            // now.
            orc.ValorDescontoMercadorias = pedido.ValorDescontoMercadorias;
            orc.ValorSomaDescontos = pedido.ValorSomaDescontos;
            // With the split active, the form-of-payment discount becomes the national discount,
            // DescontoImportados (null read as 0) becomes the imported one, and ValorDesconto is
            // set to 0. ValorSomaDescontos keeps the value copied before the split.
            if (naoCalcularTotalProdutoImportado)
            {
                orc.ValorDescontoSobreMercadoriasNacionais = pedido.ValorDesconto;
                orc.ValorDescontoSobreMercadoriasImportadas = pedido.DescontoImportados ?? 0;
                orc.ValorDesconto = 0;
            }
            orc.ValorDespesasInclusas = pedido.OutrasDespesasInclusas ?? 0;
            // ValorFrete and ValorSeguro are decimals and are cast to double for the contract.
            orc.ValorFrete = (double)pedido.ValorFrete;
            orc.ValorIPI = pedido.ValorIPI;
            orc.ValorSeguroEntrega = (double)pedido.ValorSeguro;
            orc.ValorSubstituicao = pedido.ValorSubstituicao;
            // ValorTotal is the stored quote value, while the other totals here are summed from
            // Itens.
            orc.ValorTotal = pedido.Valor;
            orc.ValorTotalMercadorias = pedido.TotalMercadorias;
            orc.ValorTotalPendencias = pedido.TotalPendencias;
            // Seller data fills in the seller part of orc. Its exception handler can clear
            // pedido.Vendedor.Pessoa on the entity.
            ObterDadosImpressaoVendedor(orc, pedido);

            // Recomputes the accumulated discount from the items, truncated to two decimals, and
            // derives its percentage over the original prices. Every item must have
            // DescontoRateado and PrecoUnitarioOriginal, because .Value is read. Example:
            // discounts 1.234 × 2 + 0.5 × 1 = 2.968 become 2.96. Original prices 50 × 2 + 20 × 1 =
            // 120 give 2.96 / 120 × 10000 = 246.67, truncated to 246, divided by 100 = 2.46.
            if (Parametro.Obter("DESCONTO_ACUMULADO") == "S")
            {
                orc.DescontoAcumulado = (double)(Math.Truncate((decimal)pedido.Itens.Sum(i => (double) i.DescontoRateado.Value * i.Quantidade) * 100) /100);
                if(orc.DescontoAcumulado > 0)
                    orc.PercentualDescontoAcumulado = (double)(Math.Truncate((decimal)(orc.DescontoAcumulado / pedido.Itens.Sum(i => (double)i.PrecoUnitarioOriginal.Value * i.Quantidade)) * 100 * 100) /100);
            }

            return orc;
        }

        /// <summary>
        /// Pairs the contract item and the entity item that share an index, so the list from
        /// TransformList must keep the same order and length as pedido.Itens. It fills display
        /// text, branch codes, prices, stock, weight, discounts and lot reservations for each item.
        /// </summary>
        private static void ObterDadosImpressaoItens(OrcamentoImpressaoContract orc, OrcamentoImpressao pedido)
        {
            // When the parameter is "S", a non-blank long product description replaces the short
            // one in DescricaoProduto only.
            var utilizarDescricaoLonga = Parametro.Obter("UTILIZAR_DESCRICAO_LONGA_PRODUTOS") == "S";
            orc.ItensOrcamento = pedido.Itens?.TransformList<ItemOrcamentoContract>();
            for (var i = 0; i < orc.ItensOrcamento.Count; i++)
            {
                // Index is the item's stored order number, not its position in the list.
                orc.ItensOrcamento[i].Index = (int)pedido.Itens[i].OrdemItem;
                orc.ItensOrcamento[i].CodigoItemOrcamento = pedido.Itens[i].Codigo;
                orc.ItensOrcamento[i].AdquirirQuantidadeTotal = pedido.Itens[i].ComprarTotal == 1;
                orc.ItensOrcamento[i].Carga = pedido.Itens[i].NumeroCarga;
                orc.ItensOrcamento[i].ClasseProduto = orc.ItensOrcamento[i].ClasseProduto?.Trim();
                // A non-blank class code is parsed as a whole number and printed with literal
                // dots. Example: "1234567" gives "12.345.67". A blank or missing class gives an
                // empty string.
                orc.ItensOrcamento[i].CodigoClasse = string.IsNullOrEmpty(pedido.Itens[i].Produto.Classe?.Codigo.Trim()) ? string.Empty : Convert.ToInt64(pedido.Itens[i].Produto.Classe.Codigo?.Trim()).ToString("00\\.000\\.00");
                orc.ItensOrcamento[i].Codigo = orc.ItensOrcamento[i].CodigoProduto;
                orc.ItensOrcamento[i].CodigoFabricante = orc.ItensOrcamento[i].CodigoFabricante?.Trim();
                // A non-blank pickup branch wins, trimmed. Otherwise the quote's branch code is
                // used.
                orc.ItensOrcamento[i].CodigoFilial = !string.IsNullOrEmpty(orc.ItensOrcamento[i].CodigoFilialRetirada?.Trim()) ? orc.ItensOrcamento[i].CodigoFilialRetirada.Trim() : orc.Filial.Codigo;
                orc.ItensOrcamento[i].CodigoFilialRetirada = orc.ItensOrcamento[i].CodigoFilialRetirada?.Trim();
                orc.ItensOrcamento[i].CodigoFilialTransferencia = orc.ItensOrcamento[i].CodigoFilialTransferencia?.Trim();
                // The reserve branch is the branch chosen for CodigoFilial, so pickup and reserve
                // point to the same place.
                orc.ItensOrcamento[i].CodigoFilialReserva = orc.ItensOrcamento[i].CodigoFilial;
                orc.ItensOrcamento[i].PedidoCompra = pedido.Itens[i].ReferenciaItem;
                
                orc.ItensOrcamento[i].ValorSubstituicao = pedido.Itens[i].ValorSubsTributaria;
                orc.ItensOrcamento[i].ValorIcms = pedido.Itens[i].ValorICMS ?? 0;
                orc.ItensOrcamento[i].ValorIPI = pedido.Itens[i].ValorIpi;
                orc.ItensOrcamento[i].NomeCentroCusto = pedido.Itens[i].NomeCentroCusto ?? string.Empty;
                // Stock location comes from the product's stock record for the chosen branch. A
                // missing record or location gives an empty string.
                orc.ItensOrcamento[i].LocalizacaoEstoque = pedido.Itens[i].Produto.ObterEstoqueFilial(orc.ItensOrcamento[i].CodigoFilial, true)?.LocalizacaoEstoque?.Trim() ?? string.Empty;
                orc.ItensOrcamento[i].CodigoProdutoTinta = orc.ItensOrcamento[i].CodigoProdutoTinta?.Trim();
                // Only the first character of the delivery-type enum name is kept as its code. The
                // full name goes into DescricaoTipoEntrega.
                orc.ItensOrcamento[i].CodigoTipoEntrega = pedido.Itens[i].TipoEntrega.ToString().Substring(0, 1);
                orc.ItensOrcamento[i].ControleLote = pedido.Itens[i].Produto.ControleLote == 1;
                orc.ItensOrcamento[i].DescricaoDisponibilidade = pedido.Itens[i].Produto.Disponibilidade.Nome;
                // A non-blank temporary description replaces both description fields, trimmed.
                // Otherwise Descricao always holds the short product description.
                if (!string.IsNullOrWhiteSpace(pedido.Itens[i].DescricaoTemporaria))
                {
                    orc.ItensOrcamento[i].DescricaoProduto = pedido.Itens[i].DescricaoTemporaria.Trim();
                    orc.ItensOrcamento[i].Descricao = pedido.Itens[i].DescricaoTemporaria.Trim();
                }
                else
                {
                    orc.ItensOrcamento[i].DescricaoProduto = pedido.Itens[i].Produto.Descricao?.Trim();
                    if (utilizarDescricaoLonga && !string.IsNullOrWhiteSpace(pedido.Itens[i].Produto.DescricaoLonga))
                        orc.ItensOrcamento[i].DescricaoProduto = pedido.Itens[i].Produto.DescricaoLonga?.Trim();
                    orc.ItensOrcamento[i].Descricao = pedido.Itens[i].Produto.Descricao?.Trim();
                }
                orc.ItensOrcamento[i].DescricaoTipoEntrega = pedido.Itens[i].TipoEntrega.ToString();

                var codigoCor = pedido.Itens[i].CodigoCor;
                // The color lookup runs only for a non-zero color code. The printed text is the
                // external code, " - ", then the color name.
                if (codigoCor != 0)
                {
                    var cor = CorProduto.Repository.ConsultarCor(pedido.Itens[i].CodigoCor.ToString());
                    orc.ItensOrcamento[i].DescricaoCorTinta = cor.CodigoExterno?.Trim() + " - " + cor.Nome?.Trim();
                }
                orc.ItensOrcamento[i].ModeloProduto = orc.ItensOrcamento[i].ModeloProduto?.Trim();
                orc.ItensOrcamento[i].PrecoAVista = pedido.Itens[i].Preco.ToString();
                // Custom format with the current culture's decimal separator. Example: 5 gives "R$
                // 5.00", or "R$ 5,00" under a culture that uses a comma.
                orc.ItensOrcamento[i].PrecoAVistaFormatado = pedido.Itens[i].Preco.ToString("R$ #0.00");
                orc.ItensOrcamento[i].PrecoProduto = pedido.Itens[i].Preco;
                orc.ItensOrcamento[i].PrecoUnitarioTabela = pedido.Itens[i].Preco;
                orc.ItensOrcamento[i].PrecoProdutoFormatado = pedido.Itens[i].Preco.ToString("R$ #0.00");
                orc.ItensOrcamento[i].QuantidadeEstoque = pedido.Itens[i].QuantidadeDisponivel ?? 0;
                // Null available quantity becomes 0. Example: 1234.5 formats as "1,234.50" with
                // the current culture's separators.
                orc.ItensOrcamento[i].QuantidadeEstoqueFormatado = (pedido.Itens[i].QuantidadeDisponivel ?? 0).ToString("###,##0.00");
                orc.ItensOrcamento[i].QuantidadeFaltante = pedido.Itens[i].QuantidadeRestanteEntrega;
                orc.ItensOrcamento[i].StatusProduto = orc.ItensOrcamento[i].StatusProduto?.Trim();
                orc.ItensOrcamento[i].TextoTecnico = orc.ItensOrcamento[i].TextoTecnico?.Trim();
                orc.ItensOrcamento[i].Unidade = orc.ItensOrcamento[i].Unidade?.Trim();
                orc.ItensOrcamento[i].UnidadeProduto = orc.ItensOrcamento[i].UnidadeProduto?.Trim();
                orc.ItensOrcamento[i].UnidadeProduto2 = orc.ItensOrcamento[i].UnidadeProduto2?.Trim();
                // Truncated, not rounded, to two decimals. Example: 12.349 gives 12.34.
                orc.ItensOrcamento[i].ValorTotal = (double)(Math.Truncate((decimal)pedido.Itens[i].PrecoTotal * 100) / 100);
                // A null available quantity makes this comparison false.
                orc.ItensOrcamento[i].EstoqueProdutoDisponivel = pedido.Itens[i].QuantidadeDisponivel > 0;
                orc.ItensOrcamento[i].CodigoNcm = orc.ItensOrcamento[i].CodigoNcm?.Trim();
                orc.ItensOrcamento[i].PercentualMarkUp = pedido.Itens[i].MarkupReal ?? 0;
                orc.ItensOrcamento[i].MenorFracaoVenda = pedido.Itens[i].Produto.QuantidadeMinimaVenda ?? 0;
                // Net weight of one unit times the quantity sold.
                orc.ItensOrcamento[i].Peso = pedido.Itens[i].Produto.PesoLiquido * pedido.Itens[i].Quantidade;
                orc.ItensOrcamento[i].DescontoRateadoUnitario = pedido.Itens[i].DescontoRateado ?? 0;
                // Unit apportioned discount (null read as 0) times quantity gives the item's total
                // apportioned discount.
                orc.ItensOrcamento[i].DescontoRateadoTotal = orc.ItensOrcamento[i].DescontoRateadoUnitario * pedido.Itens[i].Quantidade;
                orc.ItensOrcamento[i].PrecoOriginalUnitario = pedido.Itens[i].PrecoUnitarioOriginal ?? 0;
                // Unit original price (null read as 0) times quantity gives the original line
                // total.
                orc.ItensOrcamento[i].PrecoOriginalTotal = orc.ItensOrcamento[i].PrecoOriginalUnitario * pedido.Itens[i].Quantidade;
                // Any positive Encomenda value marks the item as made to order, and the same
                // number is cast to TipoVendaSobEncomenda.
                orc.ItensOrcamento[i].VendaSobEncomenda = pedido.Itens[i].Encomenda > 0;
                orc.ItensOrcamento[i].TipoVendaSobEncomenda = (TipoVendaSobEncomenda)pedido.Itens[i].Encomenda;
                // Lot reservations are also paired by index between entity and contract. Validity
                // and lot date, the latter formatted as dd/MM/yyyy, are filled only when
                // ControleValidade is 1.
                for (var j = 0; j < pedido.Itens[i].ReservaLote.Count; j++)
                {
                    orc.ItensOrcamento[i].ReservaLote[j].Nome = pedido.Itens[i].ReservaLote[j].LoteProduto.Nome?.Trim();
                    orc.ItensOrcamento[i].ReservaLote[j].LoteInterno = pedido.Itens[i].ReservaLote[j].LoteInterno?.Trim();
                    orc.ItensOrcamento[i].ReservaLote[j].DataFabricacao = pedido.Itens[i].ReservaLote[j].LoteProduto.DataFabricacao;
                    if (pedido.Itens[i].ReservaLote[j].ControleValidade == 1)
                    {
                        orc.ItensOrcamento[i].ReservaLote[j].Validade = pedido.Itens[i].ReservaLote[j].LoteProduto.Validade;
                        orc.ItensOrcamento[i].ReservaLote[j].DataLote = pedido.Itens[i].ReservaLote[j].LoteProduto.DataLote?.ToDateTime().ToString("dd/MM/yyyy");
                    }
                    orc.ItensOrcamento[i].ReservaLote[j].NomeBitola = pedido.Itens[i].ReservaLote[j].LoteProduto?.Bitola?.Nome?.Trim();
                    orc.ItensOrcamento[i].ReservaLote[j].NomeTonalidade = pedido.Itens[i].ReservaLote[j].LoteProduto?.Tonalidade?.Nome?.Trim();
                    orc.ItensOrcamento[i].ReservaLote[j].QuantidadeReservar = pedido.Itens[i].ReservaLote[j].Quantidade;
                }
            }
        }

        /// <summary>
        /// Maps the destination branch into orc.FilialDestino. Only the first address iteration
        /// copies the quote's flat client columns into the top-level address fields and zeroes
        /// city, address and state codes. Every address then gets its state code, state and
        /// abbreviation from its city.
        /// </summary>
        private static void ObterDadosImpressaoFilialTransferencia(OrcamentoImpressaoContract orc, OrcamentoImpressao pedido)
        {
            orc.FilialDestino = pedido.FilialDestino.Transform<ClienteContract>();
            if (pedido.FilialDestino != null)
            {
                // Only the exact texts "S" or "SIM" count as contributor, with no trimming and
                // case-sensitive.
                orc.FilialDestino.Contribuinte = pedido.FilialDestino.ContribuinteImpressaoOrcamento == "S" || pedido.FilialDestino.ContribuinteImpressaoOrcamento == "SIM";
                for (var i = 0; i < orc.FilialDestino.Enderecos.Count; i++)
                {
                    if (i == 0)
                    {
                        orc.FilialDestino.Bairro = pedido.BairroCliente;
                        orc.FilialDestino.Cep = pedido.CepCliente;
                        orc.FilialDestino.CodigoCidade = 0;
                        orc.FilialDestino.CodigoEndereco = 0;
                        orc.FilialDestino.CodigoEstado = 0;
                        orc.FilialDestino.ComplementoEndereco = pedido.ComplementoEnderecoCliente;
                        orc.FilialDestino.Endereco = pedido.EnderecoCliente;
                        orc.FilialDestino.NomeCidade = pedido.CidadeCliente;
                        orc.FilialDestino.NumeroEndereco = pedido.NumeroEnderecoCliente;
                        orc.FilialDestino.Referencia = pedido.ReferenciaEndereco;
                        orc.FilialDestino.SiglaUf = pedido.EstadoCliente;
                    }
                    orc.FilialDestino.Enderecos[i].CodigoEstado = orc.FilialDestino.Enderecos[i].Cidade.Estado.Codigo;
                    orc.FilialDestino.Enderecos[i].Estado = orc.FilialDestino.Enderecos[i].Cidade.Estado;
                    orc.FilialDestino.Enderecos[i].SiglaUf = orc.FilialDestino.Enderecos[i].Cidade.Estado.Sigla;
                }
            }
        }
        
        /// <summary>
        /// With a client entity, the contract comes from Transform and then has its address
        /// overridden by the quote's flat columns, with city, address and state codes set to 0.
        /// Without one, a contract is built only from the quote's flat text fields.
        /// </summary>
        private static void ObterDadosImpressaoCliente(OrcamentoImpressaoContract orc, OrcamentoImpressao pedido)
        {
            orc.Cliente = pedido.Cliente.Transform<ClienteContract>();
            if (pedido.Cliente != null)
            {
                // Exact "S" or "SIM" marks a contributor, compared case-sensitively and untrimmed.
                orc.Cliente.Contribuinte = pedido.Cliente.ContribuinteImpressaoOrcamento == "S" || pedido.Cliente.ContribuinteImpressaoOrcamento == "SIM";
                orc.Cliente.Bairro = pedido.BairroCliente;
                orc.Cliente.Cep = pedido.CepCliente;
                orc.Cliente.CodigoCidade = 0;
                orc.Cliente.CodigoEndereco = 0;
                orc.Cliente.CodigoEstado = 0;
                orc.Cliente.ComplementoEndereco = pedido.ComplementoEnderecoCliente;
                orc.Cliente.Endereco = pedido.EnderecoCliente;
                orc.Cliente.NomeCidade = pedido.CidadeCliente;
                orc.Cliente.NumeroEndereco = pedido.NumeroEnderecoCliente;
                orc.Cliente.Referencia = pedido.ReferenciaEndereco;
                orc.Cliente.SiglaUf = pedido.EstadoCliente;

                // Each client address gets its state code, state and abbreviation from its own
                // city.
                for (var i = 0; i < orc.Cliente.Enderecos.Count; i++)
                {
                    orc.Cliente.Enderecos[i].CodigoEstado = orc.Cliente.Enderecos[i].Cidade.Estado.Codigo;
                    orc.Cliente.Enderecos[i].Estado = orc.Cliente.Enderecos[i].Cidade.Estado;
                    orc.Cliente.Enderecos[i].SiglaUf = orc.Cliente.Enderecos[i].Cidade.Estado.Sigla;
                }
            }
            else
            {
                // Every flat text read here must be non-null, because each one is trimmed
                // directly. Contributor here means "S" after Trim and ToUpper, so "s " counts but
                // "SIM" does not, unlike the entity path.
                orc.Cliente = new ClienteContract
                    {
                        Nome = pedido.NomeCliente.TrimEnd(),
                        RazaoSocial = pedido.NomeCliente.TrimEnd(),
                        CpfCnpj = pedido.CnpjCliente.TrimEnd(),
                        Contribuinte = pedido.ContribuinteCliente.Trim().ToUpper() == "S",
                        InscricaoEstadual = pedido.InscricaoEstadualCliente.TrimEnd(),
                        InscricaoSuframa = pedido.InscricaoSuframaCliente.TrimEnd(),
                        Apelido = pedido.Apelido.TrimEnd(),
                        Contato = pedido.Contato.TrimEnd(),
                        Endereco = pedido.EnderecoCliente.TrimEnd(),
                        NumeroEndereco = pedido.NumeroEnderecoCliente.TrimEnd(),
                        ComplementoEndereco = pedido.ComplementoEnderecoCliente.TrimEnd(),
                        Bairro = pedido.BairroCliente.TrimEnd(),
                        Cep = pedido.CepCliente.TrimEnd(),
                        NomeCidade = pedido.CidadeCliente.TrimEnd(),
                        SiglaUf = pedido.EstadoCliente.TrimEnd(),
                        Cidade = new CidadeContract
                        {
                            Nome = pedido.CidadeCliente.TrimEnd(),
                            Estado = new EstadoContract
                            {
                                Nome = pedido.EstadoCliente.TrimEnd()
                            }
                        }
                    };
            }
        }

        /// <summary>
        /// Trims the seller's name and password, which must already be set on orc.Vendedor. It
        /// fills email, phone and mobile from the seller's communications, and fills NomePessoa
        /// from the seller's person.
        /// </summary>
        private static void ObterDadosImpressaoVendedor(OrcamentoImpressaoContract orc, OrcamentoImpressao pedido)
        {
            orc.Vendedor.Nome = orc.Vendedor.Nome.Trim();
            orc.Vendedor.SenhaVendedor = orc.Vendedor.SenhaVendedor.Trim();

            foreach (var c in pedido?.Vendedor?.Comunicacoes)
            {
                switch (c.Tipo)
                {
                    case TipoComunicacao.EmailComunicacao:
                        // A field is filled only while it is exactly an empty string, so the first
                        // non-empty value of each type wins. A null contract field is never
                        // overwritten.
                        if (orc.Vendedor.EmailComunicacao == string.Empty && c.Valor != string.Empty)
                            orc.Vendedor.EmailComunicacao = c.Valor.Trim();
                        break;
                    case TipoComunicacao.Telefone:
                        if (orc.Vendedor.Telefone == string.Empty && c.Valor != string.Empty)
                            orc.Vendedor.Telefone = c.Valor.Trim();
                        break;
                    case TipoComunicacao.TelefoneCelular:
                        if (orc.Vendedor.TelefoneCelular == string.Empty && c.Valor != string.Empty)
                            orc.Vendedor.TelefoneCelular = c.Valor.Trim();
                        break;
                }
            }

            // NomePessoa is filled only when the person's code is greater than 7. Any exception
            // while reading the name is swallowed and clears Pessoa on the entity seller.
            if (pedido?.Vendedor?.Pessoa != null)
            {
                try
                {
                    if (pedido?.Vendedor?.Pessoa?.Codigo > 7)
                        orc.Vendedor.NomePessoa = pedido?.Vendedor?.Pessoa?.Nome.Trim();
                }
                catch
                {
                    pedido.Vendedor.Pessoa = null;
                }
            }
        }

        /// <summary>
        /// Creates the indicator only for a revenue id greater than 7. Name and identifier come
        /// from the person lookup and stay null when the lookup returns nothing.
        /// </summary>
        private static void ObterDadosImpressaoIndicador(OrcamentoImpressaoContract orc, OrcamentoImpressao pedido)
        {
            if (pedido.OidRevenda != null && pedido.OidRevenda.Value > 7)
            {
                orc.Indicador = new IndicadorContract();
                orc.Indicador.Codigo = pedido.OidRevenda.Value;
                var indicador = Pessoa.Repository.Obter(pedido.OidRevenda.Value, true);
                orc.Indicador.Nome = indicador?.Nome;
                orc.Indicador.Identificador = indicador?.RazaoSocial;
            }
        }
    }
}
