/*
 * Declares the repository contract for e-commerce fiscal notes. It adds a single-note lookup
 * needing both numeroPedido and numeroOrdem, and a list of every note for one numeroPedido, for
 * when the ordem number is not known.
 */
using System.Collections.Generic;
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Entities.Fiscal.NotaFiscal;
using GalraRo.Domain.Orcamento.Entities.Seguranca;

namespace GalraRo.Domain.Orcamento.Interfaces.Repositories.Fiscal.NotaFiscal
{
    [ObjectMap("NotaFiscalECommerceRepository")]
    public interface INotaFiscalECommerceRepository : IRepositoryBase<NotaFiscalECommerce>
    {
        NotaFiscalECommerce ObterPorNumeroPedidoENumeroOrdem(int numeroPedido, int numeroOrdem);

        IList<NotaFiscalECommerce> ListarNotasPorNumeroPedido(int numeroPedido);
    }
}
