/*
 * Exposes one service operation per editable attribute of a budget (Orcamento), either on the
 * budget itself or on one of its items. Most operations load the budget through
 * _ObterOrcamentoPeloIdentificador, look up the item with ObterItem when the change is per item,
 * apply a Definir call on the entity, and then map the whole budget into a result contract with
 * Transform. Item operations usually return null instead of throwing when no item matches.
 * ConfirmarNovaDataPrevisaoEntregaEncaixeItemOrcamento works differently: it walks paired lists of
 * budget and item identifiers, works out each item's stock origin branch, moves the dates of
 * matching items and asks the load capacity service about availability. It records a pending
 * capacity fit entry on the budget when that service asks for a password.
 */
using GalraRo.Domain.Orcamento.Contracts.CapacidadeCarga;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.CapacidadeCarga;
using GalraRo.Core;
using GalraRo.Entidades.Venda;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Spring.Data;
using GalraRo.Spring.Services;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Venda.Contratos.Orcamento.Autorizado;
using GalraRo.Venda.Contratos.Orcamento.Cliente;
using GalraRo.Venda.Contratos.Orcamento.Produto;
using GalraRo.Venda.Contratos.Orcamento.Transporte;
using System;
using System.Collections.Generic;
using System.Collections.Generic;
using System.ServiceModel;
using GalraRo.Application.Orcamento.Interfaces.CapacidadeCarga;
using GalraRo.Core.Exceptions;
using GalraRo.Comum;
using GalraRo.Integracao.Contratos;
using GalraRo.Core.Security.Credentials;

namespace GalraRo.Venda.Servicos
{
    public partial class OrcamentoService : IOrcamentoService
    {
        /// <summary>
        /// The item setters share one shape: a null return means no item had that identifier and
        /// nothing was changed, so callers must check for null. The contract is built from the
        /// whole budget rather than from the changed item alone.
        /// </summary>
        public ItensTotaisOrcamentoContract DefinirAdquirirQuantidadeTotalItemOrcamento(string identificadorOrcamento, int identificador, bool adquirirQuantidadeTotal)
        {
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            ItemOrcamento item = orcamento.ObterItem(identificador);
            if (item == null) return null;

            item.DefinirAdquirirQuantidadeTotal(adquirirQuantidadeTotal);
            return orcamento.Transform<ItensTotaisOrcamentoContract>();
        }

        /// <summary>
        /// The rate is nullable and is passed to the item as it arrives, so null reaches
        /// DefinirAliquotaIPI unchanged.
        /// </summary>
        public ItensTotaisOrcamentoContract DefinirAliquotaIPIItemOrcamento(string identificadorOrcamento, int identificador, double? aliquota)
        {
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            ItemOrcamento item = orcamento.ObterItem(identificador);
            if (item == null) return null;

            item.DefinirAliquotaIPI(aliquota);
            return orcamento.Transform<ItensTotaisOrcamentoContract>();
        }

        /// <summary>
        /// The input contract carries both the budget identifier and the authorised data, so it
        /// must be non-null because IdentificadorOrcamento is read before anything else.
        /// </summary>
        public DefinirAutorizadoContract DefinirAutorizado(DefinirAutorizadoEntradaContract definirAutorizado)
        {
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(definirAutorizado.IdentificadorOrcamento);
            orcamento.DefinirAutorizado(definirAutorizado);
            return orcamento.Transform<DefinirAutorizadoContract>();
        }

        public ItensTotaisOrcamentoContract DefinirDataMarcadaEntregaItemOrcamento(string identificadorOrcamento, int identificador, DateTime? dataMarcadaEntrega)
        {
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            ItemOrcamento item = orcamento.ObterItem(identificador);
            if (item == null) return null;

            item.DefinirDataMarcadaEntrega(dataMarcadaEntrega);
            return orcamento.Transform<ItensTotaisOrcamentoContract>();
        }

