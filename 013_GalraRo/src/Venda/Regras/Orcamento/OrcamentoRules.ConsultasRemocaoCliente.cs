/*
 * Each method opens an InvokeContext on the current Fenix session and the budget's dynamic
 * instance, then reads a member or calls a method on it, and the using block disposes the context.
 * Three methods return strings: the DAV number, an item's product description and the customer's
 * purchase order number. The other two clear the authorized client or remove the client.
 */
using System;
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Integracao.Fenix;

namespace GalraRo.Venda.Regras.Orcamento
{
    public partial class OrcamentoRules : IOrcamentoRules
    {
        public String ObterDAV(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento)
        {
            using (var invokeContext = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                var ovendaassistida = new GalraRo.Entidades.Venda.Orcamento.Orcamento(invokeContext.DynamicInstance);

                // The DAV number is asked for only when the instance reports that it uses DAV;
                // otherwise the result is an empty string.
                if (invokeContext.Call(i => i.VerificarSeUtilizaDav()))
                {
                    return invokeContext.Call(i => i.ObterNumeroDav());
                }

                return string.Empty;
            }
        }

        public String ObterDescricaoTemporaria(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, GalraRo.Entidades.Venda.Orcamento.ItemOrcamento itemOrcamento)
        {
            using (var invokeContext = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                dynamic oitem = new object();
                // The item is looked up by its Identificador, with oItens given as the second
                // selector, the same two-lambda form used for oClienteAutorizado below.
                oitem = invokeContext.Read(i => i.ObterPorId(itemOrcamento.Identificador), i => i.oItens);

                // The description comes from the item's oProduto, and Convert.ToString turns the
                // dynamic result into a String.
                return Convert.ToString(invokeContext.Call(i => i.ObterDescricao(), i => oitem.oProduto));
            }
        }

        public String ObterPedidoCompraCliente(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento)
        {
            using (var invokeContext = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                // The value read is returned as it is, with no conversion.
                var oNumeroPedidoCompraCliente = invokeContext.Read(i => i.cNumeroPedidoCompraDoCliente);

                return oNumeroPedidoCompraCliente;
            }
        }

        public void RemoverAutorizado(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento)
        {
            using (var invokeContext = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                // The properties of the existing oClienteAutorizado are cleared rather than the
                // object being replaced.
                invokeContext.Call(i => i.LimparPropriedades(), i => i.oClienteAutorizado);
            }
        }

        public void RemoverCliente(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento)
        {
            using (var invokeContext = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                invokeContext.Call(i => i.RemoverCliente());
                // Atualizar runs after the removal and while the context is still open.
                orcamento.Atualizar();
            }
        }
    }
}
