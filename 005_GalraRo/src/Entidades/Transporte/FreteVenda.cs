using GalraRo.Repositorios.Transporte;
using GalraRo.Spring.Data;
using System;

namespace GalraRo.Entidades.Transporte
{
    /// <summary>
    /// Entidade para Frete de Venda.
    /// </summary>
    public class FreteVenda : DomainBaseRepository<FreteVenda, IFreteVendaRepository>
    {
        #region Properties

        /// <summary>
        /// Codigo da filial.
        /// </summary>
        public virtual string CodigoFilial { get; set; }

        /// <summary>
        /// Codigo da transportadora.
        /// </summary>
        public virtual string CodigoTransportadora { get; set; }

        /// <summary>
        /// Número de ordem da nota fiscal.
        /// </summary>
        public virtual int? NumeroOrdemNota { get; set; }

        /// <summary>
        /// Valor do frete.
        /// </summary>
        public virtual decimal? ValorFrete { get; set; }

        /// <summary>
        /// Número do frete.
        /// </summary>
        public virtual string NumeroFrete { get; set; }

        /// <summary>
        /// Data de entrega.
        /// </summary>
        public virtual DateTime DataEntrega { get; set; }

        /// <summary>
        /// Número de vendas.
        /// </summary>
        public virtual int? NumeroOrdemVenda { get; set; }

        /// <summary>
        /// Se integrou com pagamento.
        /// </summary>
        public virtual string IntPag { get; set; }
        #endregion
    }
}
