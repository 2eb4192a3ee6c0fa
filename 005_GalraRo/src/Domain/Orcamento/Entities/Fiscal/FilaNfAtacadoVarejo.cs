/*
 * Persistent queue row that ties a pedido number and a load number to a filial, a timestamp, a
 * user, an entry order number and an integer Status. DataHora is a non-nullable DateTime, so an
 * unset value reads as DateTime.MinValue. No behaviour is declared beyond the repository base.
 */
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Fiscal;
using GalraRo.Spring.Data;
using System;

namespace GalraRo.Domain.Orcamento.Entities.Fiscal
{
    public class FilaNfAtacadoVarejo : DomainBaseRepository<FilaNfAtacadoVarejo, IFilaNfAtacadoVarejoRepository>
    {
        #region Propriedades

        public virtual int Id { get; set; }
        public virtual int NumeroPedido { get; set; }
        public virtual int NumeroCarga { get; set; }
        public virtual string CodigoFilial { get; set; }
        public virtual DateTime DataHora { get; set; }
        public virtual int OidUsuario { get; set; }
        public virtual int NumOrdEntrada { get; set; }
        public virtual int Status { get; set; }
        #endregion

        #region Métodos Síncronos
        #endregion

        #region Métodos Assíncronos
        #endregion

        #region Métodos Privados
        #endregion
    }
}
