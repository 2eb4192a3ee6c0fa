using System;
using GalraRo.Comum;
using GalraRo.Core.Enums;
using GalraRo.Entidades.Comum;
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;
using GalraRo.Venda;
using Newtonsoft.Json;

namespace GalraRo.Entidades.Venda.Orcamento
{
    /// <summary>
    /// Classe de representação do Domain contendo a listagem de Orçamento
    /// Implementa a desserialização dos dados retornados pela API do PASSE.NET
    /// </summary>
    public class OrcamentoLista : DomainBase<OrcamentoLista, IOrcamentoRepository, IOrcamentoRules>
    {
        /// <summary>
        /// data do pedido
        /// </summary>
        [JsonProperty("dtpedido")]
        public DateTime DataPedido { get; set; }

        /// <summary>
        /// Data da validade do pedido
        /// </summary>
        public DateTime? DataValidade { get; set; }

        /// <summary>
        /// Data da previsão de entrega do pedido
        /// </summary>
        public DateTime? DataPrevisaoEntrega { get; set; }

        /// <summary>
        /// descrição da venda
        /// </summary>
        [JsonProperty("descricaositven")]
        public string DescricaoSituacaoVenda { get; set; }

        /// <summary>
        /// Descrição da forma de pagamento
        /// </summary>
        public string DescricaoFormaPagamento { get; set; }

        /// <summary>
        /// Flag que identifica se o pedido possui entrega expressa
        /// </summary>
        [JsonProperty("entregaexpressa")]
        public int? EntregaExpressa { get; set; }

        /// <summary>
        /// código da filial
        /// </summary>
        [JsonProperty("filial")]
        public string Filial { get; set; }

        /// <summary>
        /// justificativa alterar
        /// </summary>
        [JsonProperty("justificativaalterar")]
        public string JustificativaAlterar { get; set; }

        /// <summary>
        /// justificativa duplicar
        /// </summary>
        [JsonProperty("justificativaduplicar")]
        public string JustificativaDuplicar { get; set; }

        /// <summary>
        /// número do pedido
        /// </summary>
        [JsonProperty("numped")]
        public int NumeroPedido { get; set; }

        /// <summary>
        /// Dado retornado pela query. Contabiliza a quantidade de lotes que o pedido possui
        /// </summary>
        [JsonProperty("oidtpo")]
        public int OidTpO { get; set; }

        /// <summary>
        /// indica se é possível alterar
        /// </summary>
        [JsonProperty("permitealterar")]
        public bool PermiteAlterar { get; set; }

        /// <summary>
        /// indica se é possível duplicar
        /// </summary>
        [JsonProperty("permiteduplicar")]
        public bool PermiteDuplicar { get; set; }

        /// <summary>
        /// Define se é permitido imprimir
        /// </summary>
        public bool PermiteImprimir
        {
            get
            {
                // Printing is blocked only when a parameter is set to "S" and the sale is in the
                // matching situation; with both parameters off, or with SituacaoVenda null,
                // printing is always allowed.
                return !(Parametro.Igual("BLOQUEAR_IMPRESSAO_ORCAMENTO_AGUARDANDO_LIBERACAO", "S") && SituacaoVenda == GalraRo.Comum.SituacaoVenda.AguardandoLiberacao)
                    && !(Parametro.Igual("BLOQUEAR_IMPRESSAO_ORCAMENTO_PENDENTE", "S") && SituacaoVenda == GalraRo.Comum.SituacaoVenda.Pendente);
            }
        }

        /// <summary>
        /// Razão Social del Cliente
        /// </summary>
        [JsonProperty("razaocli")]
        public string RazaoSocialCliente { get; set; }

        /// <summary>
        /// Situação de montagem da Venda
        /// </summary>
        [JsonProperty("sitmon")]
        public string SituacaoMontagem { get; set; }

        /// <summary>
        /// Situacao da venda
        /// </summary>
        [JsonProperty("sitven")]
        public GalraRo.Comum.SituacaoVenda? SituacaoVenda { get; set; }

        /// <summary>
        /// código da situação da venda
        /// </summary>
        public string CodigoSituacaoVenda 
        {
            // Empty string, not null, when the situation is unknown, so callers can compare or
            // display it without a null check.
            get { return SituacaoVenda.HasValue ? EnumHelper.GetItemValue(SituacaoVenda.Value) : string.Empty; }
        }
        
        /// <summary>
        /// Se o pedido tem conjunto
        /// </summary>
        [JsonProperty("temconjunto")]
        public int? TemConjunto { get; set; }

        /// <summary>
        /// Valor do pedido
        /// </summary>
        [JsonProperty("valped")]
        public decimal ValorPedido { get; set; }

        /// <summary>
        /// código do vendedor
        /// </summary>
        [JsonProperty("vendedo")]
        public string Vendedor { get; set; }

        /// <summary>
        /// Registro Tipo Orçamento
        /// </summary>
        [JsonProperty("TipoOrcamento")]
        public TiposOrcamento TipoOrcamento { get; set; }

        /// <summary>
        /// Markup Real Total
        /// </summary>
        [JsonProperty("MarkupRealTotal")]
        public decimal MarkupRealTotal { get; set; }

        /// <summary>
        /// Listagem de pedidos de compra
        /// </summary>
        [JsonProperty("ListaPedidosCompra")]
        public string ListaPedidosCompra{ get; set;}

        /// <summary>
        /// Data de Atualização
        /// </summary>
        public DateTime DataAtualizacao { get; set; }

        /// <summary>
        /// Quantidade de itens no orçamento
        /// </summary>
        public int QtdeProdutos { get; set; }

        /// <summary>
        /// Indica se atendeu o pedido
        /// </summary>
        public bool PedidoAtendido { get; set; }

        /// <summary>
        /// Tipo de Pendência
        /// </summary>
        public string TipoPendencia { get; set; }
    }
}
