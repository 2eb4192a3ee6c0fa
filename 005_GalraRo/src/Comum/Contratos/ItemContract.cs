/*
 * Data type with a numeric Codigo and a text CodigoItem, a Nome, integer Escopo and CID values,
 * and an Observacao note.
 */
using GalraRo.Core;

namespace GalraRo.Comum.Contratos
{
    public class ItemContract : ContractBase
    {
        public int Codigo { get; set; }
        public string Nome { get; set; }
        public string CodigoItem { get; set; }
        public int Escopo { get; set; }
        public int CID { get; set; }
        public string Observacao { get; set; }
    }
}
