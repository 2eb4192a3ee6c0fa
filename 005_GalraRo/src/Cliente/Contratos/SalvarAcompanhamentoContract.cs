using GalraRo.Core;

namespace GalraRo.Cliente.Contratos
{
    public class SalvarAcompanhamentoContract : ContractBase
    {
        /// <summary>Oid of the purchase order the note is recorded on.</summary>
        public int Oid { get; set; }
        public string Observacao { get; set; }
    }
}
