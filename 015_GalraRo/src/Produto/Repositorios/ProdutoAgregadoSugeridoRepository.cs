/*
 * Lists the suggested aggregate products stored for one analysed product code, using the
 * NHibernate session from RepositoryBase.
 */
namespace GalraRo.Produto.Repositorios
{
    #region Usings

    using System.Collections.Generic;
    using Entidades.Produto;
    using GalraRo.Repositorios.Produto;
    using Spring.Data.NHibernate;
    using static System.String;

    #endregion Usings

    public class ProdutoAgregadoSugeridoRepository : RepositoryBase<ProdutoAgregadoSugerido>, IProdutoAgregadoSugeridoRepository
    {
        public IList<ProdutoAgregadoSugerido> Listar(string codigoProdutoAnalisado)
        {
            // Matches the code exactly. When nothing matches, the result is an empty list rather
            // than null.
            return Session.QueryOver<ProdutoAgregadoSugerido>()
                .Where(p => p.CodigoProdutoAnalisado == codigoProdutoAnalisado)
                .List();
        }
    }
}
