using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Spring.Data;
using GalraRo.Spring.Data.NHibernate;
using System;
using System.Data;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Domain.Orcamento.Entities.Comum;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Comum;
using Spring.Transaction.Interceptor;


namespace GalraRo.Fiscal.Repositorios
{
    public abstract class NotaFiscalRepository<T> : RepositoryBase<T> where T : ITransformable
    {

        /// <summary>
        /// Obtem um novo numero de ordem para documento fiscal
        /// </summary>
        /// <returns></returns>
        [Transaction(IsolationLevel.ReadUncommitted)]
        public int ObterNovoNumeroOrdem()
        {
            // Flushes pending session changes before the numbering transaction runs.
            Session.Flush();

            int numOrdem = 0;
            int maxAttempts = 10;

            // Executa o procedimento para 10 tentevas com erro em caso de falha
            // essa rotina possui uma concorrencia alta
            for (int a = 1; a <= maxAttempts; ++a)
            {
                // Each attempt draws a new number, so a collision on the unique key never retries
                // the same value.
                numOrdem = DomainBaseRepository<ParametCad, IParametCadRepository>.Repository.ObterNovoNumeroOrdem();

                try
                {
                    //Cria um novo numero de ordem sendo o prefixo = NOTA_FISCAL
                    if (!DomainBaseRepository<ChaveUnica, IChaveUnicaRepository>.Repository.CriarChaveUnica(ChaveUnicaPrefixo.NOTA_FISCAL, numOrdem))
                        numOrdem = 0;
                }
                catch (Exception)
                {
                    // An exception on an attempt before the tenth is swallowed and retried with a
                    // fresh number; on the tenth it is rethrown to the caller.
                    if (a < maxAttempts)
                        numOrdem = 0;
                    else
                        throw;
                }

                if (numOrdem > 0)
                {
                    break;
                }
            }

            // Returns 0 when all ten attempts fail without an exception, so callers must treat 0
            // as no number assigned.
            return numOrdem;
        }
    }
}
