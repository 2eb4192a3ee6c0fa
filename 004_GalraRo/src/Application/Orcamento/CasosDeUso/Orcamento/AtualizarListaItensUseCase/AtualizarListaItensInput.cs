using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AtualizarAlertasEntregaPendenteUseCase;

namespace GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AtualizarListaItensUseCase
{
    /// <summary>
    /// The quote whose item list is merged with the service's list.
    /// </summary>
    public class AtualizarListaItensInput
    {
        public Entidades.Venda.Orcamento.Orcamento Orcamento { get; set; }
    }
}
