namespace GalraRo.Cliente.Contratos
{
    using Core;
    using System.Collections.Generic;

    /// <summary>
    /// Result of a credit-print check: a pending flag and a list of permission strings.
    /// </summary>
    public class ValidarImpressaoCredito : ContractBase
    {
        #region Properties

        public bool Pendente { get; set; }
        public IList<string> Permissoes { get; set; }

        #endregion Properties
    }
}
