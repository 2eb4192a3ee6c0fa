/*
 * Lists budget operation types through a repository. The repository is resolved from the Spring
 * ObjectFactory on first use and kept in a static field shared by all callers.
 */
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Venda.Orcamento;
using System.Collections.Generic;

namespace GalraRo.Entidades.Venda.Orcamento
{
    /// <summary>
    /// Entidade para TipoOperacao do orçamento.
    /// </summary>
    public class TipoOperacaoOrcamento : TipoOperacao
    {
        #region Campos privados

        private static ITipoOperacaoOrcamentoRepository _repository;

        #endregion

        #region Propriedades

        public static ITipoOperacaoOrcamentoRepository Repository => _repository ?? (_repository = GalraRo.Spring.ObjectFactory.GetObject<ITipoOperacaoOrcamentoRepository>());

        #endregion

        #region Métodos

        /// <summary>
        /// Passes the hierarchy and the optional branch id straight to the repository.
        /// </summary>
        public static IList<TipoOperacaoOrcamento> Listar(string hierarquia, int? oidFilial)
        {
            return Repository.Listar(hierarquia, oidFilial);
        }

        #endregion
    }
}
