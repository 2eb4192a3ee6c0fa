using GalraRo.Core;
using System;


namespace GalraRo.Produto.Contratos.Estoque
{
    /// <summary>
    /// Representa um estoque de um produto em um ponto específico
    /// </summary>
    [Serializable]
    public class EstoqueFilialBasicoContract
    {
        /// <summary>
        /// Código da filial
        /// </summary>
        public virtual string CodigoFilial { get; set; }

        /// <summary>
        /// Quantidade do produto na filial
        /// </summary>
        public virtual double Quantidade { get; set; }

        /// <summary>
        /// Quantidade reservada do produto na filial
        /// </summary>
        public virtual double QuantidadeReservada { get; set; }

        /// <summary>
        /// Quantidade pedida do produto na filial
        /// </summary>
        public virtual double QuantidadePedida { get; set; }

        /// <summary>
        /// Quantidade disponível do produto na filial
        /// </summary>
        public virtual double QuantidadeDisponivel { get; set; }

        /// <summary>
        /// Quantidade de diferença em relação a filial do cliente ou filial do item selecionado
        /// </summary>
        public virtual double? QuantidadeDiferenca { get; set; }


        /// <summary>
        /// Quantity on supplier orders for this branch, separate from QuantidadePedida.
        /// </summary>
        public virtual double QuantidadePedidoFornecedor { get; set; }
    }
}
