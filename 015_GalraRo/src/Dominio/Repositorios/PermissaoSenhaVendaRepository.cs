/*
 * Matches release passwords against permissions. A PermissaoSenhaVenda row links a SenhaLiberacao
 * to a Categoria, and the queries join these to test a password against a list of category
 * internal names. Each method builds its own query on the inherited session.
 */
using System.Collections.Generic;
using System.Linq;
using Spring.Transaction.Interceptor;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using NHibernate.Transform;
using Newtonsoft.Json;
using System.Data;
using GalraRo.Comum;
using NHibernate;
using NHibernate.Criterion;
using System.Linq.Expressions;

namespace GalraRo.Dominio.Repositorios
{
    public class PermissaoSenhaVendaRepository : GalraRo.Spring.Data.NHibernate.RepositoryBase<PermissaoSenhaVenda>, IPermissaoSenhaVendaRepository
    {
        /// <summary>
        /// True when the password is linked to at least one listed permission; the database does
        /// the counting through RowCount. For example, a password linked only to "A" and checked
        /// against ["A","B"] counts 1 and so returns true. Senha is compared by exact equality.
        /// </summary>
        public bool VerificarPermissao(string senha, List<string> permissoes) 
        {
            PermissaoSenhaVenda permissaoSenhaVendaAlias = null;
            Categoria categoriaAlias = null;
            SenhaLiberacao senhaLiberacaoAlias = null;

            int retorno = this.Session.QueryOver<PermissaoSenhaVenda>(() => permissaoSenhaVendaAlias)
                .JoinAlias(() => permissaoSenhaVendaAlias.Categoria, () => categoriaAlias)
                .JoinAlias(() => permissaoSenhaVendaAlias.SenhaLiberacao, () => senhaLiberacaoAlias)
                .WhereRestrictionOn(() => categoriaAlias.NomeInterno).IsIn(permissoes)
                .Where(() => senhaLiberacaoAlias.Senha == senha)
                .RowCount();
                                
            return retorno > 0;
        }

        /// <summary>
        /// Returns the categories whose internal name is in the list and whose owning item code is
        /// 36419. Names that match no category are simply missing from the result.
        /// </summary>
        public IList<Categoria> Listar(List<string> permissoes)
        {
            Categoria categoriaAlias = null;
            var lista = this.Session.QueryOver<Categoria>(() => categoriaAlias)
                .WhereRestrictionOn(() => categoriaAlias.NomeInterno).IsIn(permissoes)
                               .Where(() => categoriaAlias.Item.Codigo == 36419)
                               .List<Categoria>();
            return lista;
        }
    }
}
