/*
 * Records how the route planner integration is going for order items, and exposes paged queries
 * over those records, as a WCF service. Gravar checks a contract and loads the order item, then
 * hands off to GravarControleRoterizadorPedido, which creates or updates the control row for the
 * order and item and adds a history row on each save. AtualizarStatusPorPedidoRemessa sets one
 * status on every control row of an order and shipment. When a romaneio id is sent, it also
 * updates invoice control rows. Both query methods share the same page and date checks, and data
 * access goes through the static Repository members of the aliased repository types.
 */
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Core.Logging;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts;
using GalraRo.Domain.Orcamento.Contracts.Integracao;
using GalraRo.Domain.Orcamento.Entities.Integracao;
using GalraRo.Entidades.Venda;
using GalraRo.Repositorios.Integracao;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;
using Newtonsoft.Json;
using Spring.Transaction.Interceptor;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ControleRoteirizadorPedidoRepository = GalraRo.Spring.Data.DomainBaseRepository<GalraRo.Domain.Orcamento.Entities.Integracao.ControleRoteirizadorPedido, GalraRo.Repositorios.Integracao.IControleRoteirizadorPedidoRepository>;
using ControleRoteirizadorNotaFiscalRepository = GalraRo.Spring.Data.DomainBaseRepository<GalraRo.Domain.Orcamento.Entities.Integracao.ControleRoteirizadorNotaFiscal, GalraRo.Repositorios.Integracao.IControleRoteirizadorNotaFiscalRepository>;
using ItemPedidoRepository = GalraRo.Spring.Data.DomainBaseRepository<GalraRo.Entidades.Venda.ItemPedido, GalraRo.Repositorios.Venda.Orcamento.IItemPedidoRepository>;

namespace GalraRo.Integracao.Servicos
{
    /// <summary>
    /// PerCall gives every call its own service instance, so no state is shared between calls.
    /// AddressFilterMode.Any accepts messages whatever their To address is.
    /// </summary>
    [System.ServiceModel.ServiceBehavior(InstanceContextMode = System.ServiceModel.InstanceContextMode.PerCall,
                         AddressFilterMode = System.ServiceModel.AddressFilterMode.Any)]
    public class ControleRoteirizadorPedidoService : IControleRoteirizadorPedidoService
    {

