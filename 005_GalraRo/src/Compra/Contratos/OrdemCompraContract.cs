using System;
using GalraRo.Comum.Contratos;
using GalraRo.Core;

namespace GalraRo.Compra.Contratos
{
    /// <summary>
    /// The nullable fields let a row leave the approval and order data blank.
    /// </summary>
    public class OrdemCompraContract : ContractBase
    {
        /// <summary>
        /// Visto
        /// </summary>
        public int? Visto { get; set; }

        /// <summary>
        /// Aprovação
        /// </summary>
        public int? Aprovacao { get; set; }

        /// <summary>
        /// Código da Ordem de Compra
        /// </summary>
        public int? OIDOrdemCompra { get; set; }

        /// <summary>
        /// Numero da Ordem de Compra
        /// </summary>
        public string NumeroOrdemCompra { get; set; }

        /// <summary>
        /// Observações da Ordem de compra
        /// </summary>
        public string ObservacaoOrdemCompra { get; set; }

        /// <summary>
        /// Valor da Ordem de Compra
        /// </summary>
        public decimal? ValorOrdemCompra { get; set; }
        
        /// <summary>
        /// Código do solicitante Ordem compra
        /// </summary>
        public string SolicitanteOrdemCompra { get; set; }
        
        /// <summary>
        /// Data da Ordem de Compra
        /// </summary>
        public DateTime? DataOrdemCompra { get; set; }

        /// <summary>
        /// Código do Fornecedor da Ordem de Compra
        /// </summary>
        public string FornecedorOrdemCompra { get; set; }

        /// <summary>
        /// Código da Filial da Ordem de Compra
        /// </summary>
        public string FilialOrdemCompra { get; set; }

        /// <summary>
        /// Data de faturamento da Ordem de compra
        /// </summary>
        public DateTime? DataFaturamentoOrdemCompra { get; set; }

        /// <summary>
        /// Responsavel da Ordem de Compra
        /// </summary>
        public string ResponsavelOrdemCompra { get; set; }
    }
}
