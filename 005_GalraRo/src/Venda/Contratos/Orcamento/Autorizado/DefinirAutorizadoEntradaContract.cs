/*
 * Input for setting a quote's authorized person: the quote identifier, the authorized code, a note
 * and a password.
 */
using GalraRo.Core;

namespace GalraRo.Venda.Contratos.Orcamento.Autorizado
{
    public class DefinirAutorizadoEntradaContract : ContractBase
    {
        public string IdentificadorOrcamento { get; set; }
        public int CodigoAutorizado { get; set; }
        public string Observacao { get; set; }
        public string Senha { get; set; }
    }
}
