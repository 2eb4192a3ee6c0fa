/*
 * Persisted product entity grouping fields shared with its SKUs, product-only fields, SKU and
 * variation fields, and lists of ProdutoSkuECommerce and ProdutoCategoriaECommerce. Related
 * entities often appear both as integer ids and as object references, and the class does not keep
 * such pairs in step. Its only computed member, ListaCodigosCategoria, derives category Codigo
 * values from ListaProdutoCategoriaECommerce on first read. It caches them in a private field
 * until the setter replaces them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Produto;
using GalraRo.Entidades.Comum;
using GalraRo.Spring.Data;

namespace GalraRo.Domain.Orcamento.Entities.Produto
{
    public class ProdutoECommerce : DomainBaseRepository<ProdutoECommerce, IProdutoECommerceRepository>
    {
        #region Atributos comuns ao produto e ao SKU

        /// <summary>
        /// Cache behind ListaCodigosCategoria. Null means the list is not built yet, so assigning
        /// null forces a rebuild on the next read.
        /// </summary>
        private IList<int> _listaCodigosCategoria;

        public virtual int Id { get; set; }
        public virtual int OidPlataforma { get; set; }
        public virtual int Codigo { get; set; }
        public virtual string Nome { get; set; }
        public virtual string Descricao { get; set; }
        public virtual string DescricaoCurta { get; set; }
        public virtual int CodigoMarcaECommerce { get; set; }
        public virtual MarcaECommerce MarcaECommerce { get; set; }

        //  codigo de referencia do informado no ecommerce usado sempre que apontar para o site apontar para o codigo do item
        public virtual string Referencia { get; set; }
        public virtual string DescricaoMetaTag { get; set; }
        public virtual string Titulo { get; set; }
        public virtual string PalavrasChave { get; set; }
        public virtual string Link { get; set; }
        /// <summary>
        /// An int here, while ProdutoSkuECommerce.Desativado is a bool.
        /// </summary>
        public virtual int Desativado { get; set; }
        public virtual Boolean IntegradoSite { get; set; }

        #endregion

        #region Atributos de produto

        public virtual string Modelo { get; set; }
        public virtual string Informacoes { get; set; }
        public virtual string Especificacoes { get; set; }
        public virtual System.Boolean PossuiVariacoes { get; set; }

        #endregion

        #region Atributos de SKU

        public virtual int IdSkuECommerce { get; set; }
        public virtual ProdutoSkuECommerce ProdutoSkuECommerce { get; set; }
        /// <summary>
        /// SKUs and Variacoes are both lists of ProdutoSkuECommerce; this class neither fills nor
        /// reads either of them.
        /// </summary>
        public virtual IList<ProdutoSkuECommerce> SKUs { get; set; }

        #region Atributos de variacoes

        public virtual int IdCaracteristicaVariacaoUm { get; set; }
        public virtual string NomeCaracteristicaVariacaoUm { get; set; }
        public virtual int IdCaracteristicaVariacaoDois { get; set; }
        public virtual string NomeCaracteristicaVariacaoDois { get; set; }

        #endregion

        #endregion

        public virtual int CodigoProdutoVinculado { get; set; }
        public virtual int CodigoAlternativo { get; set; }
        public virtual PlataformaECommerce PlataformaECommerce { get; set; }
        public virtual DateTime? DataAtualizacaoCadastro { get; set; }

        public virtual IList<ProdutoCategoriaECommerce> ListaProdutoCategoriaECommerce { get; set; }

        public virtual int CodigoProdutoCatalogo { get; set; }
        public virtual int OidStatusCatalogo { get; set; }
        public virtual string LinkVideo { get; set; }
        public virtual string LinkCatalogo { get; set; }
        public virtual IList<ProdutoSkuECommerce> Variacoes { get; set; }

        public virtual IList<int> ListaCodigosCategoria
        {
            get
            {
                // The first read maps each link to its CategoriaECommerce and then to its Codigo.
                // For example, links to categories with Codigo 10 and 25 give [10, 25]. A null
                // ListaProdutoCategoriaECommerce makes Select throw ArgumentNullException, and a
                // link with a null category throws NullReferenceException. Later edits to the link
                // list are not seen until the cache is reset.
                if (_listaCodigosCategoria == null)
                    return _listaCodigosCategoria =
                        ListaProdutoCategoriaECommerce.Select(e => e.CategoriaECommerce).Select(e => e.Codigo).ToList();

                return _listaCodigosCategoria;
            }
            set
            {
                // Replaces the cached list outright. Assigning null brings back the derived list
                // on the next read.
                _listaCodigosCategoria = value;
            }
        }

        public virtual SubCategoriaECommerce SubCategoriaECommerce { get; set; }
        public virtual DepartamentoECommerce DepartamentoECommerce { get; set; }
    }
}
