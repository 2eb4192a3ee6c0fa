/*
 * Standard search filters plus the string identifier of the quote.
 */
namespace GalraRo.Venda.Contratos.Orcamento.Transporte
{
    using GalraRo.Comum.Contratos;

    public class FiltrosListarFretesContract : PesquisaPadraoContract
    {
        public string IdentificadorOrcamento { get; set; }
    }
}
