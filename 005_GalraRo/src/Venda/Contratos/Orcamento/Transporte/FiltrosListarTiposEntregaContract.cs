/*
 * Standard search filters extended with the quote's string identifier.
 */
namespace GalraRo.Venda.Contratos.Orcamento.Transporte
{
    using GalraRo.Comum.Contratos;

    public class FiltrosListarTiposEntregaContract : PesquisaPadraoContract
    {
        public string IdentificadorOrcamento { get; set; }
    }
}
