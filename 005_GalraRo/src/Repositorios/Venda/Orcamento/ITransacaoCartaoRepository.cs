/*
 * Extends IRepositoryBase for TransacaoCartao with one operation that takes an order number and
 * returns a list of TransacaoCartao.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Venda;
using System.Collections.Generic;

namespace GalraRo.Repositorios.Venda.Orcamento
{
    [ObjectMap("TransacaoCartaoRepository")]
    public interface ITransacaoCartaoRepository : IRepositoryBase<TransacaoCartao>
    {
        IList<TransacaoCartao> CancelarItemParcelaPedidoVenda(int numped);
    }
}
