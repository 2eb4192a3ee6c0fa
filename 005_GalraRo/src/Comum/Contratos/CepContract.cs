/*
 * Data type for one CEP record: address parts as text, with the city held twice, as NomeCidade
 * text and as a nested CidadeContract, and the state as SiglaUf.
 */
using GalraRo.Core;

namespace GalraRo.Comum.Contratos
{
    public class CepContract : ContractBase
    {
        public string Codigo { get; set; }
        public string TipoLogradouro { get; set; }
        public string Logradouro { get; set; }
        public string Bairro { get; set; }
        public string NomeCidade { get; set; }
        public CidadeContract Cidade { get; set; }
        public string SiglaUf { get; set; }
        public string InfoComplementar { get; set; }
    }
}
