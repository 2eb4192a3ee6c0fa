/*
 * Deletes rows from CONTROLEINTEGRACAO whose OIDSTATUS is one of four fixed codes and whose
 * DATAOPERACAO is at least the given number of days before the database's current time. Success
 * comes back as an empty output, and any exception comes back as an unknown-error result.
 */
using GalraRo.Core;
using NHibernate;
using System;

namespace GalraRo.Application.Orcamento.CasosDeUso.ControleIntegracao
{
    public class ExcluirRegistrosControleIntegracaoDesnecessarios : IExcluirRegistrosControleIntegracaoDesnecessarios
    {
        public ResultadoOperacao<ExcluirRegistrosControleIntegracaoDesnecessariosOutput> Executar(
            ExcluirRegistrosControleIntegracaoDesnecessariosInput input,
            ISession session)
        {
            try
            {
                // On SQL Server, GETDATE() minus an integer subtracts that many days. With
                // NumeroDeDias 30, a matching row dated 31 days ago is deleted and one dated 10
                // days ago is kept. With 0, every matching row up to now is deleted.
                session.CreateSQLQuery(@"DELETE FROM CONTROLEINTEGRACAO 
                                           WHERE OIDSTATUS IN (38620,38680,38681,38682) 
                                             AND DATAOPERACAO <= GETDATE() - :diasParaLimpezaTabela ")
                    .SetInt32("diasParaLimpezaTabela", input.NumeroDeDias)
                    .ExecuteUpdate();

                // ExecuteUpdate returns the deleted-row count, but it is discarded and the output
                // carries no data.
                return ResultadoOperacao<ExcluirRegistrosControleIntegracaoDesnecessariosOutput>.Sucesso(
                    new ExcluirRegistrosControleIntegracaoDesnecessariosOutput());
            }
            catch (Exception e)
            {
                // Exceptions, including SQL errors, are returned in the result instead of reaching
                // the caller.
                return ResultadoOperacao<ExcluirRegistrosControleIntegracaoDesnecessariosOutput>.ErroDesconhecido(e);
            }
        }
    }

    public class ExcluirRegistrosControleIntegracaoDesnecessariosInput
    {
        public int NumeroDeDias { get; set; }
    }

    public class ExcluirRegistrosControleIntegracaoDesnecessariosOutput
    {
    }
}
