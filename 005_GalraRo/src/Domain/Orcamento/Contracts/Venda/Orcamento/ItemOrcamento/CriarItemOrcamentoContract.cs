/*
 * Input for adding an item to a budget: product code, quantity, price, availability, delivery
 * dates, branches, load, billing and delivery options, plus optional made-to-order and paint
 * colour details.
 */
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Core.Reflection;
using GalraRo.Produto.Contratos;
using GalraRo.Venda;
using System;

namespace GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.ItemOrcamento
{
    public class CriarItemOrcamentoContract : ContractBase
    {
        /// <summary>
        /// A nullable enum, so null leaves the repeated-product action unset.
        /// </summary>
        public AcaoProdutoRepetido? AcaoProdutoRepetido { get; set; }

        public string Ambiente { get; set; }

        public string Codigo { get; set; }

        /// <summary>
        /// Map pairs this int with the nested path Disponibilidade.Codigo.
        /// </summary>
        [Map("Disponibilidade.Codigo")]
        public int CodigoDisponibilidade { get; set; }

        public DateTime? DataMarcadaEntrega { get; set; }

        public DateTime? DataPrevisaoEntrega { get; set; }

        public string CodigoFilialRetirada { get; set; }

        public string CodigotFilialTransferencia { get; set; }

        public string Carga { get; set; }

        /// <summary>
        /// Map pairs Preco with the name PrecoCalculado.
        /// </summary>
        [Map("PrecoCalculado")]
        public double Preco { get; set; }

        public double Quantidade { get; set; }

        public string TipoEntregaPedido { get; set; }
                
        public TiposFaturamentoItemOrcamento? TipoFaturamento { get; set; }

        public TurnosEntrega? TurnoEntrega { get; set; }

        public EncomendaItemOrcamentoContract Encomenda { get; set; }

        public CorProdutoContract CorTinta { get; set; }

        /// <summary>
        /// Nullable&lt;int&gt; is the same as int?, so null means no value was given.
        /// </summary>
        public Nullable<int> ModalidadeEntrega { get; set; }

        public Nullable<int> PontoRetirada { get; set; }
    }

    /// <summary>
    /// ComprarQuantidadeTotal is a nullable bool, so it has three states: true, false and unset.
    /// </summary>
    public class EncomendaItemOrcamentoContract : ContractBase
    {

        public bool? ComprarQuantidadeTotal { get; set; }
    }
}
