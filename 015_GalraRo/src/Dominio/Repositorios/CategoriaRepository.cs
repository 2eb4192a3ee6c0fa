/*
 * Queries Categoria records through the Descendencias relation, through the linked Item, through
 * Classificacao, or by a fixed OidSuper. The two lookups by description read a configuration
 * parameter to choose between the descendant list and the item classification list under a fixed
 * code. They then pick, in memory, the first entry with exactly that name.
 */
using System.Collections.Generic;
using System.Linq;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data.NHibernate;
using NHibernate;

namespace GalraRo.Dominio.Repositorios
{
    public class CategoriaRepository : RepositoryBase<Categoria>, ICategoriaRepository
    {
        /// <summary>
        /// Keeps Descendencias rows whose CategoriaSuperior is the given code and skips rows whose
        /// CategoriaInferior is that same code. Results are sorted by Nome.
        /// </summary>
        public IList<Categoria> ListarDescendentes(int classificacaoCliente)
        {
            Categoria categoriaAlias = null;
            Descendencia descendenciaAlias = null;

            return Session.QueryOver(() => categoriaAlias)
                          .JoinAlias(() => categoriaAlias.Descendencias, () => descendenciaAlias)
                          .Where(() => descendenciaAlias.CategoriaSuperior.Codigo == classificacaoCliente && descendenciaAlias.CategoriaInferior.Codigo != classificacaoCliente)
                          .OrderBy(() => categoriaAlias.Nome).Asc
                          .List();
        }

        /// <summary>
        /// An oidCategoria of zero, below zero or 7 returns an empty list. Any other value returns
        /// all categories of that Item, read-only by default and ordered by Nome.
        /// </summary>
        public IEnumerable<Categoria> ObterListaClassificacao(int oidCategoria, bool somenteLeitura = true)
        {
            Categoria categoriaAlias = null;
            Item itemAlias = null;

            var consulta = Session.QueryOver(() => categoriaAlias)
                .JoinAlias(() => categoriaAlias.Item, () => itemAlias)
                .Where(() => itemAlias.Codigo == oidCategoria && itemAlias.Codigo > 0 && itemAlias.Codigo != 7);

            if (somenteLeitura)
                consulta.ReadOnly();

            var resultado = consulta.OrderBy(() => categoriaAlias.Nome).Asc
                .List();
            return resultado;
        }

        /// <summary>
        /// Returns every category of fixed item code 2125 ordered by Nome; the query is not marked
        /// read-only.
        /// </summary>
        public IEnumerable<Categoria> ObterClassificacaoFornecedor()
        {
            Categoria categoriaAlias = null;
            Item itemAlias = null;
            return Session.QueryOver(() => categoriaAlias)
                .JoinAlias(() => categoriaAlias.Item, () => itemAlias)
                .Where(() => itemAlias.Codigo == 2125)
                .OrderBy(() => categoriaAlias.Nome).Asc
                .List();
        }

        /// <summary>
        /// The Classificacao's item and the category's OidSuper must both match; no ordering is
        /// applied.
        /// </summary>
        public IEnumerable<Categoria> ObterTonalidadePeloFornecedor(int oidCategoriaSuperior, int oidFornecedorProduto)
        {
            Categoria categoriaAlias = null;
            Classificacao classificacaoAlias = null;

            return Session.QueryOver(() => categoriaAlias)
                .JoinAlias(() => categoriaAlias.Classificacao, () => classificacaoAlias)
                .Where(() => (classificacaoAlias.Item.Codigo == oidFornecedorProduto) && (categoriaAlias.OidSuper == oidCategoriaSuperior))
                .List();
        }

        public IEnumerable<Categoria> ObterProfissoes()
        {
            Categoria categoriaAlias = null;
            Item itemAlias = null;

            return Session.QueryOver(() => categoriaAlias)
                          .JoinAlias(() => categoriaAlias.Item, () => itemAlias)
                          .Where(() => itemAlias.Codigo == 2435)
                          .OrderBy(() => categoriaAlias.Nome).Asc
                          .List();
        }

        /// <summary>
        /// Returns null when no category has this code under OidSuper 35816, and NHibernate throws
        /// if more than one matches. The next two methods follow the same pattern with a different
        /// OidSuper.
        /// </summary>
        public Categoria GetCategoriaByOidMotivo(int oidMotivo)
        {
            Categoria categoriaAlias = null;
            return Session.QueryOver(() => categoriaAlias)
                .Where(() => categoriaAlias.Codigo == oidMotivo)
                .Where(() => categoriaAlias.OidSuper == 35816)
                .SingleOrDefault();
        }

        public Categoria GetCategoriaByOidTipoOcorrencia(int oidTipoOcorrencia)
        {
            Categoria categoriaAlias = null;
            return Session.QueryOver(() => categoriaAlias)
                .Where(() => categoriaAlias.Codigo == oidTipoOcorrencia)
                .Where(() => categoriaAlias.OidSuper == 35810)
                .SingleOrDefault();
        }

        public Categoria GetCategoriaByOidGeracaoOcorrencia(int oidGeracaoOcorrencia)
        {
            Categoria categoriaAlias = null;
            return Session.QueryOver(() => categoriaAlias)
               .Where(() => categoriaAlias.Codigo == oidGeracaoOcorrencia)
               .Where(() => categoriaAlias.OidSuper == 35813)
               .SingleOrDefault();
        }

        /// <summary>
        /// A parameter value of exactly "S" uses ListarDescendentes, and any other value, null
        /// included, uses ObterListaClassificacao. Either way the full list under 27612 is loaded
        /// and compared to nome with case-sensitive ==. The result is the first hit in Nome order,
        /// or null.
        /// </summary>
        public Categoria ObterTonalidadePelaDescricao(string nome)
        {
            var parametro = Parametro.Obter("DESVINCULAR_FORNECEDOR_TONALIDADE_BITOLA_CONTROLE_LOTE");
            if (parametro == "S")
            {
                var categoria = ListarDescendentes(27612).Where(d => d.Nome == nome).FirstOrDefault();
                return categoria;
            }
            else
            {
                var categoria = ObterListaClassificacao(27612).Where(C => C.Nome == nome).FirstOrDefault();
                return categoria;
            }
        }

        /// <summary>
        /// Makes the same choice as ObterTonalidadePelaDescricao, with 27611 in place of 27612.
        /// </summary>
        public Categoria ObterBitolaPelaDescricao(string nome)
        {
            var parametro = Parametro.Obter("DESVINCULAR_FORNECEDOR_TONALIDADE_BITOLA_CONTROLE_LOTE");
            if (parametro == "S")
            {
                var categoria = ListarDescendentes(27611).Where(d => d.Nome == nome).FirstOrDefault();
                return categoria;
            }
            else
            {
                var categoria = ObterListaClassificacao(27611).Where(C => C.Nome == nome).FirstOrDefault();
                return categoria;
            }
        }
    }
}