        /// <summary>
        /// Spring.NET runs the method as a transaction at ReadUncommitted isolation, so every save
        /// in one call, including the loop over duplicates, belongs to that one transaction.
        /// </summary>
        [TransactionAttribute(IsolationLevel.ReadUncommitted)]
        public bool Gravar(ControleRoteirizadorPedidoContract controleRoteirizadorPedidoContract)
        {
            // The contract is serialized before validation, so a null contract is logged as the
            // text null.
            LogHelper.Performance<ControleRoteirizadorPedidoService>($"Ficha 408795 - Gravar - parametro ={JsonConvert.SerializeObject(controleRoteirizadorPedidoContract)}", true);
            // Set once the duplicate branch has saved, so that the normal single-item path below
            // is skipped.
            bool pedidoDuplicado = false;

            if (controleRoteirizadorPedidoContract == null)
                throw new ArgumentNullException("Contrato não informado.");

            // Only values declared in SituacaoIntegracaoSistema pass, so a status number outside
            // the enum is rejected here.
            if (!Enum.IsDefined(typeof(SituacaoIntegracaoSistema), controleRoteirizadorPedidoContract.OidStatus))
                throw new ArgumentException("Oid status não informado ou inválido.");

            // Zero is treated as a missing order number, and the item id check below treats zero
            // the same way.
            if (controleRoteirizadorPedidoContract.NumeroPedido == 0)
                throw new ArgumentException("Número do pedido não informado. Não pode ser vazio.");

            if (controleRoteirizadorPedidoContract.IdItemPedido == 0)
                throw new ArgumentException("Item do pedido não informado. Não pode ser vazio.");

            // Null or empty text is rejected, but whitespace-only text passes here and becomes
            // empty after TrimEnd when it is saved.
            if (string.IsNullOrEmpty(controleRoteirizadorPedidoContract.Observacao))
                throw new ArgumentException("Observação não informada! Não pode ser vazio.");

            ItemPedido itemPedido = null;
            try
            {
                // When the data layer finds more than one row for this id, it throws instead of
                // returning an item, and the catch below detects that case by the message text.
                itemPedido = ItemPedidoRepository.Repository.Get(controleRoteirizadorPedidoContract.IdItemPedido);
            }
            catch (Exception errorDuplicada)
            {
                // The match needs the exact message text with this item id, so any other exception
                // is rethrown as is.
                if (errorDuplicada.Message.Contains($"More than one row with the given identifier was found: {controleRoteirizadorPedidoContract.IdItemPedido}"))
                {
                    // Duplicates are accepted only for an ExcluidoComSucesso status. For any other
                    // status the duplicate error is rethrown, and nothing is saved for the item.
                    if (controleRoteirizadorPedidoContract.OidStatus != (int)SituacaoIntegracaoSistema.ExcluidoComSucesso)
                    {
                        throw errorDuplicada;
                    }

                    pedidoDuplicado = true;
                    // Lists the duplicate item rows for this item id and order number. A null or
                    // empty list rethrows the original error, so nothing is saved.
                    var itensDuplicados = ItemPedidoRepository.Repository.ListarItensComErroDuplicidade(controleRoteirizadorPedidoContract.IdItemPedido, controleRoteirizadorPedidoContract.NumeroPedido);
                    if (itensDuplicados == null || !itensDuplicados.HasItems())
                    {
                        throw errorDuplicada;
                    }

                    // Each pass sends the same contract to the save method, which finds the
                    // control row by the contract's order number and item id. So every duplicate
                    // adds its own history row for that order and item.
                    foreach (ItemPedido item in itensDuplicados)
                    {
                        // The caller's observation is replaced by this fixed text before any save,
                        // and the original text is not kept.
                        controleRoteirizadorPedidoContract.Observacao = $"Mais de um elemento foi encontrado para o item do pedido com Id: {controleRoteirizadorPedidoContract.IdItemPedido} na tabela ItemFaturado.";
                        GravarControleRoterizadorPedido(controleRoteirizadorPedidoContract, item);
                    }

                }
                else
                    throw errorDuplicada;
            }

            // Runs only when Get returned without the duplicate error.
            if (!pedidoDuplicado)
            {
                if (itemPedido == null)
                    throw new ArgumentException("Item do pedido não encontrado (" + controleRoteirizadorPedidoContract.IdItemPedido + ").");

                // The item must belong to the order that was sent. For example, item 55 of order
                // 1001 sent with order 1002 is rejected.
                if (itemPedido.Pedido.Numero != controleRoteirizadorPedidoContract.NumeroPedido)
                    throw new ArgumentException("O item do pedido (" + controleRoteirizadorPedidoContract.IdItemPedido + ") não está vinculado ao pedido informado (" + controleRoteirizadorPedidoContract.NumeroPedido + ").");

                GravarControleRoterizadorPedido(controleRoteirizadorPedidoContract, itemPedido);
            }

            // Every path that completes returns true, and every failure reaches the caller as an
            // exception.
            return true;
        }

