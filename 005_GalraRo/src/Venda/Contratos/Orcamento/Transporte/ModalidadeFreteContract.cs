/*
 * Integer code and description pair for a freight mode.
 */
namespace GalraRo.Venda.Contratos.Orcamento.Transporte
{
    using GalraRo.Core;

    public class ModalidadeFreteContract : ContractBase
    {
        public int Codigo { get; set; }

        public string Descricao { get; set; }
    }
}
