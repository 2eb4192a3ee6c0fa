/*
 * Records that a quote was invoiced through mobile checkout and rebuilds its payment installments
 * from the submitted data. The order is loaded by quote number and a history entry is saved with
 * the order's current sale and conference situations. Each submitted installment is then cloned
 * from its stored record with the new values applied. A transaction contract is built for each
 * rebuilt installment by matching UUIDs back to the input, and the method returns true.
 */
using GalraRo.Core;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.Checkout;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.TransacaoPedidoEcommerce;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Venda.Orcamento;
using GalraRo.Entidades.Venda;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;
using GalraRo.Venda.Contratos;
using System;
using System.Linq;
using System.ServiceModel;

namespace GalraRo.Venda.Servicos
{
    public partial class OrcamentoService : IOrcamentoService
    {
        /// <summary>
        /// Checkout móvel
        /// </summary>
        public bool ConfirmarRecebimentoCheckoutMovel(Domain.Orcamento.Contracts.Venda.Orcamento.Checkout.ConfirmarRecebimentoCheckoutMovelContract dados)
        {
            // The quote number is used directly as the order key.
            var pedido = DomainBaseRepository<Pedido, IPedidoRepository>.Repository.Get(dados.NumeroOrcamento);

            // inserir histórico de venda de que o faturamento ocorreu com sucesso por esse meio
            var historico = new HistoricoPedido
            {
                Data = DateTime.Now,
                CodigoFilial = pedido.Filial.Codigo,
                NumeroPedido = pedido.Numero,
                OidUsuario = dados.OidUsuario,
                Historico = "Orçamento faturado através do Checkout Móvel com sucesso",
                SituacaoVenda = pedido.Situacao,
                SituacaoConferencia = pedido.SituacaoConferencia,
                CodigoVendedor = dados.CodigoVendedor,
                CodigoSenha = string.Empty,
                TipoLiberacao = string.Empty,
                Reserva = string.Empty
            };
            // The history entry is saved before any installment is read.
            historico.SaveOrUpdate();

            var parcelas = dados.Parcelas.Select(parcela =>
            {
                var parcelaOriginal = DomainBaseRepository<Domain.Orcamento.Entities.Venda.ParcelaPedidoVenda, IParcelaPedidoVendaRepository>.Repository.StatelessGet(parcela.Item);
                // Edits go to a clone, so the record read statelessly keeps its stored values.
                var novaParcela = ObjectCloner.Clone<Domain.Orcamento.Entities.Venda.ParcelaPedidoVenda>(parcelaOriginal);
                // A new installment gets item 0, and an existing one keeps its stored item.
                novaParcela.Item = parcela.NovaParcela ? 0 : novaParcela.Item;
                novaParcela.Valor = parcela.Valor;
                novaParcela.NumeroParcelas = Convert.ToDouble(parcela.NumeroParcelas);
                // The value of each installment is the total divided by the count, so Valor 300
                // over 3 installments gives 100.
                novaParcela.ValorParcela = parcela.Valor / parcela.NumeroParcelas;
                novaParcela.UUID = parcela.UUID;
                return novaParcela;
            }).ToList();

            // transações de pedidos/e-commerce vinculadas às parcelas
            var transacoes = parcelas.Select(p => new CriarAPartirDeParcelaContract
            {
                OidParcela = p.Item,
                NSU = dados.Parcelas.FirstOrDefault(dp => dp.UUID == p.UUID)?.NSU,
                Autorizacao = dados.Parcelas.FirstOrDefault(dp => dp.UUID == p.UUID)?.Autorizacao,
                OidTipoDeDocumento = dados.Parcelas.FirstOrDefault(dp => dp.UUID == p.UUID)?.OidTipoDocumento
            }).ToList();

            return true;
        }
    }
}