        /// <summary>
        /// Método que grava o histórico de comunicação com o roteirizador.
        /// </summary>
        /// <param name="controleRoteirizadorPedidoContract">Instância do Contrato.</param>
        /// <param name="itemPedido">Instância do Item Pedido.</param>
        private void GravarControleRoterizadorPedido(ControleRoteirizadorPedidoContract controleRoteirizadorPedidoContract, ItemPedido itemPedido)
        {
            LogHelper.Performance<ControleRoteirizadorPedidoService>($"Ficha 408795 - GravarControleRoterizadorPedido - parametro ={JsonConvert.SerializeObject(controleRoteirizadorPedidoContract)}", true);

            // Takes the time from the database clock once, so CriadoEm, DataStatus and the history
            // row all carry the same timestamp.
            DateTime dataHoraAtualFaturamento = ControleRoteirizadorPedidoRepository.Repository.ObterDataHoraBancoDeDados();
            var observacaoHistorico = string.Empty;

            // Finds the existing control row for this order number and item id, or null when none
            // exists yet.
            ControleRoteirizadorPedido repositorioPedidoRoteirizador = ControleRoteirizadorPedidoRepository.Repository.ObterPorPedidoItem(controleRoteirizadorPedidoContract.NumeroPedido, controleRoteirizadorPedidoContract.IdItemPedido);

            // A new row takes its order, item, shipment and creation time from the contract and
            // the database clock. Its status is set further down.
            if (repositorioPedidoRoteirizador == null)
            {
                repositorioPedidoRoteirizador = new ControleRoteirizadorPedido();
                repositorioPedidoRoteirizador.NumeroPedido = controleRoteirizadorPedidoContract.NumeroPedido;
                repositorioPedidoRoteirizador.IdItemPedido = controleRoteirizadorPedidoContract.IdItemPedido;
                repositorioPedidoRoteirizador.Remessa = controleRoteirizadorPedidoContract.Remessa;
                repositorioPedidoRoteirizador.CriadoEm = dataHoraAtualFaturamento;
            }

            // Checks the stored status before it is overwritten below. Only a row that was
            // PendenteEnvio or ExcluidoComSucesso takes the new Remessa. For example, a stored
            // Remessa of 3 with a contract Remessa of 5 becomes 5, and the history row gets the
            // note that it changed from 3 to 5.
            if (repositorioPedidoRoteirizador.OidStatus == (int)SituacaoIntegracaoSistema.PendenteEnvio ||
                repositorioPedidoRoteirizador.OidStatus == (int)SituacaoIntegracaoSistema.ExcluidoComSucesso)
            {
                int remessaAnterior = repositorioPedidoRoteirizador.Remessa;
                repositorioPedidoRoteirizador.Remessa = controleRoteirizadorPedidoContract.Remessa;
                observacaoHistorico = $" | [Remessa alterada de {remessaAnterior} para {repositorioPedidoRoteirizador.Remessa} " +
                                       "pois o registro estava PendenteEnvio ou ExcluidoComSucesso].";
            }

            // Trailing spaces are removed first, so they don't count toward the length limit.
            controleRoteirizadorPedidoContract.Observacao = controleRoteirizadorPedidoContract.Observacao.TrimEnd();

            // Text longer than 254 characters is cut to its first 253. For example, 300 characters
            // become 253, and exactly 254 are kept.
            if (controleRoteirizadorPedidoContract.Observacao.Length > 254)
                controleRoteirizadorPedidoContract.Observacao = controleRoteirizadorPedidoContract.Observacao.Substring(0, 253);

            // The status always comes from the contract. This happens after the shipment check
            // above, which needs the old status.
            repositorioPedidoRoteirizador.OidStatus = controleRoteirizadorPedidoContract.OidStatus;
            repositorioPedidoRoteirizador.Observacao = controleRoteirizadorPedidoContract.Observacao;
            repositorioPedidoRoteirizador.DataStatus = dataHoraAtualFaturamento;
            // An empty JSON payload keeps the one stored before.
            if (!string.IsNullOrEmpty(controleRoteirizadorPedidoContract.JsonEnviadoRoteirizador))
                repositorioPedidoRoteirizador.JsonEnviadoRoteirizador = controleRoteirizadorPedidoContract.JsonEnviadoRoteirizador;
            // The romaneio id is copied as it comes, so a zero in the contract replaces any stored
            // value.
            repositorioPedidoRoteirizador.IdRomaneioRoteirizador = controleRoteirizadorPedidoContract.IdRomaneioRoteirizador;
            repositorioPedidoRoteirizador.SaveOrUpdate();

            // The history row repeats the saved status and observation and appends the shipment
            // note when there is one. That note never reaches the control row's own Observacao.
            var controleRoteirizadorPedidoHistorico = new ControleRoteirizadorPedidoHistorico
            {
                ControleRoteirizadorPedido = repositorioPedidoRoteirizador,
                OidStatus = repositorioPedidoRoteirizador.OidStatus,
                DataStatus = dataHoraAtualFaturamento,
                Observacao = repositorioPedidoRoteirizador.Observacao + observacaoHistorico
            };

            controleRoteirizadorPedidoHistorico.SaveOrUpdate();
        }