        /// <summary>
        /// Reads the stored ItemPedido through its repository and does not load the budget. A null
        /// budget number is sent as 0 because of GetValueOrDefault.
        /// </summary>
        public DateTime? ObterDataPrevistaOuDataMarcadaItemOrcamento(int? numeroOrcamento, int identificadorItem)
        {
            return DomainBaseRepository<ItemPedido, GalraRo.Repositorios.Venda.Orcamento.IItemPedidoRepository>.Repository.ObterDataPrevistaOuDataMarcadaItem(numeroOrcamento.GetValueOrDefault(), identificadorItem);
        }

        public ItensTotaisOrcamentoContract DefinirDataPrevisaoEntregaItemOrcamento(string identificadorOrcamento, int identificador, DateTime? dataPrevisaoEntrega)
        {
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            ItemOrcamento item = orcamento.ObterItem(identificador);
            if (item == null) return null;

            item.DefinirDataPrevisaoEntrega(dataPrevisaoEntrega);
            return orcamento.Transform<ItensTotaisOrcamentoContract>();
        }

        /// <summary>
        /// The two lists are paired by index: entry i of listidentificadorOrcamento goes with entry
        /// i of listidentificador, so the second list needs at least as many entries as the first.
        /// The returned contract describes only the budget loaded in the last iteration.
        /// </summary>
        public ItensTotaisOrcamentoContract ConfirmarNovaDataPrevisaoEntregaEncaixeItemOrcamento(List<string> listidentificadorOrcamento,List<int> listidentificador,DateTime? dataPrevisaoEntrega, string FilialCapacidadeCargaEncaixe)
        {
            // Declared outside the loop so that the final Transform uses the last budget loaded.
            Orcamento orcamento = null;

            for (int i = 0; i < listidentificadorOrcamento.Count; i++)
            {
                orcamento = _ObterOrcamentoPeloIdentificador(listidentificadorOrcamento[i]);
                ItemOrcamento item = orcamento.ObterItem(listidentificador[i]);
                // An unknown item stops the whole batch with null. Changes already applied to
                // items from earlier iterations stay on their loaded budgets.
                if (item == null) return null;
                // Three conditions cover every case, so this empty start value is always
                // overwritten. With no pickup branch, the origin is the budget's branch. With a
                // pickup branch and no transfer branch, the origin is the pickup branch when the
                // billing type is "1". With both branches set, it is the transfer branch when the
                // billing type is "1". In every other case it is the budget's branch. For example,
                // pickup "10", transfer "20" and billing "1" give "20", while billing "2" gives
                // the budget's branch.
                string FilialEstoqueOrigem = "";

                if (string.IsNullOrEmpty(item.CodigoFilialRetirada))
                {
                    FilialEstoqueOrigem = item.Orcamento.Filial.Codigo;
                }
                if (!string.IsNullOrEmpty(item.CodigoFilialRetirada) && string.IsNullOrEmpty(item.CodigoFilialTransferencia))
                {
                    if (item.CodigoTipoFaturamento == "1")
                        FilialEstoqueOrigem = item.CodigoFilialRetirada;
                    else
                        FilialEstoqueOrigem = item.Orcamento.Filial.Codigo;
                }
                if (!string.IsNullOrEmpty(item.CodigoFilialRetirada) && !string.IsNullOrEmpty(item.CodigoFilialTransferencia))
                {
                    if (item.CodigoTipoFaturamento == "1")
                        FilialEstoqueOrigem = item.CodigoFilialTransferencia;
                    else
                        FilialEstoqueOrigem = item.Orcamento.Filial.Codigo;
                }

                // Only items whose origin branch equals the requested fit branch are touched.
                // Items from other branches are skipped silently and keep their dates.
                if (FilialCapacidadeCargaEncaixe == FilialEstoqueOrigem)
                {
                    // The forecast date takes precedence over the scheduled date. If the item has
                    // neither, no date changes, but the availability check below still runs.
                    if (item.DataPrevisaoEntrega.HasValue)
                        item.DefinirDataPrevisaoEntrega(dataPrevisaoEntrega);
                    else if (item.DataMarcadaEntrega.HasValue)
                        item.DefinirDataMarcadaEntrega(dataPrevisaoEntrega);

                    // A fresh service context is opened and disposed for each matching item.
                    using (var serviceContext = new ServiceContext<ICapacidadeCargaService>())
                    {
                        // The request uses the origin branch worked out above, the new date and
                        // the delivery route code of the budget's carrier.
                        CapacidadeCargaContract VerificarDisponibilidade = serviceContext.Service.VerificarDisponibilidadeCapacidadeDeCarga(new VerificarDisponibilidadeContract() { Filial = FilialEstoqueOrigem, DataPrevisao = dataPrevisaoEntrega.ToDateTime(), Rota = orcamento.Transportadora.CodigoRoteiroEntrega });

                        // An entry is recorded only when all three hold: the service answered, the
                        // answer is negative, and it asks for a release password. A negative
                        // answer without that flag records nothing.
                        if (VerificarDisponibilidade != null && VerificarDisponibilidade.Resposta == false && VerificarDisponibilidade.PedirSenhaLiberarDisponibilidade)
                        {
                            // The date is stored as text in day/month/four-digit-year form.
                            // Liberado starts as false so that the entry marks a fit that is still
                            // awaiting release for this item and branch.
                            orcamento.DataEncaixeCapacidadeCarga.Add(new DataEncaixeCapacidadeCarga() { Data = dataPrevisaoEntrega.ToDateTime().ToString("dd/MM/yyyy"), Filial = FilialEstoqueOrigem, IdentificadorItem = item.Identificador, Liberado = false });
                        }
                    }
                }
            }
            // The result reflects only the budget from the last iteration, even when the lists
            // span several budgets.
            return orcamento.Transform<ItensTotaisOrcamentoContract>();
        }


