using GalraRo.Core;
using GalraRo.Comum;
using System;
using System.ComponentModel.DataAnnotations;
using GalraRo.Core.Enums;
using Newtonsoft.Json.Linq;
using GalraRo.Comum.Contratos;

namespace GalraRo.Produto.Contratos
{
    /// <summary>
    /// Reservation of a product tied to a customer order and branch, with deposit and reserved
    /// quantities.
    /// </summary>
    public class ReservaProdutoContract : GalraRo.Core.ContractBase
    {
        /// <summary>
        /// /// Código na Tabela ReservaProdutoContract
        /// </summary>
        public int CodigoCliente { get; set; }

        /// <summary>
        /// /// Código na Tabela ReservaProdutoContract
        /// </summary>
        public string CodigoFilial { get; set; }

        /// <summary>
        /// /// Código na Tabela ReservaProdutoContract
        /// </summary>
        public string CodigoFilialRetirada { get; set; }

        public DateTime? Data { get; set; }

        public DateTime? DataPedido { get; set; }

        /// <summary>
        /// /// Código na Tabela ReservaProdutoContract
        /// </summary>
        public string FilialTransferencia { get; set; }

        public string NomeCliente { get; set; }

        public string NomeVendedor { get; set; }

        /// <summary>
        /// /// Código na Tabela ReservaProdutoContract
        /// </summary>
        public int NumeroPedido { get; set; }

        /// <summary>
        /// Quantity in the deposit, kept apart from QuantidadeReservada.
        /// </summary>
        public double QuantidadeDeposito { get; set; }

        /// <summary>
        /// Reserved amount, in the same unit as QuantidadeDeposito.
        /// </summary>
        public double QuantidadeReservada { get; set; }

        /// <summary>
        /// Código na tabela SituacaoVendaContract
        /// </summary>
        public string SituacaoVenda { get; set; }
    }

}
