/*
 * Persistent log entry for a pedido integration operation. It links the NumeroPedidoECommerce
 * string to the integer NumeroPedido and records a nullable date, a platform id, the operation, a
 * status, the station and the UsuarioWS value as plain data. It declares no behaviour, so saving
 * and lookups come from its repository base.
 */
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Comum;
using GalraRo.Spring.Data;
using System;

namespace GalraRo.Domain.Orcamento.Entities.Comum
{
    public class MuLogIntegracaoPedido : DomainBaseRepository<MuLogIntegracaoPedido, IMuLogIntegracaoPedidoRepository>
    {
        #region Propriedades

        public virtual int Id { get; set; }
        public virtual string NumeroPedidoECommerce { get; set; }
        public virtual int NumeroPedido { get; set; }
        public virtual DateTime? Data { get; set; }
        public virtual int? OidPlataforma { get; set; }
        public virtual string Operacao { get; set; }
        public virtual string Status { get; set; }
        public virtual string Estacao { get; set; }
        public virtual string UsuarioWS { get; set; }
        #endregion

        #region Métodos Síncronos
        #endregion

        #region Métodos Assíncronos
        #endregion

        #region Métodos Privados
        #endregion
    }
}
