/*
 * Holds one row of a quote list: dates, seller, branch, customer name, situation, order value and
 * flags saying whether the order may be altered, duplicated or printed. Every member is a plain
 * settable property except EntregaExpressaDescricao, which turns the nullable EntregaExpressa code
 * into display text on each read. Money fields here are decimal, unlike the double totals of
 * OrcamentoContract.
 */
using System;
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Core.Serialization;

namespace GalraRo.Venda.Contratos.Orcamento
{
    public class OrcamentoListaContract : ContractBase
    {
        public DateTime DataPedido { get; set; }
        public DateTime? DataValidade { get; set; }
        public DateTime? DataPrevisaoEntrega { get; set; }
        public string DescricaoFormaPagamento { get; set; }
        public string DescricaoSituacaoVenda { get; set; }
        public int? EntregaExpressa { get; set; }
        public string EntregaExpressaDescricao
        {
            get { 
                // Only the exact value 1 yields "Sim". Null, 0 or any other number, such as 2,
                // yields "Não".
                if (EntregaExpressa == 1)
                    return "Sim";

                return "Não";
            }
        }
        public string Filial { get; set; }
        public string JustificativaAlterar { get; set; }
        public string JustificativaDuplicar { get; set; }
        public int NumeroPedido { get; set; }
        public int OidTpO { get; set; }
        public bool PermiteAlterar { get; set; }
        public bool PermiteDuplicar { get; set; }
        public bool PermiteImprimir { get; set; }
        public string RazaoSocialCliente { get; set; }
        public bool selecionado { get; set; }
        public string SituacaoMontagem { get; set; }
        public string CodigoSituacaoVenda { get; set; }
        public int? TemConjunto { get; set; }
        public decimal ValorPedido { get; set; }
        public string Vendedor { get; set; }
        public string TipoOrcamento { get; set; }
        public decimal MarkupRealTotal { get; set; }
        public string ListaPedidosCompra { get; set; }
        public DateTime DataAtualizacao { get; set; }
        public int QtdeProdutos { get; set; }
        public bool PedidoAtendido { get; set; }

        [SwaggerExclude]
        public string TipoPendencia { get; set; }
    }
}
