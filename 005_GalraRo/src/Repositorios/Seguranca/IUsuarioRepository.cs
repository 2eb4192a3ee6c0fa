/*
 * Declares user and application-session access: lookups of users by code, name, session or
 * logged-in state, group listings, and application-session checks, renewal and closing. Session
 * methods use integer session ids, and the expired-session query returns ids for later closing.
 */
using GalraRo.Data;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts.Usuario;
using GalraRo.Entidades.Seguranca;
using GalraRo.Core;
using System.Collections.Generic;
namespace GalraRo.Repositorios.Seguranca
{
    [ObjectMap("UsuarioRepository")]
    [FenixWrapperDependent]
    public interface IUsuarioRepository : IRepositoryBase<Usuario>
    {
        /// <summary>
        /// Pages by nome, pagina and tamanhoPagina, passed as separate arguments rather than as a
        /// filter contract.
        /// </summary>
        PageMessage<Usuario> Listar(string nome, int pagina, int tamanhoPagina);
        IList<Usuario> ListarGrupos(Usuario usuario);
        Usuario ObterPelaSessaoAplicativo(int oidSessaoAplicativo);
        IList<Usuario> ListarGruposPrincipais();
        /// <summary>
        /// This overload takes no arguments.
        /// </summary>
        Usuario Obter();
        Usuario Obter(int codigo);
        Usuario Obter(string nomeUsuario);
        Usuario ObterUsuarioLogado();
        /// <summary>
        /// Returns only ids; FecharSessaoAplicativoSistemaWeb closes one session per call.
        /// </summary>
        IList<int> ObterSessaoAplicativoExpiradas();
        bool FecharSessaoAplicativoSistemaWeb(int sessaoAplicativoWeb);
        int ObterFuncionarioAssociado(int oidUsuario);
        bool RenovaSessaoAplicativo(int sessaoAplicativo);
        bool ValidaSessaoAplicativoAtiva(int sessaoAplicativo);
        bool ValidaSessaoAplicativo(int sessaoAplicativo);
        Usuario ObterPelaDll(int codigo);
        void FecharSessoesAplicativoExpiradasRest();
        /// <summary>
        /// Resolves the branch data of a user from a token string.
        /// </summary>
        DadosFilialUsuarioContract ObterDadosFilialPorTokenUsuario(string token);
    }
}
