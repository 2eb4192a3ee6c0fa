/*
 * Describes a load awaiting routing, flattened to one record per order and shipment. It carries
 * branch, route, seller, customer and delivery data, plus a nested delivery address and product
 * list. The properties marked JsonIgnore stay out of serialized payloads and are never filled from
 * incoming JSON.
 */
using GalraRo.Comum.JsonConverters;
using GalraRo.Core;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace GalraRo.Domain.Orcamento.Contracts.Integracao
{
    public class CargasAguardandoRoteirizacaoContract
    {
        /// <summary>
        /// CargaERP, NumeroPedido and Remessa are plain ints, so an absent value reads as 0 rather
        /// than null.
        /// </summary>
        public int CargaERP { get; set; }

        public int NumeroPedido { get; set; }
        public int Remessa { get; set; }

        public string Tpo { get; set; }
        public string CodigoFilialPedido { get; set; }
        public string NomeFilialPedido { get; set; }
        public string CodigoRoteiro { get; set; }
        public string DescricaoRoteiro { get; set; }
        public string CodigoFilialTransbordo { get; set; }
        public string CodigoVendedor { get; set; }
        public string NomeVendedor { get; set; }
        public DateTime DataPedido { get; set; }
        public int StatusIntegracao { get; set; }
        public int OidCliente { get; set; }
        public string CodigoFilialDestino { get; set; }
        public string CodigoFilialRetirada { get; set; }
        public string CodigoFilialTransferencia { get; set; }
        public int OidEnderecoEntrega { get; set; }

        public decimal FaturamentoDireto { get; set; }
        public string CodigoFilialEmissaoNF { get; set; }
        public string NomeCliente { get; set; }
        public string RazaoSocialCliente { get; set; }
        public string CpfCnpjCliente { get; set; }
        /// <summary>
        /// If the JSON has no matching key, this stays null, so readers must check before use.
        /// </summary>
        public DadosEnderecoEntregaIntegracaoCargaContract DadosEntrega { get; set; }
        /// <summary>
        /// This list is null, not empty, when no products were supplied.
        /// </summary>
        public IList<ProdutoPedidoCargaIntegracaoContract> ListaProdutos { get; set; }
        public string ModalidadeEntrega { get; set; }

        /// <summary>
        /// IdPontoRetirada and the three row and record counters below are excluded from JSON in
        /// both directions.
        /// </summary>
        [JsonIgnore]
        public int IdPontoRetirada { get; set; }
        [JsonIgnore]
        public int RowsCount { get; set; }
        [JsonIgnore]
        public long RowNumber { get; set; }
        [JsonIgnore]
        public long TotalRecords { get; set; }
    }
}
