/*
 * Exposes the batch-add use case as a per-call WCF service. It opens a database session, fetches
 * the budget from the current Fenix session by its identifier, and builds fresh instances of every
 * collaborator AdicionarItens.Executar needs. It returns the updated budget transformed into
 * ItensTotaisOrcamentoContract. Failures are logged with their full stack trace and rethrown to
 * the caller.
 */
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AdicionarItensUseCase;
using System;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Integracao.Fenix;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.ItemOrcamento;
using GalraRo.Core;
using GalraRo.Infrastructure.CC.Core;
using GalraRo.Entidades.Venda.Orcamento;
using System.ServiceModel;
using GalraRo.Core.Logging;
using GalraRo.Venda.Contratos.Orcamento;

namespace GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AdicionarItensWrapperUseCase
{
    /// <summary>
    /// PerCall gives each request its own service instance, and AddressFilterMode.Any accepts
    /// messages whatever address they were sent to.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, AddressFilterMode = AddressFilterMode.Any)]
    public class AdicionarItensWrapper : IAdicionarItensWrapper
    {
        public ItensTotaisOrcamentoContract Executar(string identificadorOrcamento,
            IList<CriarItemOrcamentoContract> produtos, SistemaMU sistema, bool definirPreco = false)
        {
            var log = new LogMU("AdicionarItensWrapper.Executar");

            try
            {
                // The whole return expression, including Transform, is evaluated inside the using,
                // so the session is disposed only after the contract is built. Arguments follow
                // the Executar parameter order, with the session in ninth place, so any change to
                // that signature must be mirrored here.
                using (var session = new DB.GetSession()._())
                return new AdicionarItensUseCase.AdicionarItens().Executar(
                    new AdicionarItensInput()
                    {
                        Orcamento = FenixSession.GetCurrent().ObterInstanciaSessao<Entidades.Venda.Orcamento.Orcamento>(identificadorOrcamento),
                        Produtos = produtos,
                        Sistema = sistema,
                        DefinirPreco = definirPreco
                    },
                    new AdicionarItemUseCase.AdicionarItem(),
                    new AdicionarTotaisOrcamentoUseCase.AtualizarTotaisOrcamento(),
                    new ObterListaItensAtualizadaUseCase.ObterListaItensAtualizada(),
                    new AtualizarListaItensUseCase.AtualizarListaItens(),
                    new AtualizarAlertasEntregaPendenteUseCase.AtualizarAlertasEntregaPendente(),
                    new Parametro.ObterParametroUseCase.ObterParametro(),
                    new ItemPedido.ListarPendentesEntregaPorClienteProdutosUseCase.ListarPendentesEntregaPorClienteProdutos(),
                    session,
                    new AtualizarListaEstoqueProdutoUseCase.AtualizarListaEstoqueProduto(),
                    new ItemPedido.ObterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoUseCase.ObterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento(),
                    new Pedido.ObterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoUseCase.ObterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento(),
                    new ItemPedido.IncrementarQuantidadeMenorFracaoUseCase.IncrementarQuantidadeMenorFracao(),
                    new ItemPedido.DefinirQuantidadeUseCase.DefinirQuantidade(),
                    new CalcularTotaisSolicitadosTotaisPendentesUseCase.CalcularTotaisSolicitadosTotaisPendentes()
                ).ResultadoSeguro().Orcamento.Transform<ItensTotaisOrcamentoContract>();
            }
            catch (Exception ex)
            {
                // Logs the full trace first; the bare throw then rethrows the exception with its
                // original stack.
                log.Error(ObterStackTraceCompleta.Obter(ex));
                throw;
            }
        }

        /// <summary>
        /// Fixed reply used to check that the service answers.
        /// </summary>
        public string Ping()
        {
            return "Pong";
        }
    }
}
