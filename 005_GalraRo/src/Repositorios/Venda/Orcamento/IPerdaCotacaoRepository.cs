/*
 * Extends IRepositoryBase for PerdaCotacao with a paged filtered list and a list per order number.
 * It also has two Obter overloads: one by cotacao code, and one by branch, order, client and
 * product together.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Venda.Contratos.CotacoesPerdidas;
using System.Collections.Generic;

namespace GalraRo.Repositorios.Venda.Orcamento
{
    [ObjectMap("PerdaCotacaoRepository")]
    public interface IPerdaCotacaoRepository : IRepositoryBase<PerdaCotacao>
    {
        PageMessage<PerdaCotacao> Listar(FiltrosCotacaoPerdidaContract filtrosCotacaoPerdidaContract);

        IList<PerdaCotacao> ListarPorPedido(int numeroPedido);

        PerdaCotacao Obter(int codigoCotacao);

        PerdaCotacao Obter(string codigoFilial, int numeroPedido, int codigoCliente, string codigoProduto);
    }
}
