/*
 * Repository contract for ParcelaPlanoPagamento entities, mapped to
 * ParcelaPlanoPagamentoRepository; it declares nothing beyond IRepositoryBase.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.NH.Financeiro.Parcelamento;

namespace GalraRo.Domain.Orcamento.Interfaces.Repositories.Financeiro.Parcelamento
{
    [ObjectMap("ParcelaPlanoPagamentoRepository")]
    public interface IParcelaPlanoPagamentoRepository : IRepositoryBase<ParcelaPlanoPagamento>
    {
    }
}
