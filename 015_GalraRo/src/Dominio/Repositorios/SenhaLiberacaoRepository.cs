/*
 * Looks up a release password record by its password text.
 */
using System.Linq;
using Spring.Transaction.Interceptor;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using NHibernate.Transform;
using Newtonsoft.Json;
using System.Data;
using GalraRo.Comum;
using NHibernate;

namespace GalraRo.Dominio.Repositorios
{
    public class SenhaLiberacaoRepository : GalraRo.Spring.Data.NHibernate.RepositoryBase<SenhaLiberacao>, ISenhaLiberacaoRepository
    {
        /// <summary>
        /// Returns the SenhaLiberacao whose Senha equals the given text, or null when none matches.
        /// SingleOrDefault fails if two rows hold the same password, so each password text must be
        /// unique.
        /// </summary>
        public SenhaLiberacao ObterPorSenha(string senha)
        {
            SenhaLiberacao senhaLiberacaoAlias = null;

            return this.Session.QueryOver<SenhaLiberacao>(() => senhaLiberacaoAlias)
                        .Where(() => senhaLiberacaoAlias.Senha == senha)
                        .SingleOrDefault();
        }

    }
}
