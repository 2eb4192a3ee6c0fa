/*
 * Holds a sales quote as one flat data object, with customer, branch, payment plan, delivery,
 * discounts, totals, items and validation flags side by side as settable properties. Many scalar
 * fields carry a Map attribute that names a dotted path under Cliente, Filial, Parcelamento,
 * TipoDocumento, FormaPagamento or TPO, so each flat name is declared together with a nested path.
 * Only two members hold logic. The constructor stamps UltimaAtualizacao with the current local
 * time, and TipoOrcamentoDescricao derives a text from the TipoOrcamento enum on each read.
 * Nothing here keeps related fields consistent, such as a percentage and the value it goes with.
 */
using System;
using System.Collections.Generic;
using GalraRo.Comum;
using GalraRo.Comum.Contratos;
using GalraRo.Cliente.Contratos;
using GalraRo.Core;
using GalraRo.Core.Enums;
using GalraRo.Core.Reflection;
using GalraRo.Core.Serialization;
using GalraRo.Empresa.Contratos;
using GalraRo.Financeiro.Contratos;
using GalraRo.Venda.Contratos.Orcamento.Autorizado;
using GalraRo.Venda.Contratos.Orcamento.Cliente;
using GalraRo.Venda.Contratos.Orcamento.Produto;
using GalraRo.Venda.Contratos.Orcamento.Profissionais;
using GalraRo.Venda.Contratos.Orcamento.Transporte;
using GalraRo.Vendedor.Contratos;
using GalraRo.Financeiro.Contratos.Parcelamento;

namespace GalraRo.Venda.Contratos.Orcamento
{
    /// <summary>
    /// Every member below is a plain auto-property except TipoOrcamentoDescricao, so callers can
    /// set fields in any order and nothing is validated on assignment.
    /// </summary>
    public class OrcamentoContract : ContractBase
    {
        public OrcamentoContract()
        {
            // DateTime.Now is local time, not UTC, so every new instance starts stamped with the
            // moment it was created; the public setter lets callers replace that stamp later.
            UltimaAtualizacao = DateTime.Now;
        }

        #region Propriedades

