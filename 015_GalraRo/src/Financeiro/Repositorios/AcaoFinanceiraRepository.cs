/*
 * Gives AcaoFinanceira entities the persistence inherited from the generic RepositoryBase and adds
 * no queries of its own.
 */
using GalraRo.Entidades.Financeiro;
using GalraRo.Repositorios.Financeiro;
using GalraRo.Spring.Data.NHibernate;
using NHibernate.Transform;

namespace GalraRo.Financeiro.Repositorios
{
    public class AcaoFinanceiraRepository : RepositoryBase<AcaoFinanceira>, IAcaoFinanceiraRepository
    {
    }
}
