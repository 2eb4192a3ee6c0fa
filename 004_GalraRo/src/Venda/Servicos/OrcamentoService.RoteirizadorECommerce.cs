/*
 * Holds service operations for two integrations. First, the router sends back destinations for
 * already billed order items, each order gets a history entry, and the items of one order can be
 * stamped with a shared shipment number. Second, e-commerce orders are recorded with one
 * transaction row per payment method, later updated, and queried by platform. Every check in the
 * router path throws ServiceLayerException. The e-commerce methods instead catch any exception and
 * return it as a Result with HasError set and the exception message as UserMessage. The last
 * methods check whether an order may be duplicated and whether the branches of an order's
 * conference items all carry a given additive.
 */
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento;
using GalraRo.Domain.Orcamento.Contracts.Comum;
using GalraRo.Domain.Orcamento.Contracts.Integracao;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento;
using GalraRo.Domain.Orcamento.Entities.Comum;
using GalraRo.Domain.Orcamento.Entities.Venda;
using GalraRo.Domain.Orcamento.Entities.Venda.Orcamento;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Comum;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Transporte;
using GalraRo.Entidades.Venda;
using GalraRo.Entidades.Venda.Faturamento;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Fiscal.Contratos;
using GalraRo.Integracao;
using GalraRo.Integracao.Contratos;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Venda;
using GalraRo.Spring.Data;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Web;
using Spring.Transaction.Interceptor;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using AditivoRepository = GalraRo.Spring.Data.DomainBaseRepository<GalraRo.Entidades.Comum.Aditivo, GalraRo.Repositorios.Comum.IAditivoRepository>;
using CargaTransporteRepository = GalraRo.Spring.Data.DomainBaseNoRules<GalraRo.Entidades.Transporte.CargaTransporte, GalraRo.Repositorios.Transporte.ICargaTransporteRepository>;
using ChaveUnicaRepository = GalraRo.Spring.Data.DomainBaseRepository<GalraRo.Domain.Orcamento.Entities.Comum.ChaveUnica, GalraRo.Domain.Orcamento.Interfaces.Repositories.Comum.IChaveUnicaRepository>;
using ItemFaturadoRepository = GalraRo.Spring.Data.DomainBaseRepository<GalraRo.Entidades.Venda.Faturamento.ItemFaturado, GalraRo.Repositorios.Venda.Orcamento.IItemFaturadoRepository>;
using ItemPedidoRepository = GalraRo.Spring.Data.DomainBaseRepository<GalraRo.Entidades.Venda.ItemPedido, GalraRo.Repositorios.Venda.Orcamento.IItemPedidoRepository>;
using ParametroRepository = GalraRo.Spring.Data.DomainBase<GalraRo.Entidades.Comum.Parametro, GalraRo.Repositorios.Comum.IParametroRepository, GalraRo.Regras.Comum.IParametroRules>;
using PedidoEcommerceRepository = GalraRo.Spring.Data.DomainBaseRepository<GalraRo.Entidades.Venda.Orcamento.PedidoECommerce, GalraRo.Repositorios.Venda.Orcamento.IPedidoECommerceRepository>;
using PedidoRepository = GalraRo.Spring.Data.DomainBaseRepository<GalraRo.Entidades.Venda.Pedido, GalraRo.Repositorios.Venda.Orcamento.IPedidoRepository>;

namespace GalraRo.Venda.Servicos
{
    public partial class OrcamentoService : IOrcamentoService
    {
        #region [ Transportadora ]

