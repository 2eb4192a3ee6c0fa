/*
 * Persistent entity with a load capacity, a Roteiro string and an EncaixePermitido amount, keyed
 * by IDCapacidadeCarga. It declares no behaviour of its own. Saving and rule checks come from the
 * DomainBase it extends with its repository and rules interfaces.
 */
using GalraRo.Domain.Orcamento.Interfaces.Repositories.CapacidadeCarga;
using GalraRo.Domain.Orcamento.Interfaces.Rules.CapacidadeCarga;
using GalraRo.Spring.Data;

namespace GalraRo.Domain.Orcamento.Entities.CapacidadeCarga
{
    public class CapacidadeCarga : DomainBase<
        CapacidadeCarga,
        ICapacidadeCargaRepository,
        ICapacidadeCargaRules>
    {
        #region Propriedades

        public virtual int IDCapacidadeCarga { get; set; }
        public virtual int CapacidadeDaCarga { get; set; }
        public virtual string Roteiro { get; set; }
        public virtual int EncaixePermitido { get; set; }
        #endregion

        #region Métodos Síncronos
        #endregion

        #region Métodos Assíncronos
        #endregion

        #region Métodos Privados
        #endregion
    }
}
