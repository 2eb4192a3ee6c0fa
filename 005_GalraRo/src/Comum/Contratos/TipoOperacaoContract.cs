/*
 * Data type carrying both a numeric Oid and a text Codigo, along with Nome and Descricao.
 */
using GalraRo.Core;

namespace GalraRo.Comum.Contratos
{
    public class TipoOperacaoContract : ContractBase
    {
        public int Oid { get; set; }
        public string Codigo { get; set; }
        public string Nome { get; set; }
        public string Descricao { get; set; }
    }
}