        /// <summary>
        /// Atualizar os dados da carga disparados pelo roteirizador.
        /// </summary>
        /// <param name="atualizarDadosCargaContract"> Dados para atualização da carga.</param>
        /// <returns>True se for possível gerar a lista. False se nao.</returns>
        [Transaction(IsolationLevel.ReadUncommitted)] //Dica para não incluir o lock no sql.
        public bool AtualizarDadosCargaRoteirizador(AtualizarDadosCargaRoteirizadorContract atualizarDadosCargaContract)
        {
            // The contract is checked before the loop, so a null request or an empty order list
            // fails before anything is read or written.
            if (atualizarDadosCargaContract == null)
                throw new ServiceLayerException("Parâmetro (" + typeof(AtualizarDadosCargaRoteirizadorContract).Name + ") não informado.");

            // A null list and an empty list are treated alike and both are rejected with the same
            // message.
            if (atualizarDadosCargaContract.Orcamentos == null || atualizarDadosCargaContract.Orcamentos.Count == 0)
                throw new ServiceLayerException("Nenhum orçamento foi informado.");

            //Para cada orcamento pego no array do contrato, validar e atualizar o objeto
            foreach (var orcamento in atualizarDadosCargaContract.Orcamentos)
            {
                //Atualizando dados Pedido
                var pedido = PedidoRepository.Repository.Obter(orcamento.Orcamento, true);
                // Orders are handled one after another, so a missing order stops the call after
                // earlier orders in the list have already been processed within this call.
                if (pedido == null)
                    throw new ServiceLayerException(
                        string.Format("Não é possível atualizar dados da carga pois o pedido: {0} não foi encontrado.",
                                      orcamento.Orcamento));

                // A value made only of spaces counts as not in use, because the trimmed text is
                // compared to empty. For example, "   " lets the order through, while "X" rejects
                // it.
                if (!string.IsNullOrEmpty(pedido.SituacaoManutencao) && pedido.SituacaoManutencao.Trim() != string.Empty)
                    throw new ServiceLayerException(
                        string.Format(
                            "Não é possível atualizar dados da carga pois o pedido: {0} está em uso.",
                            orcamento.Orcamento));

                // Only the router destination is written on each listed item. Each item must
                // exist, be unbilled, be uncancelled and be flagged for routing, or the whole call
                // throws.
                foreach (var item in orcamento.Itens)
                {
                    AtualizarDadosItemFaturado(
                        orcamento.Orcamento,
                        item.IdItem,
                        orcamento.DestinoRoteirizador);
                }

                // The history entry is written after all of the order's items are updated, so an
                // item failure leaves no history entry for that order.
                GerarHistorico("Orçamento roteirizado pelo Fusion: Destino " + orcamento.DestinoRoteirizador, pedido);
            }
            // Success has no other outcome: every failure is raised as an exception, so false is
            // never returned.
            return true;
        }

        /// <summary>
        /// The entry is saved and flushed right away, so it is sent to the database within the
        /// caller's work rather than waiting for the commit.
        /// </summary>
        [Transaction]
        private void GerarHistorico(string historico, Pedido pedido)
        {
            var historicoPedido = new HistoricoPedido();
            historicoPedido.Historico = historico;
            
            // The blank values for release type and reservation are set after the order data is
            // copied. If this order were reversed, whatever the copy set for those two fields
            // would remain.
            historicoPedido.AtribuirDadosPedido(pedido);

            historicoPedido.TipoLiberacao = string.Empty;
            historicoPedido.Reserva = string.Empty;
            historicoPedido.SaveOrUpdate();
            historicoPedido.Flush();
        }

        /// <summary>
        /// Builds the next shipment list number by adding one to the highest list number found on
        /// billed items. That value is passed as the seed to the unique-key generator under the
        /// list-shipment prefix, and the generated key is returned. For example, a last list of 41
        /// gives a seed of 42.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted)]
        private int ObterNumeroListaNovaCarga()
        {
            // The read runs under read-uncommitted isolation, so it can see list numbers that
            // other transactions have not yet committed.
            var ultimoNumeroLista = ItemFaturadoRepository.Repository.ObterUltimoNumeroLista();

            ultimoNumeroLista++;

            int chaveGerada = 0;
            chaveGerada = ChaveUnicaRepository.Repository.GerarChaveUnica(ChaveUnicaPrefixo.LISTA_CARGA, ultimoNumeroLista);
            return chaveGerada;
        }

