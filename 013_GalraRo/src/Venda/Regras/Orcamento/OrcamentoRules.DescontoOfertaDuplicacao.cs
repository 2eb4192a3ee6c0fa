/*
 * Adds two budget operations to the partial rules class. One reads an item through an invoke
 * context on the budget's dynamic instance and asks it whether an offer discount is pending. The
 * other builds a context for the stored budget's type, sets the seller, imports the numbered
 * budget, loads it through the repository and stores it in the session.
 */
using System;
using GalraRo.Entidades.Venda;
using GalraRo.Integracao.Fenix;
using GalraRo.Regras.Venda.Orcamento;
using Spring.Context.Attributes;

namespace GalraRo.Venda.Regras.Orcamento
{
    public partial class OrcamentoRules : IOrcamentoRules
    {
        #region [Descontos adicionais]

        public Boolean VerificarPendenciaDescontoSobreOferta(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, GalraRo.Entidades.Venda.Orcamento.ItemOrcamento itemOrcamento)
        {
            using (var context = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                Boolean retorno = false;

                // If no item matches the identifier, itemUpdate is null and the method returns
                // false without asking about a pending discount.
                var itemUpdate = context.Read(i => i.ObterPorId(itemOrcamento.Identificador), o => o.oItens);

                if (itemUpdate != null && (Boolean)context.Call(i => i.ObterDescontoItemOfertaPendente(), _ => itemUpdate))
                    retorno = true;

                return retorno;
            }
        }
        #endregion

        public String Duplicar(Int32 numero, String codigoVendedor)
        {
            InvokeContext context = ObterContextoOrcamento(GalraRo.Spring.Data.DomainBase<GalraRo.Entidades.Venda.Orcamento.Orcamento, GalraRo.Repositorios.Venda.Orcamento.IOrcamentoRepository, IOrcamentoRules>.Repository.ObterTipoOrcamento(numero));
            //Define o vendedor
            context.Call(i => i.DefinirValor(codigoVendedor), i => i.oVendedor, userMessages: false);
            // Neither call shows user messages; context errors are checked only once, after the
            // repository load.
            context.CallWithoutUserMessages(i => i.ImportarOrcamento(numero));

            GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento = new GalraRo.Entidades.Venda.Orcamento.Orcamento(context.DynamicInstance);

            GalraRo.Spring.Data.DomainBase<GalraRo.Entidades.Venda.Orcamento.Orcamento, GalraRo.Repositorios.Venda.Orcamento.IOrcamentoRepository, IOrcamentoRules>.Repository.CarregarOrcamento(orcamento);

            if (context.HasErrors) throw new System.Exception(context.GetErrors());

            // The budget is added to the session only when the context reports no errors, so the
            // returned identifier always has a session instance.
            context.Context.AdicionarInstanciaSessao(orcamento.IdentificadorOrcamento, orcamento);

            return orcamento.IdentificadorOrcamento;
        }
    }
}
