/*
 * Each method opens an InvokeContext over the current Fenix session and the budget's
 * DynamicInstance, then issues Call requests that clear or remove parts of that instance: the
 * payment form and document type, the indicator, the payment plan control, listed professionals or
 * other sellers. Every call passes the same trailing arguments, and the context is disposed when
 * its using block ends.
 */
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Venda.Contratos.Orcamento.Profissionais;
using GalraRo.Vendedor.Contratos;
using System.Collections.Generic;
using System.Linq;

namespace GalraRo.Venda.Regras.Orcamento
{
    public partial class OrcamentoRules : IOrcamentoRules
    {

        #region Métodos
        /// <summary>
        /// Both clears run in one context: payment form first, then document type, each under
        /// oParcelamento.
        /// </summary>
        public void RemoverFormaPagamento(Entidades.Venda.Orcamento.Orcamento orcamento)
        {
            using (GalraRo.Integracao.Fenix.InvokeContext c = new GalraRo.Integracao.Fenix.InvokeContext(GalraRo.Integracao.Fenix.FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                c.Call(i => i.LimparPropriedades(), i => i.oParcelamento.oFormaDePagamento, true, false, null, true);

                c.Call(i => i.LimparPropriedades(), i => i.oParcelamento.oTipoDeDocumento, true, false, null, true);
            }

        }

        /// <summary>
        /// Removes the oIndicador sub-object rather than clearing its properties.
        /// </summary>
        public void RemoverIndicador(Entidades.Venda.Orcamento.Orcamento orcamento)
        {

            using (GalraRo.Integracao.Fenix.InvokeContext c = new GalraRo.Integracao.Fenix.InvokeContext(GalraRo.Integracao.Fenix.FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                c.Call(i => i.Remover(), i => i.oIndicador, true, false, null, true);
            }

        }

        /// <summary>
        /// Calls Limpar on the payment plan control instead of removing it.
        /// </summary>
        public void RemoverPlanoPagamento(Entidades.Venda.Orcamento.Orcamento orcamento)
        {
            using (GalraRo.Integracao.Fenix.InvokeContext c = new GalraRo.Integracao.Fenix.InvokeContext(GalraRo.Integracao.Fenix.FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                c.Call(i => i.Limpar(), i => i.oParcelamento.oControlePlanodePagamento, true, false, null, true);
            }
        }

        /// <summary>
        /// A null or empty list returns before any session or context is opened.
        /// </summary>
        public void RemoverProfissionais(Entidades.Venda.Orcamento.Orcamento orcamento, IList<ProfissionalContract> profissionais)
        {
            if (profissionais == null || !profissionais.Any()) return;

            using (GalraRo.Integracao.Fenix.InvokeContext c = new GalraRo.Integracao.Fenix.InvokeContext(GalraRo.Integracao.Fenix.FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                // Issues one Remover call per professional, by Codigo and in list order, all in
                // the same context; a code listed twice is sent twice.
                foreach (var profissional in profissionais)
                {
                    c.Call(i => i.Remover(profissional.Codigo), i => i.oProfissionalLista, true, false, null, true);
                }
            }
        }

        /// <summary>
        /// Same pattern as for professionals, but the single senhaVendedor is passed with every
        /// seller's code.
        /// </summary>
        public void RemoverVendedores(Entidades.Venda.Orcamento.Orcamento orcamento, IList<VendedorContract> vendedores, string senhaVendedor)
        {
            if (vendedores == null || !vendedores.Any()) return;

            using (GalraRo.Integracao.Fenix.InvokeContext c = new GalraRo.Integracao.Fenix.InvokeContext(GalraRo.Integracao.Fenix.FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                foreach (var vendedor in vendedores)
                {
                    c.Call(i => i.Remover(vendedor.Codigo, senhaVendedor), i => i.oOutroVendedorLista, true, false, null, true);
                }
            }
        }
        #endregion
    }
}