        /// <summary>
        /// Same transaction setting as Gravar, so all control, history and invoice saves of one
        /// call share one transaction.
        /// </summary>
        [TransactionAttribute(IsolationLevel.ReadUncommitted)]
        public bool AtualizarStatusPorPedidoRemessa(ControleRoteirizadorPedidoContract controleRoteirizadorPedidoContract)
        {
            LogHelper.Performance<ControleRoteirizadorPedidoService>($"Ficha 408795 - AtualizarStatusPorPedidoRemessa - parametro ={JsonConvert.SerializeObject(controleRoteirizadorPedidoContract)}", true);
            // Cuts text over 254 characters to 253 before the checks. The null-conditional
            // operators let a null contract reach the ArgumentNullException below.
            if (controleRoteirizadorPedidoContract?.Observacao?.Length > 254)
                controleRoteirizadorPedidoContract.Observacao = controleRoteirizadorPedidoContract.Observacao.Substring(0, 253);

            if (controleRoteirizadorPedidoContract == null)
                throw new ArgumentNullException("Contrato não informado.");

            if (!Enum.IsDefined(typeof(SituacaoIntegracaoSistema), controleRoteirizadorPedidoContract.OidStatus))
                throw new ArgumentException("Oid status não informado ou inválido.");

            if (controleRoteirizadorPedidoContract.NumeroPedido == 0)
                throw new ArgumentException("Número do pedido não informado. Não pode ser vazio.");

            if (string.IsNullOrEmpty(controleRoteirizadorPedidoContract.Observacao))
                throw new ArgumentException("Observação não informada! Não pode ser vazio.");

            // This path works by order and shipment, so no item id is needed. Remessa is not
            // checked, so zero is passed on as it is.
            IList<ControleRoteirizadorPedido> lstRepositorioPedidoRoteirizador = ControleRoteirizadorPedidoRepository.Repository.ObterListaPorPedidoRemessa(controleRoteirizadorPedidoContract.NumeroPedido, controleRoteirizadorPedidoContract.Remessa);

            // No matching rows give a ServiceLayerException, unlike the argument checks above.
            if (lstRepositorioPedidoRoteirizador == null || lstRepositorioPedidoRoteirizador.Count == 0)
                throw new ServiceLayerException($"Não foram encontrados registros para o pedido [{ controleRoteirizadorPedidoContract.NumeroPedido }]" +
                    $" e remessa [{controleRoteirizadorPedidoContract.Remessa}] informados.");

            // One database timestamp serves every control row, history row and invoice row updated
            // in this call.
            DateTime dataHoraAtualBD = ControleRoteirizadorPedidoRepository.Repository.ObterDataHoraBancoDeDados();

            foreach (var repositorioPedidoRoteirizador in lstRepositorioPedidoRoteirizador)
            {
                repositorioPedidoRoteirizador.OidStatus = controleRoteirizadorPedidoContract.OidStatus;
                repositorioPedidoRoteirizador.Observacao = controleRoteirizadorPedidoContract.Observacao.Left(254);
                repositorioPedidoRoteirizador.IdRomaneioRoteirizador = controleRoteirizadorPedidoContract.IdRomaneioRoteirizador;
                repositorioPedidoRoteirizador.DataStatus = dataHoraAtualBD;
                // A row with no creation time, at or below DateTime.MinValue, gets the current
                // database time.
                if (repositorioPedidoRoteirizador.CriadoEm <= DateTime.MinValue)
                    repositorioPedidoRoteirizador.CriadoEm = dataHoraAtualBD;
                if (!string.IsNullOrEmpty(controleRoteirizadorPedidoContract.JsonEnviadoRoteirizador))
                    repositorioPedidoRoteirizador.JsonEnviadoRoteirizador = controleRoteirizadorPedidoContract.JsonEnviadoRoteirizador;
                repositorioPedidoRoteirizador.SaveOrUpdate();

                // Adds one history row for each control row, and all of them carry the same
                // status, time and text.
                var controleRoteirizadorPedidoHistorico = new ControleRoteirizadorPedidoHistorico
                {
                    ControleRoteirizadorPedido = repositorioPedidoRoteirizador,
                    OidStatus = repositorioPedidoRoteirizador.OidStatus,
                    DataStatus = dataHoraAtualBD,
                    Observacao = repositorioPedidoRoteirizador.Observacao
                };

                controleRoteirizadorPedidoHistorico.SaveOrUpdate();
            }

            // Invoice rows are read only when a romaneio id above zero is sent, and only for the
            // item of the first control row. Other items of the same order and shipment are not
            // looked up here. The list is known to be non-empty, so FirstOrDefault has a row.
            List<ControleRoteirizadorNotaFiscal> lstRepositorioNotaFiscalPedidoRoteirizador = controleRoteirizadorPedidoContract.IdRomaneioRoteirizador > 0
                ? ControleRoteirizadorNotaFiscalRepository.Repository.ObterPorItemPedido(lstRepositorioPedidoRoteirizador.FirstOrDefault().IdItemPedido) : null;

            if (lstRepositorioNotaFiscalPedidoRoteirizador != null && lstRepositorioNotaFiscalPedidoRoteirizador.Count > 0)
            {
                // Each invoice row keeps its own status, and only its update time, observation and
                // romaneio id change. Its history row records that unchanged status.
                lstRepositorioNotaFiscalPedidoRoteirizador.ForEach(controleRoteirizadorNotaFiscal =>
                {
                    controleRoteirizadorNotaFiscal.AtualizadoEm = dataHoraAtualBD;
                    controleRoteirizadorNotaFiscal.Observacao = controleRoteirizadorPedidoContract.Observacao;
                    controleRoteirizadorNotaFiscal.IDRomaneioRoteirizador = controleRoteirizadorPedidoContract.IdRomaneioRoteirizador;
                    controleRoteirizadorNotaFiscal.SaveOrUpdate();

                    var controleRoteirizadorNotaFiscalHistorico = new ControleRoteirizadorNotaFiscalHistorico
                    {
                        ControleRoteirizadorNotaFiscal = controleRoteirizadorNotaFiscal,
                        OidStatus = controleRoteirizadorNotaFiscal.OidStatus,
                        CriadoEm = dataHoraAtualBD,
                        Observacao = controleRoteirizadorPedidoContract.Observacao
                    };

                    controleRoteirizadorNotaFiscalHistorico.SaveOrUpdate();
                });
            }

            return true;
        }

