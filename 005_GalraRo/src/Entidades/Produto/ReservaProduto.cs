/*
 * Carries one product reservation tied to an order: client, branch, pickup and transfer branches,
 * dates, order number, seller, quantities and order situation as text. Data binds JSON "dtprevent"
 * and DataPedido binds "dtpedido". QuantidadeDeposito has no JsonProperty, so it binds under its
 * own name.
 */
using Newtonsoft.Json;
using GalraRo.Repositorios.Produto;
using GalraRo.Regras.Produto;
using GalraRo.Spring.Data;
using GalraRo.Core;
using GalraRo.Comum;
using System;

namespace GalraRo.Entidades.Produto
{
    public class ReservaProduto : DomainBase<ReservaProduto, IProdutoRepository, IProdutoRules>
    {
        [JsonProperty("codclie")]
        public int CodigoCliente { get; set; }
        [JsonProperty("filial")]
        public String CodigoFilial { get; set; }
        [JsonProperty("filialRetirada")]
        public String CodigoFilialRetirada { get; set; }
        [JsonProperty("dtprevent")]
        public DateTime? Data { get; set; }
        [JsonProperty("dtpedido")]
        public DateTime? DataPedido { get; set; }
        [JsonProperty("filialTransferencia")]
        public String FilialTransferencia { get; set; }
        [JsonProperty("nomecliente")]
        public string NomeCliente { get; set; }
        [JsonProperty("nomevendedor")]
        public string NomeVendedor { get; set; }
        [JsonProperty("numped")]
        public int NumeroPedido { get; set; }
        public double QuantidadeDeposito { get; set; }
        [JsonProperty("quantreservada")]
        public double QuantidadeReservada { get; set; }
        [JsonProperty("situacaoPedido")]
        public string SituacaoVenda { get; set; }
 
    }
}
