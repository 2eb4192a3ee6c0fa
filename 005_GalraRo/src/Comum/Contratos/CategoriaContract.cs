/*
 * Plain data type with a numeric Codigo, a Nome and a separate NomeInterno text.
 */
using GalraRo.Core;

namespace GalraRo.Comum.Contratos
{
    public class CategoriaContract : ContractBase
    {
        public int Codigo { get; set; }
        public string Nome { get; set; }
        public string NomeInterno { get; set; }
    }
}
