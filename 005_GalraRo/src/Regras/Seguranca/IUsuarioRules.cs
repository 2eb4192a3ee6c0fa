/*
 * Rules contract for users, registered as UsuarioRules. It changes a user's group membership and
 * password, turns an AutenticarContract into a UserCredential, checks a login and password pair,
 * and ends a session by its numeric id.
 */
using GalraRo.Core;
using GalraRo.Core.Security.Credentials;
using GalraRo.Entidades.Seguranca;
using GalraRo.Seguranca.Contratos;

namespace GalraRo.Regras.Seguranca
{
    [ObjectMap("UsuarioRules")]
    [FenixWrapperDependent]
    public interface IUsuarioRules
    {
        void AdicionarGrupo(Usuario usuario, int codigoGrupo);
        UserCredential Autenticar(AutenticarContract autenticar);
        void DefinirGrupoPrincipal(Usuario usuario, int codigoGrupo);
        void DefinirSenha(Usuario usuario, string senha);
        void ExcluirGrupo(Usuario usuario, int codigoGrupo);
        void FazerLogoffUsuario(int sessionId);
        void SalvarPelaDll(Usuario usuario);
        /// <summary>
        /// Returns only a bool, unlike Autenticar, which yields a full credential.
        /// </summary>
        bool ValidarSenha(string login, string senha);
    }
}