        /// <summary>
        /// Creates a shipment record for the carrier, plate and driver, with its list number taken
        /// from ObterNumeroListaNovaCarga. The record is flushed at once so that it exists in the
        /// database before any item is pointed at it.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted)]
        private CargaTransporte GerarRegistroNovaCarga(string codigoTransportadora, string placa, string nomeMotorista)
        {
            int numeroCarga = ObterNumeroListaNovaCarga();
            var cargaTransporte = new CargaTransporte()
                                      {
                                          CodigoTransportadora = codigoTransportadora,
                                          NumeroLista = numeroCarga,
                                          Placa = placa,
                                          NomeMotorista = nomeMotorista
                                      };
            // The same entity instance is returned after saving, so the caller can read the list
            // number that was stored.
            CargaTransporteRepository.Repository.SaveOrUpdate(cargaTransporte);
            CargaTransporteRepository.Repository.Flush();
            return cargaTransporte;
        }

        /// <summary>
        /// Attaches one billed item to a shipment: it sets the list number, router load and
        /// destination, and optionally the delivery order.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted)]
        private void GerarItemFaturadoCarga(int numeroPedido, int idPedido, int numeroCarga, int cargaRoteirizador, string destinoRoteirizador, int? ordemEntrega)
        {
            var itemFaturado = ItemFaturadoRepository.Repository.ObterItemFaturadoParaAtualizacaoCarga(numeroPedido, idPedido, true);
            if (itemFaturado == null)
            {
                throw new ServiceLayerException(string.Format("Item faturado não encontrado para os parâmetros informados [Pedido: {0}, IdItem: {1}].", numeroPedido, idPedido));
            }
            // The routing flag is checked before the billed and cancelled dates, which is the
            // reverse of AtualizarDadosItemFaturado. When an item fails several checks, the two
            // methods therefore report different messages.
            if (itemFaturado.Roteirizador != 1)
            {
                throw new ServiceLayerException(string.Format("Não é possível gerar carga! Motivo: Item Faturado [Pedido: {0}, IdItem: {1}] não é candidato para roteirização.", numeroPedido, idPedido));
            }
            if (itemFaturado.DataFaturamento.HasValue)
            {
                throw new ServiceLayerException(string.Format("Não é possível gerar carga! Motivo: Item Faturado [Pedido: {0}, IdItem: {1}] já faturado.", numeroPedido, idPedido));
            }
            if (itemFaturado.DataCancelamento.HasValue)
            {
                throw new ServiceLayerException(string.Format("Não é possível gerar carga! Motivo: Item Faturado [Pedido: {0}, IdItem: {1}] já cancelado.", numeroPedido, idPedido));
            }

            itemFaturado.NumeroLista = numeroCarga;
            itemFaturado.CargaRoteirizador = cargaRoteirizador;
            itemFaturado.DestinoRoteirizador = destinoRoteirizador;
            // A null delivery order keeps the item's current value, so callers can change the
            // shipment without resetting the sequence.
            itemFaturado.OrdemEntrega = ordemEntrega.HasValue ? ordemEntrega.Value : itemFaturado.OrdemEntrega;
            ItemFaturadoRepository.Repository.SaveOrUpdate(itemFaturado);
            ItemFaturadoRepository.Repository.Flush();
        }

