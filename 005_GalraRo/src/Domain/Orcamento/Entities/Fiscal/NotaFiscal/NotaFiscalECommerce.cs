/*
 * Persistent record that ties a pedido number to an order number. It holds an integer Cancelado
 * marker, two nullable delivery-status integers, a nullable delivery date and a teste reference to
 * another record of the same type. No behaviour is declared beyond the repository base.
 */
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Fiscal.NotaFiscal;
using GalraRo.Spring.Data;

namespace GalraRo.Domain.Orcamento.Entities.Fiscal.NotaFiscal
{
    public class NotaFiscalECommerce : DomainBaseRepository<NotaFiscalECommerce, INotaFiscalECommerceRepository>
    {
        #region Propriedades

        public virtual int Id { get; set; }
        public virtual int NumeroPedido { get; set; }
        public virtual int NumeroOrdem { get; set; }
        public virtual int Cancelado { get; set; }
        public virtual int? StatusEntrega { get; set; }
        public virtual int? StatusEntregaSite { get; set; }
        public virtual System.DateTime? DataEntrega { get; set; }

        public virtual NotaFiscalECommerce teste { get; set; }
        #endregion

        #region Métodos Síncronos
        #endregion

        #region Métodos Assíncronos
        #endregion

        #region Métodos Privados
        #endregion
    }
}
