namespace GalraRo.Domain.Orcamento.Contracts.Integracao
{
    /// <summary>
    /// An order item (by its id) placed in a load.
    /// </summary>
    public class ItemOrcamentoCargaContract
    {
        public int IdItem { get; set; }
    }
}
