using GalraRo.Core;

namespace GalraRo.Comum.Contratos
{
    /// <summary>
    /// A phone, e-mail or other contact of a person, optionally tied to one of its addresses.
    /// </summary>
    public class ComunicacaoContract : ContractBase
    {
        public int Codigo { get; set; }
        public TipoComunicacao Tipo { get; set; }
        public string Valor { get; set; }
        public int? CodigoEndereco { get; set; }
    }
}
