/*
 * Raises an item's quantity by a step and hands the write and the totals recalculation to
 * DefinirQuantidade. The step is QuantAdicionar, with zero treated as one. A step of one is
 * replaced by the item's MenorFracaoVenda when that is set and nonzero. The new quantity is the
 * current one plus the step, and failures from the delegate or elsewhere come back as an
 * unknown-error result.
 */
using GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.DefinirQuantidadeUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AdicionarTotaisOrcamentoUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.CalcularTotaisSolicitadosTotaisPendentesUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Parametro.ObterParametroUseCase;
using GalraRo.Core;
using NHibernate;
using System;

namespace GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.IncrementarQuantidadeMenorFracaoUseCase
{
    public class IncrementarQuantidadeMenorFracao : IIncrementarQuantidadeMenorFracao
    {
        public ResultadoOperacao<IncrementarQuantidadeMenorFracaoOutput> Executar(
            IncrementarQuantidadeMenorFracaoInput input,
            IDefinirQuantidade definirQuantidade,
            IAtualizarTotaisOrcamento atualizarTotaisOrcamento,
            ICalcularTotaisSolicitadosTotaisPendentes calcularTotaisSolicitadosTotaisPendentes,
            ISession session,
            IObterParametro obterParametro)
        {
            try
            {
                double quantidade = input.QuantAdicionar;
                // Example: QuantAdicionar 0 becomes 1, and with MenorFracaoVenda 0.25 the step
                // becomes 0.25, so a quantity of 2 becomes 2.25.
                if (quantidade == 0) quantidade = 1;

                // This also applies to an explicit QuantAdicionar of 1, not only to the zero
                // default; a step of 3 is kept as it is.
                if (quantidade == 1 && input.ItemOrcamento.MenorFracaoVenda.HasValue && input.ItemOrcamento.MenorFracaoVenda.Value != 0)
                {
                    quantidade = input.ItemOrcamento.MenorFracaoVenda.Value;
                }

                // The delegate's entities are the ones returned, so callers should use the output
                // Orcamento and item.
                var output = definirQuantidade
                    .Executar(new DefinirQuantidadeInput
                    {
                        Orcamento = input.Orcamento,
                        ItemOrcamento = input.ItemOrcamento,
                        Quantidade = input.ItemOrcamento.Quantidade + quantidade
                    }, atualizarTotaisOrcamento, calcularTotaisSolicitadosTotaisPendentes, obterParametro, session)
                    .ResultadoSeguro(true, true);

                return ResultadoOperacao<IncrementarQuantidadeMenorFracaoOutput>.Sucesso(new IncrementarQuantidadeMenorFracaoOutput()
                {
                    ItemOrcamento = output.ItemOrcamento,
                    Orcamento = output.Orcamento
                });
            }
            catch (Exception ex)
            {
                return ResultadoOperacao<IncrementarQuantidadeMenorFracaoOutput>.ErroDesconhecido(ex);
            }
        }
    }
}
