/*
 * Declares the contract for a use case that takes an input and an NHibernate session and returns
 * its output wrapped in ResultadoOperacao.
 */
using GalraRo.Core;
using NHibernate;

namespace GalraRo.Application.Orcamento.CasosDeUso.ControleIntegracao
{
    [ObjectMap("ExcluirRegistrosControleIntegracaoDesnecessarios")]
    public interface IExcluirRegistrosControleIntegracaoDesnecessarios
    {
        ResultadoOperacao<ExcluirRegistrosControleIntegracaoDesnecessariosOutput> Executar(ExcluirRegistrosControleIntegracaoDesnecessariosInput input, ISession session);
    }
}
