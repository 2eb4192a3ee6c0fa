/*
 * Saves the given Atendimento inside a transaction opened on the context for this session, then
 * returns the entity's Codigo. Exceptions are not caught here.
 */
using GalraRo.Core;
using GalraRo.Domain.Orcamento.TransactionContext;
using GalraRo.Entidades.Cliente.Atendimento;
using NHibernate;

namespace GalraRo.Application.Orcamento.CasosDeUso.POC
{
    public class SalvarAtendimento : ISalvarAtendimento
    {
        public ResultadoOperacao<SalvarAtendimentoOutput> Executar(
            SalvarAtendimentoInput input,
            ISession session,
            IMuTransactionContext transactionContext)
        {
            transactionContext.BeginTransaction(session);
            // The entity is saved before Commit, and Codigo is read only after Commit, so the
            // returned value reflects the entity after the commit completes.
            session.Save(input.Atendimento);

            Atendimento atendimento = input.Atendimento;

            transactionContext.Commit();

            return ResultadoOperacao<SalvarAtendimentoOutput>.Sucesso(new SalvarAtendimentoOutput
            {
                AtendimentoId = atendimento.Codigo
            });
        }
    }

    public class SalvarAtendimentoOutput
    {
        public int AtendimentoId { get; set; }
    }

    public class SalvarAtendimentoInput
    {
        public Atendimento Atendimento { get; set; }
    }
}
