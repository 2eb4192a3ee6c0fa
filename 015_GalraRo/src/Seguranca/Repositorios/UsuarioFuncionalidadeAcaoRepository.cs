using GalraRo.Spring.Data.NHibernate;
using GalraRo.Entidades.Seguranca;
using GalraRo.Repositorios.Seguranca;
using NHibernate.Criterion;
using Spring.Data.NHibernate;
using System.Collections.Generic;
using System.Linq;
using NHibernate.Linq;
using System.Linq.Expressions;

namespace GalraRo.Seguranca.Repositorios
{
    /// <summary>
    /// Repositorio onde contém os métodos para qualquer acesso ao banco de dados.
    /// </summary>
    public class UsuarioFuncionalidadeAcaoRepository : RepositoryBase<UsuarioFuncionalidadeAcao>, IUsuarioFuncionalidadeAcaoRepository
    {
        /// <summary>
        /// Lista de todas as permissões do usuario
        /// </summary>
        /// <param name="codigoUsuario">Codigo do usuario</param>
        /// <returns>Retorno com uma lista de todas as permissões do usuario</returns>
        public IList<UsuarioFuncionalidadeAcao> Listar(int codigoUsuario)
        {

            // Loads every row, including denied ones with Permitido false, so callers must check
            // Permitido themselves.
            IList<UsuarioFuncionalidadeAcao> result = Session.QueryOver<UsuarioFuncionalidadeAcao>()
                .Where(p => p.CodigoUsuario == codigoUsuario)
                .List();

            return result;
        }

        /// <summary>
        /// Método que retorna a permissão para um determinado perfil em uma determinada funcionalidade e açao
        /// </summary>
        /// <param name="codigoUsuario">Código do usuário</param>
        /// <param name="codigoFuncionalidade">Código da funcionalidade</param>
        /// <param name="codigoAcao">Código da Ação</param>
        /// <returns>Retorna uma instância da classe UsuarioFuncionalidadeAcao</returns>
        public UsuarioFuncionalidadeAcao Obter(int codigoUsuario, int codigoFuncionalidade, int codigoAcao)
        {

            // Returns null if no row exists for this user, feature and action. The caller decides
            // what a missing row means.
            UsuarioFuncionalidadeAcao result = Session.QueryOver<UsuarioFuncionalidadeAcao>()
                .Where(u => u.CodigoUsuario == codigoUsuario &&
                u.Funcionalidade.Codigo == codigoFuncionalidade
                && u.Acao.Codigo == codigoAcao)
                .SingleOrDefault();


            return result;
        }



        /// <summary>
        /// Método que indica se um determinado usuario possui ou não acesso a uma determinada funço
        /// </summary>
        /// <param name="codigoUsuario">codigo do usuario</param>
        /// <param name="codigoFuncionalidade">Codigo fa funçao</param>
        /// <returns>TRUE se o usuario possui permissao</returns>
        public bool Obter(int codigoUsuario, int codigoFuncionalidade, out bool achouPermissao_RET)
        {
            // Only actions with Codigo up to 4 count. One denied row is enough to return false.
            // With no rows at all it returns true and sets achouPermissao_RET to false, so callers
            // can tell "no rule" apart from "allowed".
            int count;
            int countPermissoes;

            // Both counts load the full rows and count them in memory.
            count = Session.QueryOver<UsuarioFuncionalidadeAcao>()
                .Where(u => u.CodigoUsuario == codigoUsuario &&
                u.Funcionalidade.Codigo == codigoFuncionalidade
                && u.Permitido == false
                 && u.Acao.Codigo <= 4)
                .List().Count;

            countPermissoes = Session.QueryOver<UsuarioFuncionalidadeAcao>()
                .Where(u => u.CodigoUsuario == codigoUsuario &&
                u.Funcionalidade.Codigo == codigoFuncionalidade
                && u.Permitido == true
                 && u.Acao.Codigo <= 4)
                .List().Count;
            
            // The out value is true when at least one allowed row exists. For example, one allowed
            // row and one denied row give a false return and a true out value.
            achouPermissao_RET = countPermissoes > 0;

            if (count > 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Método que busca se o usuario possui permissão a funçao pelo codigo do usuario e a sigla da funçao
        /// </summary>
        /// <param name="codigoUsuario">Código do usuario</param>
        /// <param name="siglaFuncionalidade">Sigla da funcionalidade</param>
        /// <returns>True se o usuario possui permissão</returns>
        public bool Permitido(int codigoUsuario, string siglaFuncionalidade)
        {
            UsuarioFuncionalidadeAcao usuarioFuncionalidadeAcaoAlias = null;
            Funcionalidade funcionalidadeAlias = null;

            // True when any action of the feature with this Sigla is allowed. Denied rows for
            // other actions do not change the result, and every action code counts here, unlike
            // the limit of 4 above.
            return (Session.QueryOver<UsuarioFuncionalidadeAcao>(() => usuarioFuncionalidadeAcaoAlias)
                .JoinAlias(() => usuarioFuncionalidadeAcaoAlias.Funcionalidade, () => funcionalidadeAlias)
                .Where(() => usuarioFuncionalidadeAcaoAlias.CodigoUsuario == codigoUsuario)
                .Where(() => funcionalidadeAlias.Sigla == siglaFuncionalidade)
                .Where(() => usuarioFuncionalidadeAcaoAlias.Permitido == true)).List().Count > 0;
        }
    }
}