        /// <summary>
        /// Atualizar os dados do item faturado no orçamento.
        /// </summary>
        /// <param name="numeroPedido">Número do pedido a ser geradao.</param>
        /// <param name="idPedido">Id do item do pedido a ser gerado.</param>
        /// <param name="destinoRoteirizador">Destino retornado pela roteirizador</param>
        [Transaction(IsolationLevel.ReadUncommitted)]
        private void AtualizarDadosItemFaturado(int numeroPedido, int idPedido, string destinoRoteirizador)
        {
            // Same lookup and checks as GerarItemFaturadoCarga, but only the destination is
            // changed and the list number is left untouched.
            var itemFaturado = ItemFaturadoRepository.Repository.ObterItemFaturadoParaAtualizacaoCarga(numeroPedido, idPedido, true);
            if (itemFaturado == null)
            {
                throw new ServiceLayerException(string.Format("Item faturado não encontrado para os parâmetros informados [Pedido: {0}, " +
                                                              "IdItem: {1}].", numeroPedido, idPedido));
            }
            if (itemFaturado.DataFaturamento.HasValue)
            {
                throw new ServiceLayerException(string.Format("Não é possível gerar carga! Motivo: Item Faturado [Pedido: {0}, " +
                                                              "IdItem: {1}] já faturado.", numeroPedido, idPedido));
            }
            if (itemFaturado.DataCancelamento.HasValue)
            {
                throw new ServiceLayerException(string.Format("Não é possível gerar carga! Motivo: Item Faturado [Pedido: {0}, " +
                                                              "IdItem: {1}] já cancelado.", numeroPedido, idPedido));
            }
            // Only the value 1 marks an item as a routing candidate; any other value is rejected.
            if (itemFaturado.Roteirizador != 1)
            {
                throw new ServiceLayerException(string.Format("Não é possível gerar carga! Motivo: Item Faturado [Pedido: {0}, " +
                                                              "IdItem: {1}] não é candidato para roteirização.", numeroPedido, idPedido));
            }

            // The save is flushed for each item, so earlier items of the same order are already
            // written when a later item throws.
            itemFaturado.DestinoRoteirizador = destinoRoteirizador;
            ItemFaturadoRepository.Repository.SaveOrUpdate(itemFaturado);
            ItemFaturadoRepository.Repository.Flush();
        }

        /// <summary>
        /// Gives every listed item of one order the same next shipment number and returns that
        /// number with the order number.
        /// </summary>
        [Transaction()]
        public OrcamentoCargaIntegracaoContract GerarNumeroRemessa(OrcamentoCargaContract orcamentoCarga)
        {
            // The number is taken once, before the loop. For example, if the repository returns 3,
            // every item in the request gets shipment 3.
            int numeroRemessa = ItemPedidoRepository.Repository.ObterNumeroProximaRemessa(orcamentoCarga.Orcamento);

            foreach (var item in orcamentoCarga.Itens)
            {
                var itemPedido = ItemPedidoRepository.Repository.ObterPorPedidoEIdItem(orcamentoCarga.Orcamento, item.IdItem);
                // A missing item aborts the call with an exception, so the transaction does not
                // complete normally and the caller gets no result.
                if(itemPedido == null)                
                    throw new ServiceLayerException(string.Format("Não foi possível localizar o item do pedido ({0}) " +"vinculado ao pedido ({1}) informado.",item.IdItem, orcamentoCarga.Orcamento));
                // Items are saved without a flush, so the changes go to the database with the
                // transaction. An empty item list still returns the number and updates nothing.
                itemPedido.Remessa = numeroRemessa;
                ItemPedidoRepository.Repository.SaveOrUpdate(itemPedido);
            }
            var retorno = new OrcamentoCargaIntegracaoContract()
            {
                NumeroOrcamento = orcamentoCarga.Orcamento,
                NumeroRemessa = numeroRemessa
            };

            return retorno;
        }	

