/*
 * Tracks string connection ids under integer application-session numbers, with queries for counts,
 * emptiness and the list of known sessions. No NHibernate session is passed in, so any state lives
 * in the implementation.
 */
using GalraRo.Core;
using System.Collections.Generic;

namespace GalraRo.Application.Orcamento.CasosDeUso
{
    /// <summary>
    /// The key spells Aplicativos, unlike the interface name.
    /// </summary>
    [ObjectMap("ControleSessoesAplicativosAbertas")]
    public interface IControleSessoesAplicativoAbertas
    {
        void AdicionarConexao(int sessaoAplicativo, string idConexao);
        void RemoverConexao(int sessaoAplicativo, string idConexao);
        int NumeroDeConexoesAtivas(int sessaoAplicativo);
        bool SessaoAplicativoSemConexoes(int sessaoAplicativo);
        List<int> SessoesAplicativoExistentes();
        void RemoverSessaoAplicativo(int sessaoAplicativo);
    }
}