        public ItensTotaisOrcamentoContract DefinirDescricaoProdutoForaEstoqueItemOrcamento(string identificadorOrcamento, int identificador, string descricao)
        {
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            ItemOrcamento item = orcamento.ObterItem(identificador);
            if (item == null) return null;

            item.DefinirDescricaoProdutoForaEstoque(descricao);
            return orcamento.Transform<ItensTotaisOrcamentoContract>();
        }

        public ItensTotaisOrcamentoContract DefinirDescricaoProdutoItemOrcamento(string identificadorOrcamento, int identificador, string descricao)
        {
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            ItemOrcamento item = orcamento.ObterItem(identificador);
            if (item == null) return null;

            item.DefinirDescricaoProduto(descricao);
            return orcamento.Transform<ItensTotaisOrcamentoContract>();
        }

        /// <summary>
        /// Budget-level money setters return ParcelasItensTotaisOrcamentoContract, which adds the
        /// installments to the items and totals returned by the item setters.
        /// </summary>
        public ParcelasItensTotaisOrcamentoContract DefinirDespesasInclusas(string identificadorOrcamento, double valorDespesasInclusas)
        {
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);

            orcamento.DefinirDespesasInclusas(valorDespesasInclusas);

            return orcamento.Transform<ParcelasItensTotaisOrcamentoContract>();
        }

        /// <summary>
        /// Unlike the budget-level DefinirDespesasInclusas, which takes an amount, this takes a
        /// flag for the single item.
        /// </summary>
        public ItensTotaisOrcamentoContract DefinirDespesasInclusasItemOrcamento(string identificadorOrcamento, int identificador, bool despesasInclusas){
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            ItemOrcamento item = orcamento.ObterItem(identificador);
            if (item == null) return null;

            item.DefinirDespesasInclusas(despesasInclusas);
            return orcamento.Transform<ItensTotaisOrcamentoContract>();
        }

        /// <summary>
        /// The selected offer is passed as an integer without any range check here.
        /// </summary>
        public ItensTotaisOrcamentoContract DefinirOfertaSeletiva(string identificadorOrcamento, int identificador, int ofertaSelecionada)
        {
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            ItemOrcamento item = orcamento.ObterItem(identificador);
            if (item == null) return null;

            item.DefinirOfertaSeletiva(ofertaSelecionada);
            return orcamento.Transform<ItensTotaisOrcamentoContract>();
        }

        public ItensTotaisOrcamentoContract DefinirEntregaPosteriorItemOrcamento(string identificadorOrcamento, int identificador, bool entregaPosterior)
        {
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            ItemOrcamento item = orcamento.ObterItem(identificador);
            if (item == null) return null;

            item.DefinirEntregaPosterior(entregaPosterior);
            return orcamento.Transform<ItensTotaisOrcamentoContract>();
        }

