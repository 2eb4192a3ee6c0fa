/*
 * Groups a client's credit documents with an available total, a permission flag and a password
 * field.
 */
namespace GalraRo.Cliente.Contratos
{
    using Core;
    using System.Collections.Generic;

    public class CreditosClienteContract : ContractBase
    {
        #region Properties

        public IList<CreditoContract> Documentos { get; set; }
        /// <summary>
        /// A double, while each CreditoContract holds decimals; this type does not compute the
        /// total from Documentos.
        /// </summary>
        public double TotalDisponivel { get; set; }
        public bool Permitido { get; set; }
        public string Senha { get; set; }

        #endregion Properties
    }
}
