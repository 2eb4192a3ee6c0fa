/*
 * Extends the standard search filters with a code, a quote identifier and a name, all kept as
 * strings.
 */
namespace GalraRo.Venda.Contratos.Orcamento.Profissionais
{
    using GalraRo.Comum.Contratos;

    public class FiltrosListarProfissionaisContract : PesquisaPadraoContract
    {
        public string Codigo { get; set; }

        public string IdentificadorOrcamento { get; set; }

        public string Nome { get; set; }
    }
}
