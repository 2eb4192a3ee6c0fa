/*
 * Budget search filters added to the standard search fields: customer, branch, seller and
 * logged-in seller, a date range, order numbers, password, situation and type. Situacao and
 * TipoOrcamento are plain strings, not enums.
 */
using GalraRo.Comum.Contratos;
using System;

namespace GalraRo.Venda.Contratos.Orcamento
{
    public class FiltrosPesquisarOrcamentoContract : PesquisaPadraoContract
    {
        public int? CodigoCliente { get; set; }
        public string CodigoFilial { get; set; }
        public string CodigoVendedor { get; set; }
        public string CodigoVendedorLogado { get; set; }
        public DateTime? DataFinal { get; set; }
        public DateTime? DataInicial { get; set; }
        public int? NumeroPedido { get; set; }
        public string NumeroPedidoCompra { get; set; }
        public string Senha { get; set; }
        public string Situacao { get; set; }
        public string TipoOrcamento { get; set; }
    }
}
