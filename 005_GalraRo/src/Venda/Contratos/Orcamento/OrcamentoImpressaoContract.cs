/*
 * Holds a quote shaped for printing, with customer, branch, addresses, payment, totals and items
 * as settable properties and nested contracts such as Cliente, Filial, Parcelamento and TPO. Three
 * read-only members are derived from ItensOrcamento. PesoTotal sums item weights on each read.
 * Ambientes and CentrosDeCusto group items by Ambiente and by NomeCentroCusto through private
 * methods that keep the result in private lists. A stored grouping is reused once it holds at
 * least one group, so replacing or changing ItensOrcamento after the first non-empty read leaves
 * those two properties showing the old grouping.
 */
using System.Collections.Generic;
using System.Linq;
using GalraRo.Cliente.Contratos;
using GalraRo.Comum;
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Empresa.Contratos;
using GalraRo.Financeiro.Contratos;
using GalraRo.Venda.Contratos.Orcamento.Autorizado;
using GalraRo.Venda.Contratos.Orcamento.Cliente;
using GalraRo.Venda.Contratos.Orcamento.Produto;
using GalraRo.Venda.Contratos.Orcamento.Profissionais;
using GalraRo.Venda.Contratos.Orcamento.Transporte;
using GalraRo.Vendedor.Contratos;
using GalraRo.Core.Reflection;
using GalraRo.Financeiro.Contratos.Parcelamento;
using GalraRo.Core.Enums;
using System;

namespace GalraRo.Venda.Contratos.Orcamento
{
    /// <summary>
    /// Contrato em formato para impressão 
    /// de ambientes e centro de custo
    /// usado no orçamento
    /// </summary>
    public class OrcamentoImpressaoContract : ContractBase
    {
        #region Propriedades

        public int AreaVenda { get; set; }
        public AutorizadoContract Autorizado { get; set; }
        /// <summary>
        /// Both the customer and the destination branch use ClienteContract. Marking them virtual,
        /// like CodigoFilialDestino, lets derived types override them.
        /// </summary>
        public virtual ClienteContract Cliente { get; set; }
        public virtual ClienteContract FilialDestino { get; set; }
        public int Codigo { get; set; }
        public string CodigoDAV { get; set; }
        public int? CodigoTipoDocumento { get; set; }
        public DateTime? DataAtualizacao { get; set; }
        public DateTime? DataMarcadaEntrega { get; set; }
        public DateTime? DataPrevisaoEntrega { get; set; }
        public DateTime? DataValidade { get; set; }
        public double DescontoAcumulado { get; set; }
        public string DescricaoSituacao { get; set; }
        public string CodigoSituacaoVenda { get; set; }
        public string DescricaoTurnoEntrega { get; set; }
        public EnderecoContract EnderecoCobranca { get; set; }
        public EnderecoContract EnderecoEntrega { get; set; }
        public EnderecoContract EnderecoFaturamento { get; set; }
        public IList<EnderecoContract> Enderecos { get; set; }
        public bool EntregaPosterior { get; set; }
        public FilialContract Filial { get; set; }
        public string FinalidadeVenda { get; set; }
        public FormaPagamentoImpressaoContract FormaPagamento { get; set; }
        public string IdentificadorOrcamento { get; set; }
        public IList<TipoInconsistenciaContract> Inconsistencias { get; set; }
        public IndicadorContract Indicador { get; set; }
        public IList<ItemOrcamentoContract> ItensOrcamento { get; set; }
        /// <summary>
        /// The property has no setter. Each read calls AgruparItenPorAmbiente, which may return a
        /// list grouped on an earlier read.
        /// </summary>
        public IList<AmbienteImpressaoContract> Ambientes {
            get { return this.AgruparItenPorAmbiente(); }
        }
        public int? Numero { get; set; }
        public string ObservacaoNF { get; set; }
        public string ObservacaoOrcamento { get; set; }
        public ParcelamentoContract Parcelamento { get; set; }
        public IList<ParcelaContract> ParcelasFormaPagamento { get; set; }
        public string PedidoCompraCliente { get; set; }
        public double PercentualDesconto { get; set; }
        public double PercentualDescontoAcumulado { get; set; }
        public double PercentualSeguroEntrega { get; set; }
        public IList<ProfissionalContract> Profissionais { get; set; }
        public bool RequisitarFinalidadeVenda { get; set; }
        public SituacaoVenda? Situacao { get; set; }
        public bool SomenteLeitura { get; set; }
        public double SubTotal { get; set; }
        public TipoDocumentoContract TipoDocumento { get; set; }
        public string TipoFrete { get; set; }
        public string DescricaoTipoFrete { get; set; }
        public TransportadoraOrcamentoContract Transportadora { get; set; }

        /// <summary>
        /// TipoOperacao and TipoOperacaoDescricao are declared against TPO.Oid and TPO.Descricao,
        /// and TPO is also a property here, so the same data can appear both flat and nested.
        /// </summary>
        [Map("TPO.Oid")]
        public int TipoOperacao { get; set; }
        [Map("TPO.Descricao")]
        public string TipoOperacaoDescricao { get; set; }
        public TipoOperacaoContract TPO { get; set; }

