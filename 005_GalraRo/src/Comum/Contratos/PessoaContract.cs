/*
 * Data type with a numeric Codigo, a Nome, a RazaoSocial and a CpfCnpj, the last held as text.
 */
using GalraRo.Core;

namespace GalraRo.Comum.Contratos
{
    public class PessoaContract : ContractBase
    {
        public int Codigo { get; set; }
        public string Nome { get; set; }
        public string RazaoSocial { get; set; }
        public string CpfCnpj { get; set; }
    }
}
