/*
 * Exposes a status text and a description, and derives a numeric code from the text.
 */
namespace GalraRo.Venda.Contratos.Orcamento
{
    using GalraRo.Comum;
    using GalraRo.Core;
    using GalraRo.Core.Enums;

    public class SituacaoOrcamentoContract : ContractBase
    {
        public int Codigo
        {
            get
            {
                // Passes SituacaoVenda and Situacao to EnumHelper.GetItemByValue, boxes the result
                // and converts it with ToInt32. This runs again on every read of Codigo.
                return ((object)EnumHelper.GetItemByValue(typeof(SituacaoVenda), this.Situacao)).ToInt32();
            }
        }

        public string Descricao { get; set; }

        public string Situacao { get; set; }
    }
}
