/*
 * Queries and removals on a sales quote (orçamento), plus a private helper that orders quote items
 * for printing. All but the two lookups by number resolve the quote from its string identifier
 * through _ObterOrcamentoPeloIdentificador and call one operation on it. Most of them then map
 * that same instance to a contract with Transform, so the response reflects the change just made.
 * The print-ordering helper takes its sort rule from the ORDEM_IMPRESSAO_ITENS_ORCAMENTO parameter
 * and fills in missing item indexes after sorting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Produto.Lote;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Vendedor.Contratos;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Venda.Contratos.Orcamento.Cliente;
using GalraRo.Venda.Contratos.Orcamento.Financeiro.Parcelamento.PlanoPagamento;
using GalraRo.Venda.Contratos.Orcamento.Produto;
using GalraRo.Venda.Contratos.Orcamento.Profissionais;
using GalraRo.Venda.Contratos.Orcamento.Transporte;
using GalraRo.Venda.Contratos.Orcamento.Vendedor;
using OrcamentoContract = GalraRo.Venda.Contratos.Orcamento.OrcamentoContract;
using ResumoOrcamentoContract = GalraRo.Venda.Contratos.Orcamento.ResumoOrcamentoContract;

namespace GalraRo.Venda.Servicos
{
    public partial class OrcamentoService : IOrcamentoService
    {
        #region private methods

        /// <summary>
        /// Gives back the items in print order. When HasItems is false, the list comes back as it
        /// was passed in. Otherwise a new sorted list is returned, and the items in it may have
        /// their Index set.
        /// </summary>
        private IList<ItemOrcamentoContract> RetornarListaOrdenadaItensOrcamentoImpressao(IList<ItemOrcamentoContract> itensOrcamento)
        {
            try
            {
                if (itensOrcamento.HasItems())
                {
                    #region Ordenação do Item do orçamento para impressão 

                    // Ordenação do Item do orçamento para impressão
                    var codigoRegraConfiguracaoPedido = Parametro.Obter("ORDEM_IMPRESSAO_ITENS_ORCAMENTO").ToInt32();
                    // This baseline sort by item code is the order used when the parameter matches
                    // no case in the switch below.
                    itensOrcamento = itensOrcamento.OrderBy(p => p.CodigoItemOrcamento).ToList();

                    // Each case groups by cost-centre name, then environment, and then applies one
                    // or more case-specific keys. Every case ends with CodigoItemOrcamento as the
                    // last tie-breaker, so the order is fully determined. Any other parameter
                    // value leaves the baseline order in place.
                    switch (codigoRegraConfiguracaoPedido)
                    {
                        case 29445:
                            itensOrcamento = itensOrcamento.OrderBy(p => p.NomeCentroCusto).ThenBy(p => p.Ambiente).ThenBy(p => p.CodigoItemOrcamento).ToList();
                            break;
                        case 29446:
                            itensOrcamento = itensOrcamento.OrderBy(p => p.NomeCentroCusto).ThenBy(p => p.Ambiente).ThenBy(p => p.CodigoProduto).ThenBy(p => p.CodigoItemOrcamento).ToList();
                            break;
                        case 29447:
                            itensOrcamento = itensOrcamento.OrderBy(p => p.NomeCentroCusto).ThenBy(p => p.Ambiente).ThenBy(p => p.ReferenciaProduto).ThenBy(p => p.CodigoItemOrcamento).ToList();
                            break;
                        case 29448:
                            itensOrcamento = itensOrcamento.OrderBy(p => p.NomeCentroCusto).ThenBy(p => p.Ambiente).ThenBy(p => p.DescricaoProduto).ThenBy(p => p.CodigoItemOrcamento).ToList();
                            break;
                        case 29449:
                            // This is the one case with two extra keys: stock location first, then
                            // product description.
                            itensOrcamento = itensOrcamento.OrderBy(p => p.NomeCentroCusto).ThenBy(p => p.Ambiente).ThenBy(p => p.LocalizacaoEstoque).ThenBy(p => p.DescricaoProduto).ThenBy(p => p.CodigoItemOrcamento).ToList();
                            break;
                        case 30716:
                            itensOrcamento = itensOrcamento.OrderBy(p => p.NomeCentroCusto).ThenBy(p => p.Ambiente).ThenBy(p => p.CodigoFilialReserva).ThenBy(p => p.CodigoItemOrcamento).ToList();
                            break;
                        case 38970:
                            itensOrcamento = itensOrcamento.OrderBy(p => p.NomeCentroCusto).ThenBy(p => p.Ambiente).ThenBy(p => p.Carga).ThenBy(p => p.CodigoItemOrcamento).ToList();
                            break;
                        case 39174:
                            itensOrcamento = itensOrcamento.OrderBy(p => p.NomeCentroCusto).ThenBy(p => p.Ambiente).ThenBy(p => p.OrdemItem).ThenBy(p => p.CodigoItemOrcamento).ToList();
                            break;
                    }

                    // Caso não tenha a ordenação do "external index" no banco, sera adicionado por ordem.
                    for (var i = 0; i < itensOrcamento.Count(); i++)
                    {
                        // An Index of 0 counts as unset and is replaced with the item's 1-based
                        // position after sorting. Items that already have an index keep it. For
                        // example, indexes 0, 5, 0 become 1, 5, 3, which can give two items the
                        // same number.
                        if (itensOrcamento[i].Index == 0)
                            itensOrcamento[i].Index = (i + 1);
                    }

                    #endregion
                }
                return itensOrcamento;
            }
            catch (Exception ex)
            {
                // Any failure during sorting is rethrown as a ServiceLayerException. Only the
                // original message text goes into it.
                throw new ServiceLayerException("Erro ao tentar ordenar os itens do orçamento para exibição no relatório. Mensagem: " + ex.Message);
            }
        }

        #endregion

        #region ObterOrcamento

        public OrcamentoContract ObterOrcamentoPorNumero(int numeroOrcamento, bool somenteLeitura = true)
        {
            try
            {
                // The lookup is by quote number; the null and true arguments are passed through
                // unchanged to Orcamento.Obter.
                var orcamento = Orcamento.Obter(numeroOrcamento, somenteLeitura, null, true);

                // When no quote is found, the null-conditional returns null instead of throwing.
                return orcamento?.Transform<OrcamentoContract>();
            }
            catch
            {
                // The exception is rethrown as is, with its original stack trace.
                throw;
            }
        }

        public OrcamentoContract ObterOrcamentoPorNumeroComInconsistencias(int numeroOrcamento, bool somenteLeitura = true, string senhaVendedor = "", string filtroIconsistencias = "")
        {
            try
            {
                // The seller password and the inconsistency filter go straight to
                // ObterComInconsistencias. With the default empty strings, the lookup gets empty
                // values.
                var orcamento = Orcamento.ObterComInconsistencias(numeroOrcamento, somenteLeitura, senhaVendedor, true, filtroIconsistencias: filtroIconsistencias);

                // Returns null when the quote does not exist.
                return orcamento?.Transform<OrcamentoContract>();
            }
            catch
            {
                throw;
            }
        }

        public string ObterPedidoCompraCliente(string identificadorOrcamento)
        {
            var pedidoCompraCliente = "";
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            // The customer purchase order is only read for quotes whose type is not
            // TiposOrcamento.Orcamento. For that type, the empty string set above is returned.
            if (orcamento.TipoOrcamento != TiposOrcamento.Orcamento)
                pedidoCompraCliente = Orcamento.Rules.ObterPedidoCompraCliente(orcamento);
            return pedidoCompraCliente;
        }

        public ResumoOrcamentoContract ObterResumoOrcamento(string identificadorOrcamento)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            // This is a read-only projection; the quote is not changed.
            var resumoOrcamentoContract = orcamento.Transform<ResumoOrcamentoContract>();
            return resumoOrcamentoContract;
        }

        public TotaisOrcamentoContract ObterTotaisOrcamento(string identificadorOrcamento)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);

            return orcamento.Transform<TotaisOrcamentoContract>();
        }
        #endregion

        #region ObterTransportadora

        public TransportadoraOrcamentoContract ObterTransportadora(string identificadorOrcamento)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            // A quote with no carrier yields null, and the null-conditional then returns null to
            // the caller.
            var transportadora = orcamento.ObterTransportadora();
            return transportadora?.Transform<TransportadoraOrcamentoContract>();
        }

        #endregion

        #region RemoverAutorizado
        public void RemoverAutorizado(string identificadorOrcamento)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            // The authorized person is only removed for quotes of type Venda. For any other type
            // the call does nothing and reports nothing.
            if (orcamento.TipoOrcamento == TiposOrcamento.Venda)
                orcamento.RemoverAutorizado();
        }

        #endregion

        #region RemoverCliente
        public AtualizaClienteOrcamentoContract RemoverCliente(string identificadorOrcamento)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            // The client is removed on the resolved instance, and the same instance is mapped, so
            // the returned contract shows the quote without a client.
            orcamento.RemoverCliente();
            return orcamento.Transform<AtualizaClienteOrcamentoContract>();
        }
        #endregion

        #region RemoverFormaPagamento

        public TotaisOrcamentoContract RemoverFormaPagamento(string identificadorOrcamento)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            // The returned totals are computed after the payment method is removed.
            orcamento.RemoverFormaPagamento();
            return orcamento.Transform<TotaisOrcamentoContract>();
        }

        #endregion

        #region RemoverIndicador

        public void RemoverIndicador(string identificadorOrcamento)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            // Nothing is returned, so callers must query again to see the effect.
            orcamento.RemoverIndicador();
        }
        #endregion

        #region RemoverPlanoPagamento

        public RemoverPlanoPagamentoContract RemoverPlanoPagamento(string identificadorOrcamento)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            // The contract is built from the quote after the payment plan is removed.
            orcamento.RemoverPlanoPagamento();
            return orcamento.Transform<RemoverPlanoPagamentoContract>();
        }

        #endregion

        #region RemoverProfissionais

        public RemoverProfissionaisContract RemoverProfissionais(string identificadorOrcamento, IList<ProfissionalContract> profissionais)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            // Only the professionals passed in are given to the quote's removal method, and the
            // contract shows the result.
            orcamento.RemoverProfissionais(profissionais);
            return orcamento.Transform<RemoverProfissionaisContract>();
        }

        #endregion

        #region RemoverVendedores
        public RemoverVendedoresContract RemoverVendedores(string identificadorOrcamento, IList<VendedorContract> vendedores, string senhaVendedor)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            // The seller password travels with the list to the quote's removal method.
            orcamento.RemoverVendedores(vendedores, senhaVendedor);
            return orcamento.Transform<RemoverVendedoresContract>();
        }
        #endregion

        #region ReservarLote

        public LotesProdutoContract ReservarLote(string identificadorOrcamento, LoteProdutoContract lote)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            // The lot is reserved on the quote's item identified inside the lot contract.
            LoteProduto loteProduto = orcamento.ReservarLote(lote);

            // The response is not built from the reservation result. It re-lists every lot for the
            // same quote and item through ObterLotesProduto, so the caller receives the item's
            // updated lot list.
            return ObterLotesProduto(new FiltrosListarLotesProdutoContract
            {
                IdentificadorOrcamento = identificadorOrcamento,
                CodigoObjetoItemOrcamento = lote.CodigoObjetoItemOrcamento
            });
        }

        #endregion

        #region Sair

        public void Sair(string identificadorOrcamento)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            // Sair is delegated to the quote resolved from the identifier, and nothing is
            // returned.
            orcamento.Sair();
        }
        #endregion
    }
}
