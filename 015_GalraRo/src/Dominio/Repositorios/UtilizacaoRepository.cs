namespace GalraRo.Dominio.Repositorios
{
    using NHibernate;
    using NHibernate.Criterion;
    using Spring.Data.NHibernate;
    using GalraRo.Entidades.Comum;
    using GalraRo.Repositorios.Comum;

    public class UtilizacaoRepository : RepositoryBase<Utilizacao>, IUtilizacaoRepository
    {
        #region Métodos

        /// <summary>
        /// Obtem o ID da filia padrão de um usuário de operação
        /// </summary>
        /// <param name="oidUsuario">Usuario de operação</param>
        /// <returns>ID de da filial padrão.</returns>
        public int ObterFilialDefaultUsuario(int oidUsuario)
        {
            Utilizacao utilizacao = null;
            // The unit id 10449 is fixed; returns 0 when the user has no matching row. The query
            // result is cached by NHibernate.
            var retorno = Session.QueryOver(() => utilizacao)
                                 .Where(() => utilizacao.OidItem == oidUsuario && utilizacao.OidUnidade == 10449)
                                 .Select(Projections.Property(() => utilizacao.OidUtilizado))
                                 .Cacheable()
                                 .ReadOnly()
                                 .Take(1)
                                 .SingleOrDefault<int>();
            return retorno;
        }

        #endregion
    }
}
