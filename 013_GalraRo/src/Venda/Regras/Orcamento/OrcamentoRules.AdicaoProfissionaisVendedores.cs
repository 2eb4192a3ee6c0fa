/*
 * Carries budget (Orcamento) operations over to the Fenix-side object behind
 * orcamento.DynamicInstance. Each method opens an InvokeContext over the current Fenix session and
 * that instance, and disposes it when the method ends. Adding professionals and sellers makes one
 * call per input entry on the instance's list members. The two per-item methods first read the
 * item by its Identificador from oItens and then act on that item.
 */
#region

using System.Collections.Generic;
using System.Linq;
using GalraRo.Core;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Integracao.Fenix;
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Venda.Contratos.Orcamento.Profissionais;
using GalraRo.Vendedor.Contratos;

#endregion

namespace GalraRo.Venda.Regras.Orcamento
{
    public partial class OrcamentoRules : IOrcamentoRules
    {
        #region Metodos

        /// <summary>
        /// Returns without opening a session when the list is null or empty.
        /// </summary>
        public void AdicionarProfissionais(Entidades.Venda.Orcamento.Orcamento orcamento, IList<ProfissionalContract> profissionais)
        {
            // nenhum Profissional
            if (profissionais == null || !profissionais.Any())
                return;

            using (var fenixSession = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                foreach (var profissional in profissionais)
                {
                    // Externo decides between AdicionarExterno and AdicionarInterno on
                    // oProfissionalLista; both receive the professional's Codigo.
                    if (profissional.Externo)
                        fenixSession.Call(i => i.AdicionarExterno(profissional.Codigo), i => i.oProfissionalLista, true);

                    else
                        fenixSession.Call(i => i.AdicionarInterno(profissional.Codigo), i => i.oProfissionalLista, true);
                }
            }
        }

        /// <summary>
        /// Uses the same null-or-empty guard as AdicionarProfissionais; the one senhaVendedor is
        /// passed with every seller code to Adicionar on oOutroVendedorLista.
        /// </summary>
        public void AdicionarVendedores(Entidades.Venda.Orcamento.Orcamento orcamento, IList<VendedorContract> vendedores, string senhaVendedor)
        {
            // nenhum vendedor
            if (vendedores == null || !vendedores.Any())
                return;

            using (var fenixSession = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                foreach (var vendedor in vendedores)
                    fenixSession.Call(i => i.Adicionar(vendedor.CodigoVendedor, senhaVendedor), i => i.oOutroVendedorLista, true);
            }
        }

        /// <summary>
        /// Ação para alterar o valor de nLinhaOrdemCompraCliente. invoca a mesma ação no fenix.
        /// </summary>
        public void AlterarPedidoCompraCliente(Entidades.Venda.Orcamento.Orcamento orcamento, ItemOrcamento itemOrcamento, string pedidoCompraCliente)
        {
            using (var fenixSession = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                object oItem;
                // The item read here is the target of the next call, so the assignment lands on
                // this item rather than on the budget itself.
                oItem = fenixSession.Read(i => i.ObterPorId(itemOrcamento.Identificador), i => i.oItens);
                fenixSession.CallWithouException(i => i.nLinhaOrdemCompraCliente = !string.IsNullOrEmpty(pedidoCompraCliente) ? pedidoCompraCliente.ToDouble() : 0, i => oItem);
            }
        }

        public SimulacaoPrecoItemContract ObterSimulacaoPrecoItem(Entidades.Venda.Orcamento.Orcamento orcamento, ItemOrcamento itemOrcamento)
        {
            using (var fenixContext = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                object oprItem;
                // Same item lookup as in AlterarPedidoCompraCliente; the price simulation is then
                // requested from this item.
                oprItem = fenixContext.Read(i => i.ObterPorId(itemOrcamento.Identificador), i => i.oItens);

                var result = fenixContext.Execute<SimulacaoPrecoItemContract>((i, s) => (string) i.ObterSimulacaoPreco(), i => oprItem);
                return result;
            }
        }

        #endregion
    }
}
