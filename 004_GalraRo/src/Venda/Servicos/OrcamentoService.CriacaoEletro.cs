/*
 * Validates an imported quote request and turns it into a persisted sales order, returning it as
 * an `OrcamentoContract`. `CriarEletro` first runs an else-if chain of field checks, and an extra
 * block of checks that applies only under one system-version parameter value. It then checks the
 * optional origin deposit against the repositories and the TpO integration settings. After that it
 * builds the order with `CriarPedidoVenda`, saves and flushes it, and records a history entry.
 */
using System;
using System.Linq;
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Venda;
using GalraRo.Venda.Contratos.Orcamento;

namespace GalraRo.Venda.Servicos
{
    public partial class OrcamentoService : IOrcamentoService
    {
        /// <summary>
        /// Spring.NET runs this method in a new transaction that suspends any caller's transaction,
        /// so the import commits or rolls back on its own.
        /// </summary>
        [global::Spring.Transaction.Interceptor.Transaction(global::Spring.Transaction.TransactionPropagation.RequiresNew)]
        public OrcamentoContract CriarEletro(CriarOrcamentoContract orc)
        {
            // This is read before the null check, and its value decides later whether the
            // version-specific validation block runs.
            int versaoSistemaUtilizada = Parametro.Obter("VERSAO_SISTEMA_UTILIZADA").ToInt32();
            if (orc == null)
                throw new ServiceLayerException("Orcamento a importar não pode ser nulo");

            // Each branch throws on the first rule that fails, so the order decides which message
            // the caller gets: a request missing both `IdPedidoOrigem` and `DataCriacao` reports
            // only `IdPedidoOrigem`.
            if (string.IsNullOrEmpty(orc.IdPedidoOrigem))
                throw new ServiceLayerException("Parâmetro [IdPedidoOrigem] não foi informado");
            else if (!orc.OrigemPedido.HasValue || orc.OrigemPedido.Value <= 0)
                throw new ServiceLayerException("Parâmetro [OrigemPedido] não foi informado");
            else if (!orc.DataCriacao.HasValue || orc.DataCriacao == DateTime.MinValue)
                throw new ServiceLayerException("Data de criação não foi informada");
            else if (!orc.PrevisaoEntrega.HasValue || orc.PrevisaoEntrega == DateTime.MinValue)
                throw new ServiceLayerException("Data da previsão de entrega não foi informada");
            else if (orc.PrevisaoEntrega.Value < orc.DataCriacao)
                throw new ServiceLayerException("Data da previsão de entrega não pode ser menor que a data de criação");
            // This is assigned only after every validation has passed.
            Pedido pedido;
            // Uses the pair of origin and external order id to reject a second import of the same
            // order.
            if (Pedido.Repository.VerificarOrcamentoJaImporta(orc.OrigemPedido.Value, orc.IdPedidoOrigem))
                throw new ServiceLayerException("Pedido já importado");
            else if (!orc.Situacao.HasValue || !Enum.IsDefined(typeof(SituacaoVenda), orc.Situacao))
                throw new ServiceLayerException("Situação inválida [" + orc.Situacao.ToString() + "]");
            else if (orc.ValorDescontoAcumulado > 0 && orc.ValorDescontoAcumulado.HasValue)
                throw new ServiceLayerException("Não está preparado para importar pedido com valor de desconto acumulado");
            else if (orc.PercentualDescontoAcumulado >0 && orc.PercentualDescontoAcumulado.HasValue)
                throw new ServiceLayerException("Não está preparado para importar pedido com percentual de desconto acumulado");
            else if (orc.Cliente == null || string.IsNullOrEmpty(orc.Cliente?.CpfCnpj) || string.IsNullOrEmpty(orc.Cliente?.Nome))
                throw new ServiceLayerException("Cliente não informado");
            else if (orc.OidFilial <= 7)
                throw new ServiceLayerException("Oid da Filial não informado");
            else if (string.IsNullOrEmpty(orc.CodigoVendedor) || string.IsNullOrWhiteSpace(orc.CodigoVendedor))
                throw new ServiceLayerException("Código do vendedor não foi informado");
            else if (!orc.OidTpo.HasValue || orc.OidTpo.Value <= 7)
                throw new ServiceLayerException("Oid TpO não foi informado");
            else if (orc.Produtos == null || orc.Produtos.Count == 0)
                throw new ServiceLayerException("Não foi informado nenhum produto");
            else if (orc.Parcelas == null || orc.Parcelas.Count == 0)
                throw new ServiceLayerException("Não foi informado nenhuma parcela");
            else if (versaoSistemaUtilizada == 38477)
            {
                // These checks run only when the version parameter matches. A missing `ValorFrete`
                // is accepted, but a negative one is rejected.
                if (!orc.TotalPedido.HasValue || orc.TotalPedido <= 0)
                    throw new ServiceLayerException("Valor total do pedido não foi informado ou inválido");
                else if (!orc.OidPlanoDePagamento.HasValue || orc.OidPlanoDePagamento.Value <= 7)
                    throw new ServiceLayerException("Oid plano de pagamento não foi informado");
                else if (!orc.QuantidadeParcelasPlano.HasValue || orc.QuantidadeParcelasPlano.Value <= 0)
                    throw new ServiceLayerException("Quantidade de parcelas não foi informado");
                else if (!orc.DiasCarencia.HasValue || orc.DiasCarencia.Value < 0)
                    throw new ServiceLayerException("Dias de carência não foi informado");
                else if (orc.ValorFrete.HasValue && orc.ValorFrete.Value < 0)
                    throw new ServiceLayerException("Valor do frete não foi informado ou inválido");
                else if (orc.ValorFrete.HasValue && orc.ValorFrete.Value > 0 && Parametro.Obter("RATEAR_VALOR_FRETE_PARCELAS_PEDIDO", orc.OidFilial) != "S")
                {
                    // The freight document type and installment flag are required only when
                    // freight is positive and the branch's freight-apportioning parameter is not
                    // "S".
                    if (!orc.OidTipoDocumentoFrete.HasValue || orc.OidTipoDocumentoFrete.Value <= 7)
                        throw new ServiceLayerException("Oid tipo de documento frete não foi informado");
                    else if (!orc.ParcelarFrete.HasValue)
                        throw new ServiceLayerException("Parcelar frete não foi informado");
                }
            }

            // The origin deposit is optional, and every deposit check is skipped when the code is
            // null or empty.
            if (!string.IsNullOrEmpty(orc.CodigoDepositoOrigem))
            {
                var deposito = Deposito.Repository.Obter(orc.CodigoDepositoOrigem, true);

                if (deposito == null)
                    throw new ServiceLayerException("Depósito de origem não encontrado!");

                // A deposit that exists but is not set up to make reservations is also rejected.
                if (!Deposito.Repository.VerificarDepositoFazReserva(orc.CodigoDepositoOrigem)) throw new ServiceLayerException("Depósito de origem deve estar configurado para fazer reserva!");

                // Reads the TpO's integration value for the order-deposit field and splits it on
                // commas. `OidTpo.Value` already passed the earlier check here.
                var depositosPermitidos = TipoOperacao.Repository.ObterIntegracao(orc.OidTpo.Value, (int)CamposPedidoIntegracao.DepositoPedido).Split(',').ToList();

                // An entry matches when it contains the code as a substring. For example, with the
                // list "01,02" and the code "01", the first entry passes.
                if(depositosPermitidos.FirstOrDefault(x => x.Contains(orc.CodigoDepositoOrigem)) == null)
                    throw new ServiceLayerException("Depósito de origem não está na lista dos depósitos permitidos para este TpO!");
                
            }

            // The order is built from the request by `CriarPedidoVenda`, and the customer city is
            // then upper-cased before saving.
            pedido = CriarPedidoVenda(orc);
            pedido.CidadeCliente = pedido.CidadeCliente.ToUpper();

            pedido.SaveOrUpdate();
            // Flushing sends the pending changes to the database before the history entry is
            // generated inside the same transaction.
            pedido.Flush();

            // Records the inclusion in the order's history with a fixed import message.
            HistoricoPedido.Repository.Gerar(pedido, "Inclusão do orçamento via importação");

            // Maps the persisted order back to the contract type that callers receive.
            return pedido.Transform<OrcamentoContract>();
        }
    }
}