        /// <summary>
        /// Método responsável por obter cargas aguardando roteirização
        /// </summary>
        /// <param name="numeroPagina">O número da página desejada</param>
        /// <param name="tamanhoPagina">O tamanho da página desejada</param>
        /// <param name="oidIntegracao">Oid da integração contrato que esta sendo consumido</param>
        /// <param name="dataInicial">Data de envio inicial das cargas</param>
        /// <param name="dataFinal">Data de envio final das cargas</param>
        public PageMessage<CargasAguardandoRoteirizacaoContract> ObterCargasAguardandoRoteirizacao(int? numeroPagina, int? tamanhoPagina, int? oidIntegracao, DateTime? dataInicial, DateTime? dataFinal)
        {
            // Page defaults are applied before the query. For example, a page of 0 and a size of
            // -5 become page 1 and size 10.
            PageMessage<CargasAguardandoRoteirizacaoContract> cargasAguardandoRoteirizacao;

            if (numeroPagina == null || numeroPagina <= 0)
                numeroPagina = 1;

            if (tamanhoPagina == null || tamanhoPagina <= 0)
                tamanhoPagina = 10;

            // A null integration id is allowed and passed on as null. Any given value must equal
            // the router integration id.
            if (oidIntegracao.HasValue && oidIntegracao != TipoIntegracaoSistema.Roteirizador.ToInt32())
                throw new ServiceLayerException($"Parâmetro OidIntegracao [{oidIntegracao}] inválido");

            // After the defaults are applied, both paging values are non-null, so the conversions
            // cannot see a null.
            cargasAguardandoRoteirizacao = PedidoRepository.Repository.ObterCargasAguardandoRoteirizacao(Convert.ToInt32(numeroPagina), Convert.ToInt32(tamanhoPagina), oidIntegracao, dataInicial, dataFinal);

            return cargasAguardandoRoteirizacao;
        }

        #endregion

        #region Pedido E-Commerce

