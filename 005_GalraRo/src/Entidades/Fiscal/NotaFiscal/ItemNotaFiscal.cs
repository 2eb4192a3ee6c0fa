/*
 * Represents a fiscal-note line item, generic over its entity and repository types. It holds
 * product, branch, tax classification, lot and pricing data, and converts the item quantity into
 * the product's first unit of measure. Reading QuantidadeNaPrimeiraUnidade runs the conversion in
 * ObterPrimeiraUnidadeProduto, which prefers the item's own conversion factor and otherwise
 * matches the item unit against the product's three units. Stock for the item's branch is looked
 * up through the product on first access and cached.
 */
namespace GalraRo.Entidades.Fiscal.NotaFiscal
{
    using System.Collections.Generic;
    using GalraRo.Data;
    using Produto;
    using Produto.Estoque;
    using Produto.Lote;
    using Spring.Data;

    public abstract class ItemNotaFiscal<T, R> : DomainBaseRepository<T, R> where R : class, IRepositoryBase<T>
    {
        /// <summary>
        /// Backing field for QuantidadeNaPrimeiraUnidade; it keeps its last value whenever the
        /// conversion finds no matching unit or factor.
        /// </summary>
        protected decimal _quantidadeNaPrimeiraUnidade = 0M;

        /// <summary>
        /// Cache for Estoque; a null lookup result is not cached, so the lookup runs again on the
        /// next read.
        /// </summary>
        private EstoqueProdutoFilial _estoque;

        public virtual string Codigo { get; set; }

        public virtual string CodigoItemDevolucao { get; set; }

        public virtual string CodigoFilial { get; set; }

        public virtual string CodigoProduto => this.Produto?.CodigoProduto;

        public virtual string DigitoVerificadorProduto { get; set; }

        public virtual string ReferenciaProduto { get; set; }

        public virtual double DescontoTotal { get; set; }

        public virtual double DescontoUnitario { get; set; }

        public virtual string DescricaoProduto => this.Produto?.Descricao;

        /// <summary>
        /// When Produto is null, the call, including the read of Filial.Codigo, is skipped and null
        /// is returned.
        /// </summary>
        public virtual EstoqueProdutoFilial Estoque => _estoque ?? (_estoque = this.Produto?.ObterEstoqueFilial(this.Filial.Codigo, false));

        public virtual Empresa.FilialOrcamento Filial { get; set; }

        public virtual double Preco { get; set; }

        public virtual double PrecoTotal { get; set; }

        public virtual Produto Produto { get; set; }

        public virtual decimal Quantidade { get; set; }

        public virtual decimal QuantidadeNaPrimeiraUnidade
        {
            get
            {
                // The getter recomputes on every read, so a value set earlier survives only if the
                // conversion leaves the field untouched.
                this.ObterPrimeiraUnidadeProduto();
                return _quantidadeNaPrimeiraUnidade;
            }

            set
            {
                _quantidadeNaPrimeiraUnidade = value;
            }
        }

        public virtual string UnidadeMedida { get; set; }

        public virtual int NumeroOrdemNota { get; set; }

        public virtual string NumeroNota { get; set; }

        public virtual string Serie { get; set; }

        public virtual bool AtualizaEstoque { get; set; }

        public virtual double FatorConversao { get; set; }

        public virtual IList<ReservaLoteProduto> ReservaLotes { get; set; }

        public virtual IList<SaidaLoteProduto> Lotes { get; set; }

        public virtual Cfop Cfop { get; set; }

        public virtual ClassificacaoFiscal ClassificacaoFiscal { get; set; }

        public virtual string CodigoTributario { get; set; }

        public virtual MensagemFiscal MensagemFiscal { get; set; }

        public virtual string CodigoCFOP { get; set; }

        public virtual string CodigoClassificacaoFiscal { get; set; }

        public virtual string CodigoMensagem { get; set; }

        public virtual decimal AliquotaIpi { get; set; }

        public override bool Equals(object obj)
        {
            // Two items count as equal when their hash codes match, whatever the type of the other
            // object.
            return obj != null && this.GetHashCode() == obj.GetHashCode();
        }

        public virtual void ObterPrimeiraUnidadeProduto()
        {
            // A positive item-level factor takes precedence over the product's unit factors; for
            // example, Quantidade 3 with FatorConversao 12 gives 36.
            if (FatorConversao <= 0D)
            {
                // Units are compared ignoring case and surrounding spaces, so " CX" matches "cx";
                // UnidadeMedida and each product unit compared must be non-null here.
                var unidadeItem = UnidadeMedida.Trim().ToLower();

                if (unidadeItem.Equals(Produto.UnidadeMedida1.Sigla.Trim().ToLower()))
                {
                    _quantidadeNaPrimeiraUnidade = Quantidade * 1;
                }
                else if (unidadeItem.Equals(Produto.UnidadeMedida2.Sigla.Trim().ToLower()))
                {
                    // With Quantidade 3 and a product factor of 6, the second-unit branch gives
                    // 18; without a factor the field is left as it was.
                    if (Produto.FatorConversao.HasValue)
                        _quantidadeNaPrimeiraUnidade = Quantidade * (decimal)Produto.FatorConversao.Value;
                }
                else if (unidadeItem.Equals(Produto.UnidadeMedida3.Sigla.Trim().ToLower()))
                {
                    if (Produto.FatorConversaoUnidade3.HasValue) 
                        _quantidadeNaPrimeiraUnidade = Quantidade * (decimal)Produto.FatorConversaoUnidade3.Value;
                }
            }
            else
            {
                _quantidadeNaPrimeiraUnidade = Quantidade * (decimal) FatorConversao;
            }
        }
    }
}