        /// <summary>
        /// Método que retorna os controles do roteirizador por Pedido e ItemPedido
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns>retorna os registros do filtro.</returns>
        public PageMessage<ControleRoteirizadorPedidoReturnContract> ObterControlesRoteirizacaoPorPedidoItem(FiltroControleRoteirizadorPedidoContract filtro)
        {
            LogHelper.Performance<ControleRoteirizadorPedidoService>($"Ficha 408795 - ObterControlesRoteirizacaoPorPedidoItem - parametro ={JsonConvert.SerializeObject(filtro)}", true);

            // Zero page size defaults to 10 and zero page number to 1, while other values pass
            // through. For example, a filter with both set to 0 asks for page 1 of 10 rows.
            if (filtro.TamanhoPagina == 0)
                filtro.TamanhoPagina = 10;

            if (filtro.NumeroPagina == 0)
                filtro.NumeroPagina = 1;

            // The status filter is optional and is checked against the enum only when it is
            // present.
            if (filtro.OidStatus.HasValue && !Enum.IsDefined(typeof(SituacaoIntegracaoSistema), filtro.OidStatus))
                throw new ArgumentException("Oid status não informado ou inválido.");

            // Dates are compared only when both are given. Equal dates pass, and a range with one
            // end open goes to the query as is.
            if (filtro.DataInicial.HasValue && filtro.DataFinal.HasValue)
                if (DateTime.Compare(filtro.DataInicial.Value, filtro.DataFinal.Value) > 0)
                    throw new ArgumentException($"Filtros de data inválido! DataInicial[{filtro.DataInicial}] posterior a DataFinal[{filtro.DataFinal}].");

            // The repository does the filtering and the paging, and the service only checks and
            // fills in the filter.
            var listaPedidosRoteirizador = ControleRoteirizadorPedidoRepository.Repository.Obter(filtro.NumeroPedido, filtro.Remessa,
                    filtro.IdItemPedido, filtro.OidStatus, filtro.DataInicial, filtro.DataFinal, filtro.NumeroPagina, filtro.TamanhoPagina);

            if (listaPedidosRoteirizador != null && listaPedidosRoteirizador.HasEntities)
            {
                foreach (var pedido in listaPedidosRoteirizador.Entities)
                {
                    // Each record's history list is put in ascending order of DataStatus in
                    // memory, before mapping, so the returned history reads in time order.
                    pedido.Historicos = pedido.Historicos.OrderBy(c => c.DataStatus).ToList();
                }
            }

            // A null repository result gives a null return instead of an empty page.
            var entities = listaPedidosRoteirizador?.Transform<PageMessage<ControleRoteirizadorPedidoReturnContract>>();

            return entities;
        }

