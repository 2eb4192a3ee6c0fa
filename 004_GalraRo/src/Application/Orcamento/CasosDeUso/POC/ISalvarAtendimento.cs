/*
 * Declares a save use case that, unlike the other use cases in this group, also receives an
 * IMuTransactionContext alongside the NHibernate session.
 */
using GalraRo.Core;
using GalraRo.Domain.Orcamento.TransactionContext;
using NHibernate;
namespace GalraRo.Application.Orcamento.CasosDeUso.POC
{
    [ObjectMap("SalvarAtendimento")]
    public interface ISalvarAtendimento
    {
        ResultadoOperacao<SalvarAtendimentoOutput> Executar(SalvarAtendimentoInput input, ISession session, IMuTransactionContext transactionContext);

    }
}
