using System.Collections.Generic;

namespace GalraRo.Domain.Orcamento.Contracts.Integracao
{
    /// <summary>
    /// An order (its number) and its items in a load, with the router's destination and delivery order.
    /// </summary>
    public class OrcamentoCargaContract
    {
        public int Orcamento { get; set; }
        public IList<ItemOrcamentoCargaContract> Itens { get; set; }
        public string DestinoRoteirizador { get; set; }
        public int? OrdemEntrega { get; set; }
    }
}
