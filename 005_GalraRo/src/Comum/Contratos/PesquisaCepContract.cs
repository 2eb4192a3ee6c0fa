/*
 * Search filter adding Logradouro, Bairro, NomeCidade and SiglaUf text criteria to
 * PesquisaPadraoContract.
 */
using GalraRo.Core;

namespace GalraRo.Comum.Contratos
{
    public class PesquisaCepContract : PesquisaPadraoContract
    {
        public string Logradouro { get; set; }
        public string Bairro { get; set; }
        public string NomeCidade { get; set; }
        public string SiglaUf { get; set; }
    }
}
