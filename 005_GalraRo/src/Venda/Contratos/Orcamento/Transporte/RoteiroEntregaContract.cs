/*
 * Delivery route with a string code and name, plus a combined display text.
 */
namespace GalraRo.Venda.Contratos.Orcamento.Transporte
{
    using GalraRo.Core;

    public class RoteiroEntregaContract : ContractBase
    {
        public string Codigo { get; set; }

        public string Nome { get; set; }

        public string Fullname
            {
            get
                {
                // Joins code and name with a dash, so Codigo 12 and Nome Norte give "12 - Norte".
                // A null part becomes empty text.
                return this.Codigo + " - " + this.Nome;
                }
            }
    }
}
