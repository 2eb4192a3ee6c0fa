using GalraRo.Core;

namespace GalraRo.Comum.Contratos
{
    /// <summary>
    /// An additional-data attribute with its type and the value given for it.
    /// </summary>
    public class DadoAdicionalContract : ContractBase
    {
        public int Codigo { get; set; }
        public CategoriaContract Tipo { get; set; }
        public string Valor { get; set; }
    }
}