        /// <summary>
        /// Gravar as informações do pedido E-Commerce
        /// Pedido E-Commerce atrelado a mais de uma forma de pagamento pode ser encontrado 
        /// em ORC_PEDIDO_ECOMMERCE e cada forma de pagamento poderá ser encontrado nos dados
        /// informados no json de plataforma de integração contido em ORC_PEDIDO_ECOMMERCE_TRANSACAO.
        /// </summary>
        /// <param name="contract">Dados da requisição</param>
        /// <returns>Informa se foi possível incluir o pedido E-Commerce</returns>
        [Transaction(IsolationLevel.ReadUncommitted)] //Dica para não incluir o lock no sql.
        public Result<bool> GravarPedidoEcommerce(PedidoEcommercePostContract contract)
        {
            // Every exception, including the validation ones below, is turned into an error
            // Result, so callers must check HasError instead of catching.
            try
            {
                // The platform id must be a defined value of the platform enum, whatever the rest
                // of the request holds.
                if (!Enum.IsDefined(typeof(PlataformaIntegradorECommerce), contract.OidPlataforma))
                    throw new ServiceLayerException($"Plataforma de integração ecommerce inexistente, " +
                                                    $"desativada ou não integra produtos via API para " +
                                                    $"o OidPlataforma [{contract.OidPlataforma}] informado.");

                // The check is on the value, not on null: 7 or less is rejected, and 8 is the
                // lowest order number accepted.
                if (contract.NumeroPedidoERP <= 7)
                    throw new ArgumentNullException("Número pedido ERP deve ser maior que 7");

                // At least one payment method is required, because each one becomes its own
                // transaction row below.
                if (contract.FormasDePagamento == null || contract.FormasDePagamento.Count() <= 0)
                    throw new ArgumentNullException("Nenhuma forma de pagamento foi informada");

                // The ERP order number is the lookup key, so sending the same number twice is
                // refused rather than overwritten.
                var pedidoEcommerce = PedidoEcommerceRepository.Repository.Get(contract.NumeroPedidoERP);
                if (pedidoEcommerce != null)
                {
                    throw new ServiceLayerException("Pedido já cadastrado");
                }

                // Both the import and update timestamps come from one database clock read, so they
                // are equal on a new record.
                var dataAtual = PedidoEcommerceRepository.Repository.ObterDataHoraBancoDeDados();
                var pedidoEcommerceNew = new PedidoECommerce
                {
                    NumeroPedidoErp = contract.NumeroPedidoERP,
                    NumeroPedidoIntegrador = contract.NumeroPedidoIntegrador,
                    DataPedido = contract.DataPedidoIntegrador,
                    OidPlataforma = contract.OidPlataforma,
                    StatusECommerce = contract.StatusPedidoIntegrador,
                    DataImportacao = dataAtual,
                    DataAtualizacao = dataAtual,
                    IdMercadoECommerce = contract.IdMercadoECommerce,
                    NumeroPedidoSequencial = contract.IdPedidoIntegrador.ToString(),
                    JsonCriacao = contract.JsonCriacaoPedido,
                    JsonPlataformaIntegracao = contract.JsonPlataformaIntegracao,
                    TaxaMercadoPago = contract.TaxaMercadoPago,
                    TaxaMercadoLivre = contract.TaxaMercadoLivre,
                    TarifaVenda = contract.TarifaVenda
                };
                // A null or empty marketplace leaves the property at whatever the new entity holds
                // by default.
                if(!string.IsNullOrEmpty(contract.MarketPlace))
                    pedidoEcommerceNew.MarketPlace = contract.MarketPlace;
                // The header is saved before its transactions, and each transaction carries the
                // ERP order number as its link back to the header.
                pedidoEcommerceNew.SaveOrUpdate();

                // One transaction row is written per payment method, in request order, with its
                // amounts, installments and card or bank slip data.
                foreach (var formaDePagamento in contract.FormasDePagamento)
                {
                    var transacaoPedidoEcommerce = new TransacaoPedidoEcommerce()
                    {
                        NumeroPedido = contract.NumeroPedidoERP,
                        OidIdentificacao = formaDePagamento.OidTipoDocumentoOuAdmCartao,
                        IdentificacaoEcommerce = formaDePagamento.NomeDocumentoIntegrador,
                        Valor = formaDePagamento.Valor,
                        DataPagamento = formaDePagamento.DataPagamento,
                        NumeroParcelas = formaDePagamento.NumeroParcelas,
                        ValorParcelas = formaDePagamento.ValorParcela,
                        NSU = formaDePagamento.NSU,
                        Autorizacao = formaDePagamento.AutorizacaoCartao,
                        CodigoBarras = formaDePagamento.CodigoBarra,
                        NossoNumero = formaDePagamento.NossoNumero,
                        DataVencimento = formaDePagamento.DataVencimento
                    };

                    transacaoPedidoEcommerce.SaveOrUpdate();
                }                

                // Data is true only on this path. The error path leaves it at the default for
                // bool, which is false.
                return new Result<bool>()
                {
                    Data = true,
                    Error = null,
                    HasError = false
                };
            }
            catch (Exception ex)
            {
                // Rollback-only discards the header and any transaction rows saved before the
                // failure, even though the method returns normally.
                TransactionInterceptor.CurrentTransactionStatus.SetRollbackOnly();
                return new Result<bool>
                {
                    HasError = true,
                    Error = new Error { UserMessage = ex.Message }
                };
            }
        }

