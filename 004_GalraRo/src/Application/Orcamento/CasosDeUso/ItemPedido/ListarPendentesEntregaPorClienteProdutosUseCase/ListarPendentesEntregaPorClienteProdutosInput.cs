/*
 * Picks the client by Codigo and the products by string code for the pending-item query.
 */
using System.Collections.Generic;

namespace GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.ListarPendentesEntregaPorClienteProdutosUseCase
{
    public class ListarPendentesEntregaPorClienteProdutosInput
    {
        public int CodigoCliente { get; set; }
        public IList<string> CodigosProdutos { get; set; }
    }
}