        /// <summary>
        /// The pickup and transfer branches set here are the fields that
        /// ConfirmarNovaDataPrevisaoEntregaEncaixeItemOrcamento reads to decide an item's stock
        /// origin.
        /// </summary>
        public ItensTotaisOrcamentoContract DefinirFilialRetiradaItemOrcamento(string identificadorOrcamento, int identificador, string codigoFilialRetirada)
        {
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            ItemOrcamento item = orcamento.ObterItem(identificador);
            if (item == null) return null;

            item.DefinirFilialRetirada(codigoFilialRetirada);
            return orcamento.Transform<ItensTotaisOrcamentoContract>();
        }

        public ItensTotaisOrcamentoContract DefinirFilialTransferenciaItemOrcamento(string identificadorOrcamento, int identificador, string codigoFilialTransferencia)
        {
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            ItemOrcamento item = orcamento.ObterItem(identificador);
            if (item == null) return null;

            item.DefinirFilialTransferencia(codigoFilialTransferencia);
            return orcamento.Transform<ItensTotaisOrcamentoContract>();
        }

        /// <summary>
        /// Returns the same frete contract it received, not a value read back from the budget after
        /// the change.
        /// </summary>
        public FreteContract DefinirFreteCarga(string identificadorOrcamento, FreteContract frete)
        {
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);

