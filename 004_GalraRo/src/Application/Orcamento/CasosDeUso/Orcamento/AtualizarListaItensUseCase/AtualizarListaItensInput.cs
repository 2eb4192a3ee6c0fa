using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AtualizarAlertasEntregaPendenteUseCase;
using GalraRo.Infrastructure.CC.Core;

namespace GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AtualizarListaItensUseCase
{
    /// <summary>
    /// The quote whose item list is merged with the service's list, and the system that asks,
    /// which the pending-delivery alerts are given.
    /// </summary>
    public class AtualizarListaItensInput
    {
        public Entidades.Venda.Orcamento.Orcamento Orcamento { get; set; }

        public SistemaMU Sistema { get; set; }
    }
}
