/*
 * Persisted SKU entity with decimal prices, declared and real dimensions and weights, unit and
 * freight fields, offer start and end dates, two variation texts, and catalog status. It points to
 * its product both by IdProdutoECommerce and by the ProdutoECommerce reference, and to its brand
 * only by IdMarcaECommerce. It has no behaviour of its own.
 */
using System;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Produto;
using GalraRo.Spring.Data;

namespace GalraRo.Domain.Orcamento.Entities.Produto
{
    public class ProdutoSkuECommerce : DomainBaseRepository<ProdutoSkuECommerce, IProdutoSkuECommerceRepository>
    {
        public virtual int Id { get; set; }
        public virtual string CodigoProduto { get; set; }
        public virtual int OidPlataforma { get; set; }
        public virtual int Codigo { get; set; }
        public virtual string Nome { get; set; }
        public virtual string Referencia { get; set; }
        public virtual int IdProdutoECommerce { get; set; }
        public virtual int IdMarcaECommerce { get; set; }
        public virtual decimal Preco { get; set; }
        public virtual decimal PrecoDeLista { get; set; }
        public virtual decimal PercentualAcrescimoPrecoLista { get; set; }
        /// <summary>
        /// Altura, Comprimento, Largura and PesoKilos sit beside separate ...Real fields. The class
        /// does not derive one set from the other.
        /// </summary>
        public virtual decimal Altura { get; set; }
        public virtual decimal Comprimento { get; set; }
        public virtual decimal Largura { get; set; }
        public virtual decimal PesoKilos { get; set; }
        public virtual decimal PesoCubico { get; set; }
        public virtual decimal MultiplicadorUnidade { get; set; }
        public virtual string Unidade { get; set; }
        public virtual string ModalidadeFrete { get; set; }
        public virtual Boolean Kit { get; set; }
        public virtual decimal AlturaReal { get; set; }
        public virtual decimal ComprimentoReal { get; set; }
        public virtual decimal LarguraReal { get; set; }
        public virtual decimal PesoRealKilos { get; set; }
        public virtual System.Boolean EstoqueInfinito { get; set; }
        public virtual System.Boolean Desativado { get; set; }

        /// <summary>
        /// Nullable offer bounds, where null leaves that side of the window unset.
        /// </summary>
        public virtual DateTime? InicioOferta { get; set; }
        public virtual DateTime? FimOferta { get; set; }
        
        public virtual Boolean ProdutoSemVariacao { get; set; }
        public virtual string CodigoEan { get; set; }
        
        public virtual string Variacao1 { get; set; }
        public virtual string Variacao2 { get; set; }

        public virtual Boolean IntegradoSite { get; set; }
        public virtual DateTime? DataAtualizacaoCadastro { get; set; }

        public virtual int CodigoProdutoCatalogo { get; set; }
        public virtual int OidStatusCatalogo { get; set; }
        public virtual ProdutoECommerce ProdutoECommerce { get; set; }
        /// <summary>
        /// Non-nullable, so an unset value reads as DateTime.MinValue, unlike the nullable dates
        /// above.
        /// </summary>
        public virtual DateTime DataHoraConsulta { get; set; }
        public virtual decimal PrecoCadastro { get; set; }
    }
}
