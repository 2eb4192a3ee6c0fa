using System;
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;
using Newtonsoft.Json;

namespace GalraRo.Entidades.Venda.Orcamento
{
    /// <summary>
    /// Classe de representação de metadados de um orçamento com situação "em aberto"
    /// Nesta situação o orçamento pode estar em várias situações de venda, como: "Pendente",
    /// "Aguardando redigitação" e "Aguardando Liberação".
    /// </summary>
    public class OrcamentoAberto : DomainBase<OrcamentoAberto, IOrcamentoRepository, IOrcamentoRules>
    {
        /// <summary>
        /// codigo do vendedor
        /// </summary>
        [JsonProperty("ccodvend")]
        public string CodigoVendedor { get; set; }

        /// <summary>
        /// data do pedido
        /// </summary>
        [JsonProperty("cdtpedido")]
        public DateTime DataPedido { get; set; }

        /// <summary>
        /// codigo da filial
        /// </summary>
        [JsonProperty("filial")]
        public string Filial { get; set; }

        /// <summary>
        /// nome do vendedor
        /// </summary>
        [JsonProperty("cnome")]
        public string NomeVendedor { get; set; }

        /// <summary>
        /// cod do pedido
        /// </summary>
        [JsonProperty("cnumped")]
        public int NumeroPedido { get; set; }

        /// <summary>
        /// Valor do pedido
        /// </summary>
        [JsonProperty("cvalped")]
        public decimal ValorPedido { get; set; }
    }
}