        /// <summary>
        /// Atualizar pedido E-Commerce
        /// Pedido E-Commerce atrelado a mais de uma forma de pagamento pode ser encontrado 
        /// em ORC_PEDIDO_ECOMMERCE e cada forma de pagamento poderá ser encontrado nos dados
        /// informados no json de plataforma de integração contido em ORC_PEDIDO_ECOMMERCE_TRANSACAO.
        /// </summary>
        /// <param name="contract">Dados da requisição</param>
        /// <returns>Informa se foi possível atualizar o pedido E-Commerce</returns>
        public Result<bool> AtualizarPedidoEcommerce(PedidoEcommercePutContract contract)
        {
            // Only the closing date, status and update time are changed. Every other field keeps
            // what GravarPedidoEcommerce stored.
            try
            {
                if (!Enum.IsDefined(typeof(PlataformaIntegradorECommerce), contract.OidPlataforma))
                    throw new ServiceLayerException($"Plataforma de integração ecommerce inexistente, " +
                                                    $"desativada ou não integra produtos via API para " +
                                                    $"o OidPlataforma [{contract.OidPlataforma}] informado.");

                //Obtem o pedido
                var pedidoECommerce = PedidoEcommerceRepository.Repository.Get(contract.NumeroPedidoERP);
                
                // Both numbers must match the stored order, so a correct ERP number sent with a
                // different integrator number is reported as not found.
                if (pedidoECommerce == null || pedidoECommerce.NumeroPedidoIntegrador != contract.NumeroPedidoIntegrador)
                    throw new ServiceLayerException($"Pedido de número ERP {contract.NumeroPedidoERP} " +
                                                     $"e de número Integrador " +
                                                     $"{(string.IsNullOrWhiteSpace(contract.NumeroPedidoIntegrador) ? "Não informado" : contract.NumeroPedidoIntegrador)}" +
                                                     $" não encontrado.");

                //Seta valores aos atributos
                pedidoECommerce.DataEncerramento = contract.DataEncerramento;
                pedidoECommerce.StatusECommerce = contract.StatusPedidoIntegrador;
                // The update time comes from the database clock, not from the application server.
                pedidoECommerce.DataAtualizacao = PedidoEcommerceRepository.Repository.ObterDataHoraBancoDeDados();

                //Atualiza o pedido no banco
                pedidoECommerce.SaveOrUpdate();

                return new Result<bool>()
                {
                    Data = true,
                    Error = null,
                    HasError = false
                };
            }
            catch (Exception ex)
            {
                // Failures come back as a Result with Data false and the exception message.
                return new Result<bool>
                {
                    Data = false,
                    Error = new Error { UserMessage = ex.Message },
                    HasError = true
                };
            }
        }

        /// <summary>
        /// Obtém algumas informações de pedido E-Commerce que não estão na situação encerrado (Concluído)
        /// </summary>
        /// <param name="oidPlataforma">Integra produtos via API</param>
        /// <returns>Lista de pedidos E-Commerce não encerrados</returns>
        public Result<IList<PedidosNaoEncerradosContract>> ObterPedidosNaoEncerrados(int oidPlataforma)
        {
            try
            {
                // The platform is checked before querying, so an unknown id returns an error
                // Result instead of an empty list.
                if (!Enum.IsDefined(typeof(PlataformaIntegradorECommerce), oidPlataforma))
                    throw new ServiceLayerException($"Plataforma de integração ecommerce inexistente, " +
                                                    $"desativada ou não integra produtos via API para " +
                                                    $"o OidPlataforma [{oidPlataforma}] informado.");

                // The list comes straight from the repository, and no further filtering or mapping
                // is done here.
                var retorno = PedidoEcommerceRepository.Repository.
                              ObterPedidosNaoEncerrados(oidPlataforma);

                return new Result<IList<PedidosNaoEncerradosContract>>
                {
                    HasError = false,
                    Error = null,
                    Data = retorno
                };
            }
            catch (Exception ex)
            {
                // Data is null on error, so callers must test HasError before using the list.
                return new Result<IList<PedidosNaoEncerradosContract>>
                {
                    Data = null,
                    HasError = true,
                    Error = new Error { UserMessage = ex.Message }
                };
            }
        }

