/*
 * Data type for a city that nests an EstadoContract, which in turn nests a PaisContract;
 * CodigoIntegracao is nullable and may be absent.
 */
using GalraRo.Core;

namespace GalraRo.Comum.Contratos
{
    public class CidadeContract : ContractBase
    {
        public int Codigo { get; set; }
        public int? CodigoIntegracao { get; set; }
        public string Nome { get; set; }
        public string Cep { get; set; }
        public string DDD { get; set; }
        public EstadoContract Estado { get; set; }
    }
}