        public int AreaVenda { get; set; }
	    public AutorizadoContract Autorizado { get; set; }
	    /// <summary>
	    /// The Map paths are plain strings that the compiler does not check. Bairro and many other
	    /// fields below (Cep, Cidade, Endereco, Telefone, Uf and others) are declared under the
	    /// Cliente prefix, so renaming a nested member means editing these strings by hand.
	    /// </summary>
	    [Map("Cliente.Bairro")]
        public string Bairro { get; set; }
	    [Map("Cliente.Cep")]
        public string Cep { get; set; }
	    [Map("Cliente.Cidade")]
        public string Cidade { get; set; }
	    [Map("Cliente.CidadeUF")]
        public string CidadeUFCliente { get; set; }
	    [Map("Cliente.ClienteNaoCadastrado")]
        public bool ClienteNaoCadastrado { get; set; }
	    [Map("Filial.Identificador")]
        public string CnpjFilial { get; set; }
	    public int Codigo { get; set; }
        /// <summary>
        /// The payment plan fields are all declared against one Parcelamento prefix: carência code,
        /// entry document, installment code, plan code, days of carência, entry value, installment
        /// count and the installments themselves.
        /// </summary>
        [Map("Parcelamento.CodigoCarencia")]
        public int CodigoCarenciaPlanoPagamento { get; set; }
	    [Map("Cliente.Codigo")]
        public int CodigoCliente { get; set; }
	    public string CodigoDAV { get; set; }
	    public string CodigoDepositoOrigem { get; set; }
        [Map("Parcelamento.CodigoDocumentoEntrada")]
        public int CodigoDocumentoEntrada { get; set; }
        /// <summary>
        /// This is a three-segment path whose code sits on DocumentoPlanoPagamento inside
        /// Parcelamento, the same parent used for NomeDocumentoPlanoPagamento.
        /// </summary>
        [Map("Parcelamento.DocumentoPlanoPagamento.Codigo")]
        public int CodigoDocumentoPlanoPagamento { get; set; }
	    public int CodigoFormaPagamento { get; set; }
        [Map("Parcelamento.CodigoParcela")]
        public int CodigoParcelaPlanoPagamento { get; set; }
        [Map("Parcelamento.CodigoPlanoPagamento")]
        public int CodigoPlanoPagamento { get; set; }
	    /// <summary>
	    /// The value is nullable, so a quote can hold no document type. Its description is a
	    /// separate property declared against TipoDocumento.Descricao.
	    /// </summary>
	    public int? CodigoTipoDocumento { get; set; }
	    [Map("Cliente.CpfCnpj")]
        public string CpfCnpjCliente { get; set; }
	    public DateTime? DataMarcadaEntrega { get; set; }
	    public DateTime? DataPrevisaoEntrega { get; set; }
	    public DateTime? DataValidade { get; set; }
	    public double DescontoAcumulado { get; set; }
        [Map("Parcelamento.DescricaoPlanoPagamento")]
        public string DescricaoPlanoPagamento { get; set; }
	    public string DescricaoSituacao { get; set; }
	    public double SequencialAlteracao { get; set; }
	    [Map("TipoDocumento.Descricao")]
        public string DescricaoTipoDocumento { get; set; }
	    public string DescricaoTurnoEntrega { get; set; }
        [Map("Parcelamento.DiasCarencia")]
        public int DiasCarenciaPlanoPagamento { get; set; }
	    [Map("Cliente.Endereco")]
        public string Endereco { get; set; }
	    public IList<EnderecoContract> Enderecos { get; set; }
	    public bool EntregaPosterior { get; set; }
	    [Map("Filial.Descricao")]
        public string FilialOrcamento { get; set; }
	    [Map("Filial.Codigo")]
        public string CodigoFilialOrcamento { get; set; }
	    public string FinalidadeVenda { get; set; }
	    public Guid Identificador { get; set; }
	    public string IdentificadorOrcamento { get; set; }
	    public IList<TipoInconsistenciaContract> Inconsistencias { get; set; }
        public IList<TipoInconsistenciaContract> RespostasInconsistencias { get; set; }
	    public IndicadorOrcamentoContract Indicador { get; set; }
	    public IList<ItemOrcamentoContract> ItensOrcamento { get; set; }
	    public string MotivoLiberacaoPendencia { get; set; }
        /// <summary>
        /// Besides the path, the attribute carries DefaultValue "CONSUMIDOR FINAL". The property
        /// itself is an ordinary auto-property that starts null, so that default exists only in the
        /// attribute.
        /// </summary>
        [Map("Cliente.Nome", DefaultValue = "CONSUMIDOR FINAL")]
        public string NomeCliente { get; set; }
        [Map("Parcelamento.NomeDocumentoEntrada")]
        public string NomeDocumentoEntrada { get; set; }
        [Map("Parcelamento.DocumentoPlanoPagamento.Nome")]
        public string NomeDocumentoPlanoPagamento { get; set; }
        [Map("FormaPagamento.Nome")]
        public string NomeFormaPagamento { get; set; }
	    public int? Numero { get; set; }
	    public bool ObrigatorioInformarMotivoLiberacaoPendencias { get; set; }
	    public bool TipoDocumentoBloqueadoParaCliente { get; set; }
        /// <summary>
        /// Parcelas is declared against Parcelamento.Parcelas, while ParcelasFormaPagamento below
        /// has no Map attribute. They are separate lists, and nothing in this class keeps them in
        /// step.
        /// </summary>
        [Map("Parcelamento.Parcelas")]
        public IList<ParcelaContract> Parcelas { get; set; }
	    public IList<ParcelaContract> ParcelasFormaPagamento { get; set; }
	    public string PedidoCompraCliente { get; set; }
	    public double PercentualDesconto { get; set; }
	    public double PercentualDescontoAcumulado { get; set; }
	    public double PercentualSeguroEntrega { get; set; }
	    public bool PermiteImprimir { get; set; }
        [Map("Parcelamento.ComEntrada")]
        public bool PlanoPagamentoComEntrada { get; set; }
        public bool PossuiErros { get; set; }
	    public bool PossuiPendencias { get; set; }
	    public bool PossuiPerguntas { get; set; }
	    public IList<ProfissionalContract> Profissionais { get; set; }
        [Map("Parcelamento.QuantidadeParcelas")]
        public int QuantidadeParcelasPlanoPagamento { get; set; }
	    public bool RecalcularParcelas { get; set; }
	    public bool RequisitarFinalidadeVenda { get; set; }
	    public string SenhaLiberacaoPendencia { get; set; }
	    /// <summary>
	    /// As a nullable enum, an unset situation is null rather than the enum's first member.
	    /// CodigoSituacaoVenda and DescricaoSituacao are separate strings that are not derived from
	    /// it here.
	    /// </summary>
	    public SituacaoVenda? Situacao { get; set; }
        public string CodigoSituacaoVenda { get; set; }
	    public bool SomenteLeitura { get; set; }
	    public double SubTotal { get; set; }
	    [Map("Cliente.Telefone")]
        public string Telefone { get; set; }
	    [Map("TPO.Oid")]
        public double? TipoOperacao { get; set; }
	    [Map("TPO.Descricao")]
        public string TipoOperacaoDescricao { get; set; }
	    public TransportadoraOrcamentoContract Transportadora { get; set; }
	    public TurnosEntrega? TurnoEntrega { get; set; }
	    [Map("Cliente.Uf")]
        public string Uf { get; set; }
	    public bool UtilizaPlanoPagamento { get; set; }
	    public bool Valido { get; set; }
	    public double ValorAcrescimoFinanceiro { get; set; }
	    public double ValorDesconto { get; set; }
	    public double ValorDespesasInclusas { get; set; }
        [Map("Parcelamento.ValorEntrada")]
        public double ValorEntrada { get; set; }
	    public double ValorFrete { get; set; }
	    public double ValorIPI { get; set; }
	    public double ValorSeguroEntrega { get; set; }
	    public double ValorSubstituicao { get; set; }
	    public double ValorTotal { get; set; }

