using GalraRo.Core;

namespace GalraRo.Venda.Contratos.Orcamento.Autorizado
{
    /// <summary>
    /// The quote after a person authorised to collect the goods was set.
    /// </summary>
    public class DefinirAutorizadoContract : ContractBase
    {
        public bool VendaComAutorizado { get; set; }
    }
}