            orcamento.DefinirFreteCarga(frete);
            return frete;
        }

        /// <summary>
        /// The result is read from the budget's Indicador after the call, so it is null when the
        /// budget has no indicator.
        /// </summary>
        public IndicadorOrcamentoContract DefinirIndicador(string identificadorOrcamento, IndicadorOrcamentoContract indicador)
        {
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            orcamento.DefinirIndicador(indicador);
            return orcamento.Indicador?.Transform<IndicadorOrcamentoContract>();
        }

        /// <summary>
        /// The change goes through the budget rules class rather than the entity, and nothing is
        /// returned to the caller.
        /// </summary>
        public void DefinirPedidoCompraOrcamento(string identificadorOrcamento, string pedidoCompra)
        {
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);

            DomainBase<Orcamento, GalraRo.Repositorios.Venda.Orcamento.IOrcamentoRepository, IOrcamentoRules>.Rules.DefinirPedidoCompraOrcamento(orcamento, pedidoCompra);
        }

        /// <summary>
        /// Percentage, goods-discount, accumulated-percentage and value discounts each have their
        /// own entity call. Each call returns the installment contract built after the change.
        /// </summary>
        public ParcelasItensTotaisOrcamentoContract DefinirPercentualDesconto(string identificadorOrcamento, double? percentualDesconto)
        {
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);

            orcamento.DefinirPercentualDesconto(percentualDesconto);
            return orcamento.Transform<ParcelasItensTotaisOrcamentoContract>();
        }

        /// <summary>
        /// The value and its type string are both forwarded unchanged to the budget.
        /// </summary>
        public ParcelasItensTotaisOrcamentoContract DefinirDescontoSobreMercadorias(string identificadorOrcamento, double? valor, string tipo)
        {
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            orcamento.DefinirDescontoSobreMercadorias(valor, tipo);
            return orcamento.Transform<ParcelasItensTotaisOrcamentoContract>();
        }

        public ParcelasItensTotaisOrcamentoContract DefinirPercentualDescontoAcumulado(string identificadorOrcamento, double? percentualDescontoAcumulado)
        {
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);

            orcamento.DefinirPercentualDescontoAcumulado(percentualDescontoAcumulado);
            ParcelasItensTotaisOrcamentoContract retorno = orcamento.Transform<ParcelasItensTotaisOrcamentoContract>();
            return retorno;
        }

        public ParcelasItensTotaisOrcamentoContract DefinirPercentualSeguroEntrega(string identificadorOrcamento, double percentualSeguroEntrega)
        {
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);

            orcamento.DefinirPercentualSeguroEntrega(percentualSeguroEntrega);
            return orcamento.Transform<ParcelasItensTotaisOrcamentoContract>();
        }

        /// <summary>
        /// The price and the bonus percentage are applied together in one call to the item.
        /// </summary>
        public ItensTotaisOrcamentoContract DefinirPrecoProdutoItemOrcamento(string identificadorOrcamento, int identificador, double? precoProduto, double? percentualBonificacao)
        {
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            ItemOrcamento item = orcamento.ObterItem(identificador);
            if (item == null) return null;

            item.DefinirPrecoProduto(precoProduto, percentualBonificacao);
            ItensTotaisOrcamentoContract retorno = orcamento.Transform<ItensTotaisOrcamentoContract>();
            return retorno;
        }

        /// <summary>
        /// The intended markup is nullable and is forwarded to DefinirMarkUp unchanged.
        /// </summary>
        public ItensTotaisOrcamentoContract DefinirMarkUpProdutoItemOrcamento(string identificadorOrcamento, int identificador, double? markUpPretendido)
        {
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            ItemOrcamento item = orcamento.ObterItem(identificador);
            if (item == null) return null;

            item.DefinirMarkUp(markUpPretendido);
            ItensTotaisOrcamentoContract retorno = orcamento.Transform<ItensTotaisOrcamentoContract>();
            return retorno;
        }

        /// <summary>
        /// The budget identifier, the item identifier and the price all come from the single input
        /// contract.
        /// </summary>
        public ItensTotaisOrcamentoContract DefinirPrecoTintaItemOrcamento(DefinirPrecoTintaContract definirPrecoTinta)
        {
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(definirPrecoTinta.IdentificadorOrcamento);
            ItemOrcamento item = orcamento.ObterItem(definirPrecoTinta.Identificador);
            if (item == null) return null;

            item.DefinirPrecoTinta(definirPrecoTinta.Preco);

            return orcamento.Transform<ItensTotaisOrcamentoContract>();
        }

        public ItensTotaisOrcamentoContract DefinirPedidoCompraItemOrcamento(string identificadorOrcamento, int identificador, string pedidoCompra)
        {
            // Loads the budget with Orcamento.Obter and the flag true instead of the shared helper
            // used by the other operations. There is no null check on the item before the call.
            Orcamento orcamento = Orcamento.Obter(identificadorOrcamento, true);
            ItemOrcamento item = orcamento.ObterItem(identificador);
            item.DefinirPedidoCompra(pedidoCompra);
            return orcamento.Transform<ItensTotaisOrcamentoContract>();
        }

        /// <summary>
        /// The quantity and the requested quantity are passed together, and either may be null.
        /// </summary>
        public ItensTotaisOrcamentoContract DefinirQuantidadeItemOrcamento(string identificadorOrcamento, int identificador, double? quantidade, double? quantidadeSolicitada)
        {
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            ItemOrcamento item = orcamento.ObterItem(identificador);
            if (item == null) return null;

            item.DefinirQuantidade(quantidade, quantidadeSolicitada);
            return orcamento.Transform<ItensTotaisOrcamentoContract>();
        }

        public ItensTotaisOrcamentoContract DefinirIdCentroCustoItemOrcamento(string identificadorOrcamento, int identificador, int? idCentroCusto)
        {
            // Lifted comparison: a null value makes the first test false, so only real negatives
            // throw. For example, -3 throws, while 0 or 5 pass.
            if (idCentroCusto < 0 && idCentroCusto != null)
                throw new DomainLayerException("Centro de Custo inválido.");

            // Null is replaced by 0 here, so the item always receives a value. Validation happens
            // before the budget is loaded, so invalid input never touches the budget.
            if (idCentroCusto == null && idCentroCusto == null)
                idCentroCusto = 0;

            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            ItemOrcamento item = orcamento.ObterItem(identificador);
            if (item == null) return null;

            item.DefinirIdCentroCusto(idCentroCusto);

            return orcamento.Transform<ItensTotaisOrcamentoContract>();
        }

        /// <summary>
        /// The delivery type is applied at budget level even though the name mentions an item. The
        /// caller gets back its own input contract.
        /// </summary>
        public TipoEntregaOrcamentoContract DefinirTipoEntregaCargaItemOrcamento(string identificadorOrcamento, TipoEntregaOrcamentoContract tipoEntrega)
        {
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);

            orcamento.DefinirTipoEntregaCargaItemOrcamento(tipoEntrega);
            return tipoEntrega;
        }

        public ItensTotaisOrcamentoContract DefinirTipoEntregaItemOrcamento(string identificadorOrcamento, int identificador, string codigoTipoEntrega)
        {
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            ItemOrcamento item = orcamento.ObterItem(identificador);
            if (item == null) return null;

            item.DefinirTipoEntrega(codigoTipoEntrega);
            return orcamento.Transform<ItensTotaisOrcamentoContract>();
        }

        /// <summary>
        /// A null billing type is allowed and forwarded. The billing type code read during date
        /// fitting is what decides between the pickup or transfer branch and the budget's branch.
        /// </summary>
        public ItensTotaisOrcamentoContract DefinirTipoFaturamentoItemOrcamento(string identificadorOrcamento, int identificador, TiposFaturamentoItemOrcamento? tipoFaturamento)
        {
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            ItemOrcamento item = orcamento.ObterItem(identificador);
            if (item == null) return null;

            item.DefinirTipoFaturamento(tipoFaturamento);
            return orcamento.Transform<ItensTotaisOrcamentoContract>();
        }

        /// <summary>
        /// The second argument is fixed at false for this operation. The result is built from the
        /// budget as a transport contract.
        /// </summary>
        public DefinirTransportadoraContract DefinirTransportadora(string identificadorOrcamento, TransportadoraOrcamentoContract transportadora)
        {
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);

            orcamento.DefinirTransportadora(transportadora, false);
            return orcamento.Transform<DefinirTransportadoraContract>();
        }

        /// <summary>
        /// A null delivery shift is passed straight to the item.
        /// </summary>
        public ItensTotaisOrcamentoContract DefinirTurnoEntregaItemOrcamento(string identificadorOrcamento, int identificador, TurnosEntrega? turnoEntrega)
        {
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            ItemOrcamento item = orcamento.ObterItem(identificador);
            if (item == null) return null;

            item.DefinirTurnoEntrega(turnoEntrega);
            return orcamento.Transform<ItensTotaisOrcamentoContract>();
        }

        /// <summary>
        /// The financial surcharge is a non-nullable amount, unlike the nullable discount setters
        /// that follow.
        /// </summary>
        public ParcelasItensTotaisOrcamentoContract DefinirValorAcrescimoFinanceiro(string identificadorOrcamento, double valorAcrescimoFinanceiro)
        {
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);

            orcamento.DefinirValorAcrescimoFinanceiro(valorAcrescimoFinanceiro);
            return orcamento.Transform<ParcelasItensTotaisOrcamentoContract>();
        }

        public ParcelasItensTotaisOrcamentoContract DefinirValorDesconto(string identificadorOrcamento, double? valorDesconto)
        {
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);

            orcamento.DefinirValorDesconto(valorDesconto);
            ParcelasItensTotaisOrcamentoContract retorno = orcamento.Transform<ParcelasItensTotaisOrcamentoContract>();
            return retorno;
        }

        /// <summary>
        /// The accumulated discount value has its own entity call, separate from the plain value
        /// discount above.
        /// </summary>
        public ParcelasItensTotaisOrcamentoContract DefinirValorDescontoAcumulado(string identificadorOrcamento, double? valorDescontoAcumulado)
        {
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);

            orcamento.DefinirValorDescontoAcumulado(valorDescontoAcumulado);
            ParcelasItensTotaisOrcamentoContract retorno = orcamento.Transform<ParcelasItensTotaisOrcamentoContract>();
            return retorno;
        }
        /// <summary>
        /// The freight value is non-nullable, and the result is the installment contract built from
        /// the whole budget.
        /// </summary>
        public ParcelasItensTotaisOrcamentoContract DefinirValorFrete(string identificadorOrcamento, double valorFrete)
        {
            Orcamento orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);

            orcamento.DefinirValorFrete(valorFrete);
            return orcamento.Transform<ParcelasItensTotaisOrcamentoContract>();

        }
    }
}
