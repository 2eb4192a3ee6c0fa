/*
 * Persistent record that pairs a purchase-order item with a note item. It keeps both sides as raw
 * numbers and codes (NumeroOrdemNota and ItemNota, NumeroPedidoCompra and ItemPedido) and also as
 * navigation references to ItemNotaFiscalEntrada and ItemPedidoCompra. Quantities, prices and
 * costs from the note and from the order sit side by side. No behaviour is declared, and
 * ItemPedidoCompra's AtendePedidoCompra list holds rows of this type.
 */
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Compra;
using GalraRo.Entidades.Fiscal.NotaFiscal.Entrada;
using GalraRo.Spring.Data;
using System;

namespace GalraRo.Domain.Orcamento.Entities.Compra
{
    public class AtendePedidoCompra : DomainBaseRepository<AtendePedidoCompra, IAtendePedidoCompraRepository>
    {
        #region Propriedades

        public virtual int Oid { get; set; }
        public virtual int? Tipo { get; set; }
        public virtual int? NumeroOrdemNota { get; set; }
        public virtual string ItemNota { get; set; }

        /// <summary>
        /// Navigation reference kept next to the raw NumeroOrdemNota and ItemNota fields above; the
        /// two are set independently, since nothing here ties them together.
        /// </summary>
        public virtual ItemNotaFiscalEntrada ItemNotaFiscalEntrada { get; set; }

        public virtual int? NumeroPedidoCompra { get; set; }
        public virtual string ItemPedido { get; set; }

        public virtual ItemPedidoCompra ItemPedidoCompra { get; set; }

        public virtual string CodigoProduto { get; set; }
        public virtual string Unidade { get; set; }
        public virtual string Ocorrencia { get; set; }
        public virtual string CodigoSenha { get; set; }
        public virtual DateTime? Processado { get; set; }
        /// <summary>
        /// Every note and order pair from here on is nullable, so a row can carry values for one
        /// side while the other side stays null.
        /// </summary>
        public virtual decimal? QuantidadeNota { get; set; }
        public virtual decimal? QuantidadePedido { get; set; }
        public virtual decimal? PrecoNota { get; set; }
        public virtual decimal? PrecoPedido { get; set; }
        public virtual decimal? CustoNota { get; set; }
        public virtual decimal? CustoPedido { get; set; }
        #endregion

        #region Métodos Síncronos
        #endregion

        #region Métodos Assíncronos
        #endregion

        #region Métodos Privados
        #endregion
    }
}
