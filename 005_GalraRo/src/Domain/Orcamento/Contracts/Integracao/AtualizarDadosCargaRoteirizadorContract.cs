using System.Collections.Generic;

namespace GalraRo.Domain.Orcamento.Contracts.Integracao
{
    /// <summary>
    /// Router data to update on the orders of existing loads.
    /// </summary>
    public class AtualizarDadosCargaRoteirizadorContract
    {
        public IList<OrcamentoCargaContract> Orcamentos { get; set; }
    }
}
