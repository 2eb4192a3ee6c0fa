/*
 * Holds a purchase order's status code, branch, approved value and linked Item, and switches it
 * between two status codes. The two methods differ only in the code they write to Situacao.
 * Neither method calls SaveOrUpdate.
 */
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Compra;
using GalraRo.Spring.Data;
using System;

namespace GalraRo.Entidades.Compra
{
    public class OrdemCompra : DomainBaseRepository<OrdemCompra, IOrdemCompraRepository>
    {
        #region [ Props ]

        public virtual Int32 Oid
        {
            get;
            set;
        }

        public virtual Int32 Situacao
        {
            get;
            set;
        }

        public virtual Int32 Filial
        {
            get;
            set;
        }

        public virtual Decimal ValorAprovado
        {
            get;
            set;
        }

        public virtual Item Item
        {
            get;
            set;
        }

        #endregion

        #region [ Métodos ]

        /// <summary>
        /// Item must be non-null, because its AtualizadoPor and AtualizadoEm are stamped with the
        /// user and the local clock. 23134 is the same code that StatusDoItem.AprovarOrdemCompra
        /// writes to Status.
        /// </summary>
        public virtual void AprovarOrdemCompra(Decimal valorAprovado, Int32 usuarioId)
        {
            Situacao = 23134;
            ValorAprovado = valorAprovado;
            Item.AtualizadoPor = usuarioId;
            Item.AtualizadoEm = DateTime.Now;
        }

        public virtual void NaoAprovarOrdemCompra (Decimal valorAprovado, Int32 usuarioId)
        {
            Situacao = 30822;
            ValorAprovado = valorAprovado;
            Item.AtualizadoPor = usuarioId;
            Item.AtualizadoEm = DateTime.Now;
        }

        #endregion
    }
}
