using GalraRo.Core;
using GalraRo.Core.Reflection;
using System.ComponentModel.DataAnnotations;

namespace GalraRo.Produto.Contratos.Estoque
{
    // objeto separado somente para nao mexer no modo como o estoque está sendo consultado atualmente.
    /// <summary>
    /// Representa um estoque em um ponto específico
    /// </summary>
    public class EstoqueContract
    {
        /// <summary>
        /// Código do produto
        /// </summary>
        public string Codigo { get; set; }

        /// <summary>
        /// Descrição do produto
        /// </summary>
        public string Descricao { get; set; }

        /// <summary>
        /// Código da Estoque do produto
        /// </summary>
        public string Filial { get; set; }

        /// <summary>
        /// Quantidade em pedidos de fornecedor
        /// </summary>
        public decimal PedidosFornecedor { get; set; }

        /// <summary>
        /// Quantidade na expedição (que não foi entregue)
        /// </summary>
        public decimal QtdeNaoEntregueExpedicao { get; set; }

        /// <summary>
        /// Quantidade total em estoque
        /// </summary>
        public decimal Quantidade { get; set; }

        /// <summary>
        /// Quantidade disponível no estoque
        /// </summary>
        public decimal QuantidadeDisponivel { get; set; }

        /// <summary>
        /// Quantidade disponível no lote
        /// </summary>
        public decimal QuantidadeDisponivelLote { get; set; }

        /// <summary>
        /// Quantidade em transito
        /// </summary>
        public decimal QuantidadeEmTransito { get; set; }

        /// <summary>
        /// Quantidade não entregue em expedição futura (Confirmação de Carregamento mas igual ou maior que hoje).
        /// </summary>
        public decimal QuantidadeNaoEntregueFutura { get; set; }

        /// <summary>
        /// Quantidade reservada do estoque
        /// </summary>
        public decimal QuantidadeReservado { get; set; }

        /// <summary>
        /// Quantidade do produto em transferência entre lojas que já foi faturada mas não chegou na loja destino
        /// </summary>
        public double QuantidadeRMA { get; set; }

        /// <summary>
        /// Percentual de estoque reservado
        /// </summary>
        public string R { get; set; }

        /// <summary>
        /// Percentual de giro de estoque
        /// </summary>
        public string T { get; set; }
    }

   
}
