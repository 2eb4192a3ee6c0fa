/*
 * Loads a person's addresses, limited to codes above 7. A non-null set of categories further keeps
 * only the addresses that have a classification in one of those categories. That check is an
 * EXISTS subquery linked to each address by its code.
 */
using System.Collections.Generic;
using System.Linq;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data.NHibernate;
using NHibernate.Criterion;

namespace GalraRo.Dominio.Repositorios
{
    public class EnderecoPessoaRepository : RepositoryBase<EnderecoPessoa>, IEnderecoPessoaRepository
    {
        public IList<EnderecoPessoa> Obter(int oidPessoa, IEnumerable<int> classificacoes, bool somenteLeitura = true)
        {
            // Criando o alias para os parâmetros de busca
            EnderecoPessoa enderecoAlias = null;

            // The subquery refers to enderecoAlias, which the outer query binds. A null
            // classificacoes is swapped for an empty set only so the subquery can be built; it is
            // then not attached.
            QueryOver<Classificacao, Classificacao> subqueryEndereco = QueryOver.Of<Classificacao>()
                .Where(c => c.Item.Codigo == enderecoAlias.Codigo)
                .WhereRestrictionOn(c => c.Categoria.Codigo).IsInG(classificacoes ?? Enumerable.Empty<int>())
                .Select(c => 1);

            var query = Session.QueryOver(() => enderecoAlias)
                .Where(() => enderecoAlias.Codigo > 7)
                .Where(() => enderecoAlias.Item.Codigo > 7)
                .Where(() => enderecoAlias.Item.Codigo == oidPessoa);

            // A null value skips the category filter, so every address of the person is returned.
            if (classificacoes != null)
                query.WithSubquery.WhereExists(subqueryEndereco);

            if (somenteLeitura) query.ReadOnly();

            var retorno = query.List();

            return retorno;
        }
    }
}
