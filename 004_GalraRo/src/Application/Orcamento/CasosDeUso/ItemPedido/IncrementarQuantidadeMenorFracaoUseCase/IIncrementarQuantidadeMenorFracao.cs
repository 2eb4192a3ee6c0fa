/*
 * Declares the use case that raises an item's quantity by its smallest fraction. It is handed
 * IDefinirQuantidade together with every collaborator that contract's Executar takes, so an
 * implementation can delegate to it using objects from its own arguments.
 */
using GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.DefinirQuantidadeUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AdicionarTotaisOrcamentoUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.CalcularTotaisSolicitadosTotaisPendentesUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Parametro.ObterParametroUseCase;
using GalraRo.Core;
using NHibernate;

namespace GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.IncrementarQuantidadeMenorFracaoUseCase
{
    [ObjectMap("IncrementarQuantidadeMenorFracao")]
    public interface IIncrementarQuantidadeMenorFracao
    {
        /// <summary>
        /// The argument order differs from IDefinirQuantidade, with session before obterParametro
        /// here. Match arguments by name when forwarding them.
        /// </summary>
        ResultadoOperacao<IncrementarQuantidadeMenorFracaoOutput> Executar(IncrementarQuantidadeMenorFracaoInput input, IDefinirQuantidade definirQuantidade, IAtualizarTotaisOrcamento atualizarTotaisOrcamento, ICalcularTotaisSolicitadosTotaisPendentes calcularTotaisSolicitadosTotaisPendentes, ISession session, IObterParametro obterParametro);
    }
}
