using GalraRo.Core;

namespace GalraRo.Venda.Contratos.Orcamento.Autorizado
{
    /// <summary>
    /// A person authorized by the client to buy for it, as Transform fills it from Autorizado.
    /// </summary>
    public class AutorizadoContract : ContractBase
    {
        public int Codigo { get; set; }
        public string CpfCnpj { get; set; }
        public string Nome { get; set; }
        public string Observacao { get; set; }
    }
}
