/*
 * Checks whether a budget item has a pending discount or a pending bonus through the Fenix dynamic
 * instance of the budget. Both methods open a context on the current session, look the item up by
 * its identifier in the budget's items, and ask that item for the pending state, returning false
 * when the lookup finds nothing.
 */
using System;
using GalraRo.Core;
using GalraRo.Integracao.Fenix;
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Entidades.Venda.Orcamento;



namespace GalraRo.Venda.Regras.Orcamento
{
    public partial class OrcamentoRules : IOrcamentoRules
    {
        public bool DescontoPendenteItemOrcamento(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, ItemOrcamento itemOrcamento, double preco, double bonificacao)
        {
            // The using block disposes the context after the result is taken, so the read and the
            // call share one context.
            using (InvokeContext context = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                dynamic item = new object();
                item = context.Read(o => o.ObterPorId(itemOrcamento.Identificador), o => o.oItens);

                // A missing item can come back as null or as DBNull; either case short-circuits to
                // false and skips the remote call.
                return item != null && !(item is DBNull) ? context.Call(o => o.ObterDescontoPendente(preco, bonificacao), o => item, true, false, null, true) : false;
            }
        }

        public bool BonificacaoPendenteItemOrcamento(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, ItemOrcamento itemOrcamento, double percentualBonificacao)
        {
            using (InvokeContext context = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                dynamic item = new object();
                item = context.Read(o => o.ObterPorId(itemOrcamento.Identificador), o => o.oItens);

                // The bonus check takes only the percentage, unlike the discount check, which also
                // needs price and bonus.
                return item != null && !(item is DBNull) ? context.Call(o => o.ObterBonificacaoPendente(percentualBonificacao), o => item, true, false, null, true) : false;
            }
        }
    }
}
