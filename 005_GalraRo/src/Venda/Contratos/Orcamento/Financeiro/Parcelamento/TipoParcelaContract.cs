/*
 * Code and description pair for an installment type, with an integer code.
 */
namespace GalraRo.Venda.Contratos.Orcamento.Financeiro.Parcelamento
{
    using GalraRo.Core;

    public class TipoParcelaContract : ContractBase
    {
        public int Codigo { get; set; }

        public string Descricao { get; set; }
    }
}
