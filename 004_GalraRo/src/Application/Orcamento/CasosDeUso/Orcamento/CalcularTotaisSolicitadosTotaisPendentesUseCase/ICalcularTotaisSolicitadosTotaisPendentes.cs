/*
 * Declares the calculation of requested and pending totals. It needs only IObterParametro and the
 * session, and it is the collaborator that IAtualizarTotaisOrcamento and IDefinirQuantidade are
 * handed.
 */
using GalraRo.Application.Orcamento.CasosDeUso.Parametro.ObterParametroUseCase;
using GalraRo.Core;
using NHibernate;

namespace GalraRo.Application.Orcamento.CasosDeUso.Orcamento.CalcularTotaisSolicitadosTotaisPendentesUseCase
{
    [ObjectMap("CalcularTotaisSolicitadosTotaisPendentes")]
    public interface ICalcularTotaisSolicitadosTotaisPendentes
    {
        ResultadoOperacao<CalcularTotaisSolicitadosTotaisPendentesOutput> Executar(CalcularTotaisSolicitadosTotaisPendentesInput input, IObterParametro obterParametro, ISession session);
    }
}
