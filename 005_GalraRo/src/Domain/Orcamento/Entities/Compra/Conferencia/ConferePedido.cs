/*
 * Persistent header of a checking list, identified by NumeroLista, with a date, a filial code, an
 * observation and nullable EmUso and Situacao integers. Its Listas collection holds
 * ConferePedidoLista entries, which also carry a NumeroLista field as part of their own identity.
 */
using System;
using System.Collections.Generic;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Compra.Conferencia;
using GalraRo.Entidades.Compra;
using GalraRo.Entidades.Fiscal.NotaFiscal.Entrada;
using GalraRo.Entidades.Produto;
using GalraRo.Spring.Data;

namespace GalraRo.Domain.Orcamento.Entities.Compra.Conferencia
{
    public class ConferePedido : DomainBaseRepository<ConferePedido, IConferePedidoRepository>
    {
        #region Propriedades

        public virtual int NumeroLista { get; set; }
        public virtual DateTime? Data { get; set; }
        public virtual int? EmUso { get; set; }
        public virtual string CodigoFilial { get; set; }
        public virtual string Observacao { get; set; }
        public virtual int? Situacao { get; set; }
        public virtual IList<ConferePedidoLista> Listas { get; set; }
        #endregion

        #region Métodos Síncronos
        #endregion

        #region Métodos Assíncronos
        #endregion

        #region Métodos Privados
        #endregion
    }
}