        public string TipoSaida { get; set; }
        public TurnosEntrega? TurnoEntrega { get; set; }
        public bool UtilizaPlanoPagamento { get; set; }
        public bool Valido { get; set; }
        public double ValorAcrescimoFinanceiro { get; set; }
        public double ValorDescontoMercadorias { get; set; }
        public double ValorSomaDescontos { get; set; }
        public double ValorDesconto { get; set; }
        public double ValorDespesasInclusas { get; set; }
        public double ValorFrete { get; set; }
        public double ValorIPI { get; set; }
        public double ValorSeguroEntrega { get; set; }
        public double ValorSubstituicao { get; set; }
        public double ValorTotal { get; set; }
        public double ValorTotalMercadorias { get; set; }
        public double ValorTotalMercadoriasNacionais { get; set; }
        public double ValorTotalMercadoriasImportadas { get; set; }
        public double ValorTotalPendencias { get; set; }
        public double PercentualDescontoSobreMercadoriasNacionais { get; set; }
        public double PercentualDescontoSobreMercadoriasImportadas { get; set; }
        public double ValorDescontoSobreMercadoriasNacionais { get; set; }
        public double ValorDescontoSobreMercadoriasImportadas { get; set; }
        public short TipoTratamentoDesconto { get; set; }

        public bool VendaComAutorizado { get; set; }
        public VendedorContract Vendedor { get; set; }
        public TiposOrcamento TipoOrcamento { get; set; }

        public virtual string CodigoFilialDestino { get; set; }

	    public double PesoTotal
	    {
            // The weight is recomputed on every read, unlike the groupings. For example, items
            // weighing 1.5 and 2.0 give 3.5, and a null item list gives 0 instead of throwing.
            get { return ItensOrcamento != null ? ItensOrcamento.Sum(p => p.Peso) : 0; }
	    }
	    
        public string TipoOrcamentoDescricao
	    {
	        get { return EnumHelper.GetItemDescription(typeof (TiposOrcamento), TipoOrcamento.ToString()); }
	    }

        public IList<CentroCustoImpressaoContract> CentrosDeCusto
        {
            get { return this.AgruparItenPorCentroDeCusto(); }
        }

        #endregion

        #region Variaveis

        /// <summary>
        /// Both lists start as empty lists, and grouping always assigns a ToList result, so the
        /// Count checks in the grouping methods never meet null.
        /// </summary>
        private IList<AmbienteImpressaoContract> _itensPorAmbiente = new List<AmbienteImpressaoContract>();
        private IList<CentroCustoImpressaoContract> _itensPorCentroDeCusto = new List<CentroCustoImpressaoContract>();

        #endregion

        #region Metodos

        /// <summary>
        /// Groups items by Ambiente in the order each key first appears. Items in Sala, Cozinha,
        /// Sala give two groups: Sala with two items, then Cozinha with one. A null item list
        /// returns whatever is stored, and an empty item list stores an empty list, so grouping
        /// runs again on the next read.
        /// </summary>
        private IList<AmbienteImpressaoContract> AgruparItenPorAmbiente()
        {
            if (this.ItensOrcamento == null)
                return this._itensPorAmbiente;

            // Once a non-empty grouping is stored, it is returned unchanged, even if
            // ItensOrcamento has since been replaced or edited.
            if (this.ItensOrcamento != null && this._itensPorAmbiente.Count > 0)
                return this._itensPorAmbiente;

            // Each group's items are copied into their own list. Items with a null Ambiente, where
            // its type allows null, fall into one group whose Nome is null.
            this._itensPorAmbiente = this.ItensOrcamento
                .GroupBy(i => i.Ambiente)
                .Select(g => new AmbienteImpressaoContract
                {
                    Nome = g.Key,
                    Itens = g.ToList()
                }).ToList();

            if (this._itensPorAmbiente == null)
                this._itensPorAmbiente = new List<AmbienteImpressaoContract>();

            return this._itensPorAmbiente;
        }

        /// <summary>
        /// Follows the same steps as AgruparItenPorAmbiente, with NomeCentroCusto as the key and a
        /// separate stored list, so the two groupings are computed and reused independently.
        /// </summary>
        private IList<CentroCustoImpressaoContract> AgruparItenPorCentroDeCusto()
        {
            if (this.ItensOrcamento == null)
                return this._itensPorCentroDeCusto;

            if (this.ItensOrcamento != null && this._itensPorCentroDeCusto.Count > 0)
                return this._itensPorCentroDeCusto;

            this._itensPorCentroDeCusto = this.ItensOrcamento
                .GroupBy(i => i.NomeCentroCusto)
                .Select(g => new CentroCustoImpressaoContract
                {
                    NomeCentroCusto = g.Key,
                    Itens = g.ToList()
                }).ToList();

            if (this._itensPorCentroDeCusto == null)
                this._itensPorCentroDeCusto = new List<CentroCustoImpressaoContract>();

            return this._itensPorCentroDeCusto;
        }

        #endregion

    }
}
