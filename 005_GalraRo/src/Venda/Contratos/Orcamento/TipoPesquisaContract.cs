/*
 * A search type with an oid, a calculation oid, a name and an optional decimal value; it does not
 * derive ContractBase.
 */
namespace GalraRo.Venda.Contratos.Orcamento
{
    public class TipoPesquisaContract
    {
        public int Oid { get; set; }
        public decimal? Valor { get; set; }
        public int OidCalculo { get; set; }
        public string Nome { get; set; }
    }
}
