/*
 * Customer order data mapped to short JSON field names; dates stay as strings and the undelivered
 * quantity is a double.
 */
using GalraRo.Repositorios.Produto;
using GalraRo.Spring.Data;
using Newtonsoft.Json;
using System;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace GalraRo.Entidades.Comum
{
    /// <summary>
    /// Uses the product repository and rules as its type arguments, and its properties are not
    /// virtual, unlike the repository-backed entities here.
    /// </summary>
    public class PedidoCliente : DomainBase<PedidoCliente, IProdutoRepository, Regras.Produto.IProdutoRules>
    {

        #region Getters/Setters

            /// <summary>
            /// Each JsonProperty gives the JSON key that Newtonsoft.Json reads and writes for the
            /// property below.
            /// </summary>
            [JsonProperty("codclie")]
            public int CodigoCliente { get; set; }

            [JsonProperty("dtpedido")]
            public string DataPedido { get; set; }

            [JsonProperty("dtprevent")]
            public string DataPrevisaoEntrega { get; set; }

            [JsonProperty("filial")]
            public string Filial { get; set; }

            [JsonProperty("filialretirada")]
            public string FilialRetirada { get; set; }

            [JsonProperty("nome")]
            public string Nome { get; set; }

            [JsonProperty("numped")]
            public int NumeroPedido { get; set; }

            [JsonProperty("naoentr")]
            public Double QuantidadeNaoEntregue { get; set; }

            [JsonProperty("razaocli")]
            public string RazaoSocialCliente { get; set; }

            [JsonProperty("sitven")]
            public string Situacao { get; set; }

            [JsonProperty("vendedor")]
            public string Vendedor { get; set; }

        #endregion

    }
}
