/*
 * Repository for CarenciaParcelaPlanoPagamento that adds no members, so its interface is met
 * wholly by what RepositoryBase supplies for that entity.
 */
using GalraRo.Domain.Orcamento.Entities.NH.Financeiro.Parcelamento;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Financeiro.Parcelamento;
using GalraRo.Spring.Data.NHibernate;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Repositories.Financeiro.Parcelamento
{
    public class CarenciaParcelaPlanoPagamentoRepository : RepositoryBase<CarenciaParcelaPlanoPagamento>, ICarenciaParcelaPlanoPagamentoRepository
    {
    }
}
