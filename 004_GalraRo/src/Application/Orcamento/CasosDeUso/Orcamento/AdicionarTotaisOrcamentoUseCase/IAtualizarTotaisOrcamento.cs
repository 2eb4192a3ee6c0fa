/*
 * Declares the totals-update use case, which receives ICalcularTotaisSolicitadosTotaisPendentes
 * and IObterParametro as arguments along with the session. Its namespace says Adicionar while the
 * interface says Atualizar, so import it by that namespace.
 */
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.CalcularTotaisSolicitadosTotaisPendentesUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Parametro.ObterParametroUseCase;
using GalraRo.Core;
using NHibernate;

namespace GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AdicionarTotaisOrcamentoUseCase
{
    [ObjectMap("AtualizarTotaisOrcamento")]
    public interface IAtualizarTotaisOrcamento
    {
        ResultadoOperacao<AtualizarTotaisOrcamentoOutput> Executar(AtualizarTotaisOrcamentoInput input, ICalcularTotaisSolicitadosTotaisPendentes calcularTotaisSolicitadosTotaisPendentes, IObterParametro obterParametro, ISession session);
    }
}