	    /// <summary>
	    /// These totals, percentages and discount values are stored numbers only. No member of this
	    /// class sums items or applies a percentage, so keeping, for example, ValorTotalMercadorias
	    /// consistent with the national and imported parts depends on whoever sets them.
	    /// </summary>
	    public double ValorTotalSolicitado { get; set; }
	    public double ValorTotalPendente { get; set; }

	    public double ValorTotalMercadorias { get; set; }
	    public double ValorTotalMercadoriasNacionais { get; set; }
	    public double ValorTotalMercadoriasImportadas { get; set; }
	    public double PercentualDescontoSobreMercadoriasNacionais { get; set; }
	    public double PercentualDescontoSobreMercadoriasImportadas { get; set; }
	    public double ValorDescontoSobreMercadoriasNacionais { get; set; }
	    public double ValorDescontoSobreMercadoriasImportadas { get; set; }

	    public short TipoTratamentoDesconto { get; set; }
	    public bool VendaComAutorizado { get; set; }
	    public VendedorContract Vendedor { get; set; }
	    public IList<VendedorContract> Vendedores { get; set; }

        public string ObservacaoNF { get; set; }
        public string ObservacaoOrcamento { get; set; }
        public double? ValorDescontoIcms { get; set; }
        public bool UsarObservacaoTextoLivreNF { get; set; }
	    public TiposOrcamento TipoOrcamento { get; set; }

	    public string TipoOrcamentoDescricao
	    {
	        // Passes the enum type and the name produced by TipoOrcamento.ToString() to
	        // EnumHelper.GetItemDescription. The text is recomputed on every read, and the
	        // property has no setter, so it cannot be assigned directly.
	        get { return EnumHelper.GetItemDescription(typeof(TiposOrcamento), TipoOrcamento.ToString()); }
	    }

        [SwaggerExclude]
        public bool AptoParaCheckoutMovel { get; set; }
        public DateTime UltimaAtualizacao { get; set; }

	    #endregion
    }
}