        /// <summary>
        /// Obtém os pedidos E-Commerce Faturado e Não Entregue
        /// </summary>
        /// <param name="oidPlataforma">Integra produtos via API</param>
        /// <returns>Lista</returns>
        public Result<IList<PedidoECommerceFaturadoNaoEntregueContract>> ObterPedidosECommerceFaturadoNaoEntregue(int oidPlataforma)
        {
            try
            {
                // Zero is rejected outright. Only positive ids are checked against the platform
                // enum, so a negative id such as -1 goes to the repository unchecked.
                if (oidPlataforma == 0)
                    throw new ServiceLayerException("É necessário informar o OidPlataforma.");

                if (oidPlataforma > 0)
                    if (!Enum.IsDefined(typeof(PlataformaIntegradorECommerce), oidPlataforma))
                        throw new ServiceLayerException($"Plataforma de integração ecommerce inexistente, " +
                                                        $"desativada ou não integra produtos via API para " +
                                                        $"o OidPlataforma [{oidPlataforma}] informado.");

                // The query goes through the order repository rather than the e-commerce order
                // repository used by the methods above.
                var retorno = PedidoRepository.Repository.ObterPedidosECommerceFaturadoNaoEntregue(oidPlataforma);

                return new Result<IList<PedidoECommerceFaturadoNaoEntregueContract>>
                {
                    HasError = false,
                    Data = retorno,
                    Error = null
                };
            }
            catch (Exception ex)
            {
                return new Result<IList<PedidoECommerceFaturadoNaoEntregueContract>>
                {
                    HasError = true,
                    Data = null,
                    Error = new Error { UserMessage = ex.Message }
                };
            }
        }

        #endregion

        /// <summary>
        /// Loads the quote by its identifier and lets the quote itself decide whether the customer
        /// lacks a sales area.
        /// </summary>
        public bool VerificarClienteSemAreaVenda(string identificadorOrcamento, int codigoCliente)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            return orcamento.ValidarClienteSemAreaDeVenda(codigoCliente);
        }

        /// <summary>
        /// Returns true or throws; false is never returned.
        /// </summary>
        public bool ValidarOrcamentoPodeSerDuplicado(int numeroPedido)
        {
            // The blocking rule applies only when the parameter is not "S". Because &&
            // short-circuits, the order's apportionment is not queried at all when the parameter
            // is "S".
            if (ParametroRepository.Repository.ObterParametro("EXIBIR_OUTRAS_DESPESAS_ITENS_ORCAMENTO") != "S"
                && PedidoRepository.Repository.PedidoTeveRateioOutrasDespesas(numeroPedido))
                throw new DomainLayerException("Não é possível duplicar orçamento que possui rateio de outras despesas inclusas");

            return true;
        }

        /// <summary>
        /// Returns true only when there is at least one conference item and the branch of every
        /// item has the additive with non-empty text. A null order, a null item list or an empty
        /// item list gives false.
        /// </summary>
        private bool ValidarFilialUsaWMs(PedidoParaConferenciaContract dadospedido)
        {
            // The flag starts false, so the method returns false when the item list is skipped.
            bool usaWms = false;
            if (dadospedido != null && dadospedido.ItensConferencia != null && dadospedido.ItensConferencia.Count > 0)
            {
                // Starting at 0 makes the first item always fetch the additive, because the
                // previous branch is then 7 or less.
                int oidFilialAnterior = 0;
                Aditivo aditivo = null;
                foreach (var item in dadospedido.ItensConferencia)
                {
                    // The flag is set to true for every item and cleared only when that item's
                    // additive check fails.
                    usaWms = true;
                    // An item's pickup branch is used when it is above 7; otherwise the order's
                    // own branch is used. For example, with order branch 10, items with pickup 0
                    // and 12 resolve to 10 and 12.
                    int oidFilial = item.OidFilialRetirada > 7 ? item.OidFilialRetirada : dadospedido.OidFilial;

                    // The additive is fetched again only when the branch differs from the previous
                    // item's branch. Branches A, A, B cost two fetches, while A, B, A costs three.
                    if (oidFilialAnterior <= 7 || oidFilialAnterior != oidFilial)
                        aditivo = AditivoRepository.Repository.ObterPeloTipoDadoAdicional(oidFilial, 38588, true);

                    oidFilialAnterior = oidFilial;

                    // A missing additive or one with empty text ends the scan at once, so later
                    // items are never checked.
                    if (aditivo == null || string.IsNullOrEmpty(aditivo.ValorTexto))
                        usaWms = false;

                    if (!usaWms)
                        break;
                }
            }
            // The result reflects the last item checked, which is true only if every item passed.
            return usaWms;
        }
    }
}
