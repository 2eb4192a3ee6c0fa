/*
 * Plain data holder pairing an item and an additional-data record with one text value.
 */
namespace GalraRo.Domain.Orcamento.Contracts.Comum
{
    public class AditivoContract
    {
        public int OidItem { get; set; }

        public int OidDadoAdicional { get; set; }

        public string ValorTexto { get; set; }
    }
}