        /// <summary>
        /// Método que retorna os controles do roteirizador por Pedido e Remessa
        /// </summary>
        /// <param name="filtro">filtro</param>
        /// <returns>retorna os registros do filtro.</returns>
        public PageMessage<ControleRoteirizadorPedidoReturnBaseContract> ObterControlesRoteirizacaoPorPedido(FiltroControleRoteirizadorPedidoBaseContract filtro)
        {
            LogHelper.Performance<ControleRoteirizadorPedidoService>($"Ficha 408795 - ObterControlesRoteirizacaoPorPedido - parametro ={JsonConvert.SerializeObject(filtro)}", true);

            // Same page defaults and status and date checks as the item query above.
            if (filtro.TamanhoPagina == 0)
                filtro.TamanhoPagina = 10;

            if (filtro.NumeroPagina == 0)
                filtro.NumeroPagina = 1;

            if (filtro.OidStatus.HasValue && !Enum.IsDefined(typeof(SituacaoIntegracaoSistema), filtro.OidStatus))
                throw new ArgumentException("Oid status não informado ou inválido.");

            if (filtro.DataInicial.HasValue && filtro.DataFinal.HasValue)
                if (DateTime.Compare(filtro.DataInicial.Value, filtro.DataFinal.Value) > 0)
                    throw new ArgumentException($"Filtros de data inválido! DataInicial[{filtro.DataInicial}] posterior a DataFinal[{filtro.DataFinal}].");

            // The base filter has no item id, so null is passed for it, and histories are not
            // reordered here.
            var listaPedidosRoteirizador = ControleRoteirizadorPedidoRepository.Repository.Obter(filtro.NumeroPedido, filtro.Remessa, null,
                    filtro.OidStatus, filtro.DataInicial, filtro.DataFinal, filtro.NumeroPagina, filtro.TamanhoPagina);

            var entities = listaPedidosRoteirizador?.Transform<PageMessage<ControleRoteirizadorPedidoReturnBaseContract>>();

            // Distinct drops entries that the comparer treats as equal, after paging. A page can
            // therefore hold fewer entries than PageSize, while StartIndex, RowsCount and
            // ActualPage are copied unchanged.
            if (entities != null)
                return new PageMessage<ControleRoteirizadorPedidoReturnBaseContract>(entities.StartIndex, entities.PageSize, entities.RowsCount, entities.Entities?.Distinct(new ControleRoteirizadorPedidoReturnBaseContractComparer()).ToList(), entities.ActualPage);

            // Reached only when the repository returned null.
            return null;
        }
    }
}
