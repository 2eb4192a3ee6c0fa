/*
 * Carries back the Orcamento for the AdicionarItem operation.
 */
namespace GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AdicionarItemUseCase
{
    public class AdicionarItemOutput
    {
        public Entidades.Venda.Orcamento.Orcamento Orcamento { get; set; }
    }
}
