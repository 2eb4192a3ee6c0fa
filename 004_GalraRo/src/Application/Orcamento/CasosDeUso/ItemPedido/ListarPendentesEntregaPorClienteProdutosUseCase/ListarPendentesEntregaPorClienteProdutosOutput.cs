/*
 * Holds the pending ItemPedido rows found for the client and products.
 */
using System.Collections.Generic;

namespace GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.ListarPendentesEntregaPorClienteProdutosUseCase
{
    public class ListarPendentesEntregaPorClienteProdutosOutput
    {
        public IList<Entidades.Venda.ItemPedido> ItensPedido { get; set; }
    }
}
