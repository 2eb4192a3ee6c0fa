using System.Collections.Generic;

namespace GalraRo.Domain.Orcamento.Contracts.Integracao
{
    /// <summary>
    /// A load made by the router: carrier, vehicle, driver and its orders.
    /// </summary>
    public class AtualizarCargaContract
    {
        public string CodigoTransportadora { get; set; }
        public string Placa { get; set; }
        public string NomeMotorista { get; set; }
        public int CargaRoteirizador { get; set; }
        public IList<OrcamentoCargaContract> Orcamentos { get; set; }
    }
}
