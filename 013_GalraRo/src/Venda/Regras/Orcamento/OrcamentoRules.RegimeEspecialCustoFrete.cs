/*
 * Each method opens an InvokeContext over the current Fenix session and the orcamento's
 * DynamicInstance, and sets a value or invokes a member on that dynamic object inside the
 * context's using block. The two item methods first read the matching item, then direct the call
 * at that item. Only the block-flag method then recalculates the orcamento's totals.
 */
using System;
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Integracao.Fenix;

namespace GalraRo.Venda.Regras.Orcamento
{
    public partial class OrcamentoRules : IOrcamentoRules
    {
        public void CalcularCustoFreteMarkupReal(Entidades.Venda.Orcamento.Orcamento orcamento, double valorCustoFrete)
        {
            using (var fenixContext = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                fenixContext.Call(i =>
                {
                    // The freight cost is passed as given, with no check for zero or negative
                    // values.
                    return i.DefinirRatearCustoFrete(valorCustoFrete);
                }, true, false, null, true);
            }
        }

        public void DefinirDataCriacao(Entidades.Venda.Orcamento.Orcamento orcamento, DateTime? dataCriacao)
        {
            using (var fenixContext = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                fenixContext.Call(i =>
                {
                    // The assignment expression yields dataCriacao, which gives the lambda a value
                    // to return; a null date is assigned as null.
                    return i.dDataPedido = dataCriacao;
                }, true, false, null, true);
            }
        }

        public void DefinirDesativaRegimeEspecialItemOrcamento(Entidades.Venda.Orcamento.Orcamento orcamento, ItemOrcamento itemOrcamento, bool desativaRegimeEspecial)
        {
            using (var fenixContext = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                object item = new object();
                // Looks up the item by itemOrcamento.Identificador through ObterPorId, with oItens
                // given as the second selector.
                item = fenixContext.Read(
                    i => i.ObterPorId(itemOrcamento.Identificador),
                    i => i.oItens);
                // The second lambda returns the item read above, so the call is aimed at that item
                // rather than at the orcamento.
                fenixContext.Call(
                    i => i.DefinirDesativaRegimeEspecial(desativaRegimeEspecial),
                    i => item, true, false, null, true);
            }
        }

        public void DefinirBloquearRegimeEspecialItemOrcamento(Entidades.Venda.Orcamento.Orcamento orcamento, Entidades.Venda.Orcamento.ItemOrcamento itemOrcamento, bool BloquearRegimeEspecial)
        {
            using (var fenixContext = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                object item = new object();
                item = fenixContext.Read(
                    i => i.ObterPorId(itemOrcamento.Identificador),
                    i => i.oItens);
                fenixContext.Call(
                    i => i.lBloquearRegimeEspecial = BloquearRegimeEspecial,
                    i => item, true, false, null, true);
                // Totals are recalculated after the flag changes, while the context is still open;
                // the deactivate method above does not do this.
                AtualizarTotaisOrcamento(orcamento);
            }
        }
    }
}
