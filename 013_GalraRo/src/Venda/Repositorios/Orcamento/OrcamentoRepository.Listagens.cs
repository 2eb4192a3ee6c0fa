using System;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Comum.Contratos;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Entities.FENIX.Financeiro.Parcelamento;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Integracao.Fenix;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Repositorios.Venda.Orcamento;
namespace GalraRo.Venda.Repositorios.Orcamento
{
    public partial class OrcamentoRepository : RepositoryBase, IOrcamentoRepository
    {
        #region Métodos públicos
        
        /// <summary>
        /// Lista os endereços dos clientes do orçamento passado como parâmetro
        /// </summary>
        /// <param name="orcamento">Orcamento para buscar a lista de endereços</param>
        /// <returns>Lista de endereços</returns>
        public IList<EnderecoOrcamento> ListarEnderecosOrcamento(Entidades.Venda.Orcamento.Orcamento orcamento)
        {
            // The quote's dynamic instance is bound to the current engine session for the whole
            // using block, and the context is disposed even when a guard returns early.
            using (InvokeContext context = new InvokeContext(FenixSession.GetCurrent(true),orcamento.DynamicInstance))
            {
                // Verifica se é orçamento de loja e não passou os dados da loja
                if (orcamento.TipoOrcamento == TiposOrcamento.Transferencias && orcamento.FilialDestinoCodigo == string.Empty)
                    return null;

                // Verifica se não é orçamento de loja e não possui o cliente preenchido
                if (orcamento.TipoOrcamento != TiposOrcamento.Transferencias && !orcamento.ClienteNaoCadastrado
                    && (orcamento.Cliente == null || orcamento.Cliente.Codigo < 8))
                    return null;

                // This runs only after both guards pass, so the engine is never asked for
                // addresses of a store quote without a destination branch or of a quote with no
                // usable customer.
                PageMessage<EnderecoOrcamento> msg = context.List<EnderecoOrcamento>(delegate(dynamic i, FenixContext c)
                                                                                           {
                                                                                               // The engine's address object is handed back to its
                                                                                               // own list method, so the list is built from the
                                                                                               // state already loaded into the quote's dynamic
                                                                                               // instance.
                                                                                               return i.ObterListaEndereco(i.oEndereco);
                                                                                           });

                // If the context returns no message or no entities, the caller gets null rather
                // than an empty list, the same result as the two guards.
                return msg?.Entities?.ToList();
            }
        }

        /// <summary>
        /// Lista as formas de pagamento do orçamento passado como parâmetro
        /// </summary>
        /// <param name="orcamento">Orçamento com os dados preenchidos</param>
        /// <returns>Lista de formas de pagamento</returns>
        public IList<FormaPagamento> ListarFormasPagamento(Entidades.Venda.Orcamento.Orcamento orcamento)
        {
            // Unlike the address listing, this context is built with an extra true flag, which is
            // also used for the inconsistency listing.
            using (InvokeContext context = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance, true))
            {
                Func<dynamic, FenixContext, string> preLoad =
                    (o, c) =>
                    {
                        // The payment methods come from the installment plan already held by the
                        // quote's instance, so that plan must be filled in before this call.
                        return o.oParcelamento.oFormaDePagamento.BuscarLista();
                    };
                return context.Execute<List<FormaPagamento>>(preLoad, orcamento.DynamicInstance);
            }
        }
        
        /// <summary>
        /// Capturar a lista de histórico de um orçamento
        /// </summary>
        /// <param name="pesquisa">Pesquisa a ser comparada para obter o histórico. Apenas o código da filial, senha do vendedor e número do orçamento são utilizados como parâmetros</param>
        /// <returns>Lista de históricos encontrados</returns>
        public PageMessage<HistoricoOrcamento> ListarHistoricoOrcamento(PesquisaHistoricoOrcamentoContract pesquisa)
        {
            // Inicia o contexto de execução do código Delphi
            using (InvokeContext context = new InvokeContext(FenixSession.GetCurrent(true), ConsultarHistoricoOrcamentoClasse))
            {
                // Prepara uma função de pré-carga, para que a classe Delphi possa preparar os parâmetros de uso no GET
                Func<dynamic, FenixContext, string> preLoad =
                    (o, c) =>
                    {
                        // Passa os parâmetros para a classe Delphi
                        o.cFiltroFilialPedido = pesquisa.CodigoFilial;
                        // Only the branch code, seller password and order number are copied from
                        // the search; any other search fields have no effect on the query.
                        o.cSenhaVendedor = pesquisa.SenhaVendedor;
                        o.nNumeroPedido = pesquisa.NumeroPedido;

                        // Executa a consulta do histórico
                        return o.Consultar();
                    };

                // The page size and page number go straight from the search, so the paging is done
                // by the context, not by the consultation class.
                PageMessage<HistoricoOrcamento> resultado = context.List<HistoricoOrcamento>(preLoad,
                                                                                              pesquisa.TamanhoPagina,
                                                                                              pesquisa.NumeroPagina, true);

                return resultado;
            }
        }
        
        /// <summary>
        /// Lista as inconsistências de um pedido
        /// </summary>
        /// <param name="orcamento">Orçamento para buscar as inconsistências</param>
        /// <param name="filtroIconsistencias">Filtro de branco para resumir as inconsistências em quantidade, ou filtrar por algum nível ou grupo</param>
        /// <returns>Lista de inconsistências encontradas</returns>
        public IList<Inconsistencia> ListarInconsistencias(Entidades.Venda.Orcamento.Orcamento orcamento, string filtroIconsistencias = "")
        {
            // Inicia o contexto de execução do código Delphi
            using (InvokeContext context = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance, true))
            {
                // Prepara uma função de pré-carga, para que a classe Delphi possa preparar os parâmetros de uso no GET
                Func<dynamic, FenixContext, string> preLoad =
                    (o, c) =>
                    {
                        // Executa a consulta das inconsistências
                        return o.ConsultarInconsistencias(filtroIconsistencias);
                    };

                // With the default empty filter the inconsistencies come back summarized by count
                // rather than filtered by level or group.
                List<Inconsistencia> resultado = context.Execute<List<Inconsistencia>>(preLoad, false, false);
                return resultado;
            }
        }
        
        #endregion
    }
}
