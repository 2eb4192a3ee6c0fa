/*
 * Reads and creates e-commerce payment transactions for sales orders behind a per-call WCF
 * service. BuscarPorPedido loads an order's transactions from the repository and maps them to
 * contracts. CriarAPartirDeParcelas runs under a Spring [Transaction], so within one call every
 * instalment update and every transaction insert shares a single transaction. Both methods hand
 * back contracts produced by TransformList, not the entities themselves.
 */
using GalraRo.Core;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.TransacaoPedidoEcommerce;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento;
using GalraRo.Domain.Orcamento.Entities.Venda;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Venda.Orcamento;
using GalraRo.Repositorios.Venda;
using GalraRo.Spring.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Spring.Transaction.Interceptor;

namespace GalraRo.Venda.Servicos
{
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class TransacaoPedidoEcommerceService : ITransacaoPedidoEcommerceService
    {
        public IList<TransacaoPedidoEcommerceContract> BuscarPorPedido(int numeroPedido)
        {
            var repository = DomainBaseRepository<TransacaoPedidoEcommerce, ITransacaoPedidoEcommerceRepository>.Repository;
            var entities = repository.BuscarPorPedido(numeroPedido);
            var contracts = entities.TransformList<TransacaoPedidoEcommerceContract>();
            return contracts;
        }

        /// <summary>
        /// Records one transaction per instalment: order, value, count and due date come from the
        /// instalment, NSU and authorization from the caller; a document type given goes to the instalment.
        /// </summary>
        [Transaction]
        public IList<TransacaoPedidoEcommerceContract> CriarAPartirDeParcelas(IList<CriarAPartirDeParcelaContract> dadosParcelas)
        {
            // ToList forces the lambda to run exactly once per item, here inside the transaction,
            // so each instalment and transaction is saved once before mapping. An empty input list
            // saves nothing and returns an empty list.
            var transacoes = dadosParcelas.Select(dados =>
            {
                var parcela = DomainBaseRepository<ParcelaPedidoVenda, IParcelaPedidoVendaRepository>.Repository.Get(dados.OidParcela);
                // With no document type given, the instalment is neither changed nor saved again.
                if (dados.OidTipoDeDocumento.HasValue)
                {
                    parcela.OidTipoDeDocumento = dados.OidTipoDeDocumento.Value;
                    parcela.SaveOrUpdate();
                }

                // DataPagamento is the server's local time at creation. NumeroParcelas is cast to
                // int from the instalment's value.
                var transacao = new TransacaoPedidoEcommerce
                {
                    NumeroPedido = parcela.NumeroPedido,
                    Valor = parcela.Valor,
                    DataPagamento = DateTime.Now,
                    NumeroParcelas = (int)parcela.NumeroParcelas,
                    ValorParcelas = parcela.ValorParcela,
                    NSU = dados.NSU,
                    Autorizacao = dados.Autorizacao,
                    DataVencimento = parcela.Vencimento,
                    Parcela = parcela
                };
                transacao.SaveOrUpdate();
                return transacao;
            }).ToList();
            return transacoes.TransformList<TransacaoPedidoEcommerceContract>();
        }
    }
}
