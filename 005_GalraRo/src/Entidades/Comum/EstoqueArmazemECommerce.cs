/*
 * Stock quantity of one product code in one warehouse, with the time it was sent, stored for
 * e-commerce through its repository.
 */
using GalraRo.Entidades.Venda;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;
using Spring.Data;
using System;

namespace GalraRo.Entidades.Comum
{
    public class EstoqueArmazemECommerce : DomainBaseRepository<EstoqueArmazemECommerce, IEstoqueArmazemECommerceRepository>
    {
        #region Propriedades

        public virtual int Id { get; set; }
        public virtual int OidArmazem { get; set; }
        public virtual string CodigoProduto { get; set; }
        /// <summary>
        /// Quantity is a decimal, so fractional amounts are kept.
        /// </summary>
        public virtual decimal Quantidade { get; set; }
        public virtual DateTime DataEnvio { get; set; }

        #endregion


    }
}
