/*
 * Defines Categoria access, used across several kinds of category. It lists descendants of a
 * client classification, supplier classifications and professions, and finds shades and gauges by
 * name. It also finds the category behind a reason, occurrence type or occurrence-generation oid.
 */
using System.Collections.Generic;
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Comum;

namespace GalraRo.Repositorios.Comum
{
    [ObjectMap("CategoriaRepository")]
    public interface ICategoriaRepository : IRepositoryBase<Categoria>
    {
        IList<Categoria> ListarDescendentes(int classificacaoCliente);
        IEnumerable<Categoria> ObterClassificacaoFornecedor();
        /// <summary>
        /// somenteLeitura defaults to true.
        /// </summary>
        IEnumerable<Categoria> ObterListaClassificacao(int oidCategoria, bool somenteLeitura = true);
        IEnumerable<Categoria> ObterTonalidadePeloFornecedor(int oidCategoriaSuperior, int oidFornecedorProduto);
        IEnumerable<Categoria> ObterProfissoes();
        Categoria ObterTonalidadePelaDescricao(string nome);
        Categoria ObterBitolaPelaDescricao(string nome);
        /// <summary>
        /// The three GetCategoriaBy methods each take the oid of a related record and return a
        /// single Categoria.
        /// </summary>
        Categoria GetCategoriaByOidMotivo(int oidMotivo);
        Categoria GetCategoriaByOidTipoOcorrencia(int oidTipoOcorrencia);
        Categoria GetCategoriaByOidGeracaoOcorrencia(int oidGeracaoOcorrencia);
    }
}
