/*
 * Each method pushes a change into the dynamic object behind an orçamento (its DynamicInstance)
 * through an InvokeContext opened on the current Fenix session. It then copies the resulting state
 * back into the entity. The payment-plan methods re-read the installments from the repository
 * after the change. The item-price method reads the item's bonification and price back and
 * recalculates the totals. The using blocks dispose each context after its calls.
 */
using GalraRo.Core;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Infrastructure.Data.Integracao.Fenix;
using System.Dynamic;
using GalraRo.Integracao.Fenix;
using GalraRo.Infrastructure.Data.NH.Orcamento;

namespace GalraRo.Venda.Regras.Orcamento
{
    public partial class OrcamentoRules : GalraRo.Regras.Venda.Orcamento.IOrcamentoRules
    {

        /// <summary>
        /// Plan use is switched on in oParcelamento before the plan code is set on the nested
        /// oPlanoDePagamento. The entity is then marked as using a plan, with CodigoFormaPagamento
        /// zeroed.
        /// </summary>
        public void DefinirPlanoPagamento(
            GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento,
            int codigoPlanoPagamento)
        {
            dynamic lOrcamento = orcamento.DynamicInstance;
            using (var context = new InvokeContext(FenixSession.GetCurrent(true), lOrcamento))
            {
                context
                .Call(i => i.lUsarPlanoDePagamento = true,
                    i => i.oParcelamento, true, false, null, true);
                context
                .Call(i => i.DefinirValor(codigoPlanoPagamento),
                    i => i.oParcelamento.oControlePlanodePagamento.oPlanoDePagamento, true, false, null, true);

                // Parcelamento is re-read only after both dynamic calls, so the entity holds the
                // installments as they stand after the plan change.
                orcamento.Parcelamento = GalraRo.Entidades.Venda.Orcamento.Orcamento.Repository.ObterParcelamento(orcamento);
                orcamento.CodigoFormaPagamento = 0;
                orcamento.UtilizaPlanoPagamento = true;
            }
        }

        public void DefinirPlanoPagamentoComEntrada(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento,
            bool comEntrada)
        {
            dynamic lOrcamento = orcamento.DynamicInstance;

            using (var context = new InvokeContext(FenixSession.GetCurrent(true), lOrcamento))
            {
                // The entry flag is set on oControlePlanodePagamento, the same object that owns
                // the plan set by DefinirPlanoPagamento.
                context
                .Call(i => i.lTemEntrada = comEntrada,
                    i => i.oParcelamento.oControlePlanodePagamento, true, false, null, true);

                orcamento.Parcelamento = GalraRo.Entidades.Venda.Orcamento.Orcamento.Repository.ObterParcelamento(orcamento);
            }
        }

        public void DefinirPlanoPagamentoValorEntrada(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, double valorEntrada)
        {
            dynamic lOrcamento = orcamento.DynamicInstance;
            using (var context = new InvokeContext(FenixSession.GetCurrent(true), lOrcamento))
            {
                // No target selector is given here, so nValorParcelaEntrada is written on the
                // dynamic orçamento itself rather than on oParcelamento.
                context
                    .Call(i => i.nValorParcelaEntrada = valorEntrada, true, false, null, true);

                orcamento.Parcelamento = GalraRo.Entidades.Venda.Orcamento.Orcamento.Repository.ObterParcelamento(orcamento);
            }
        }

        public void DefinirPrecoProdutoItemOrcamento(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento,
            ItemOrcamento itemOrcamento, double? precoProduto, double? percentualBonificacao)
        {
            dynamic lOrcamento = orcamento.DynamicInstance;
            using (var context = new InvokeContext(FenixSession.GetCurrent(true), lOrcamento))
            {
                // The dynamic item is found by identifier in oItens. It is then the target of
                // every later call in this block.
                var lItemOrcamento = context
                .Read(i => i.ObterPorId(itemOrcamento.Identificador),
                    i => i.oItens);

                // Only supplied values are written. A null argument leaves that field on the
                // dynamic item unchanged.
                if (percentualBonificacao.HasValue)
                    context.CallWithouException(i => i.nBonificacao = percentualBonificacao.Value,
                    i => lItemOrcamento);
                if (precoProduto.HasValue)
                    context.CallWithouException(i => i.nPreco = precoProduto.Value,
                    i => lItemOrcamento);

                // Both fields are read back whether or not they were set. For example, a null
                // precoProduto still refreshes PrecoProduto from the item's nPreco.
                itemOrcamento.PercentualBonificacao = context.CallWithouException(i => i.nBonificacao,
                    i => lItemOrcamento);

                itemOrcamento.PrecoProduto = context.CallWithouException(i => i.nPreco,
                    i => lItemOrcamento);

                // Totals are recalculated only after the item fields are updated, while the
                // context is still open.
                this.AtualizarTotaisOrcamento(orcamento);
            }
        }


    }
}
