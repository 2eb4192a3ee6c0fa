using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Domain.Orcamento.Entities.Compra;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Fiscal.NotaFiscal.Entrada;
using GalraRo.Entidades.Fiscal.NotaFiscal.Saida;
using GalraRo.Entidades.Produto;
using GalraRo.Entidades.Produto.Lote;
using GalraRo.Entidades.Venda;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalraRo.Entidades.Fiscal.NotaFiscal.Entrada
{
    /// <summary>
    /// Entidade associada a tabela dos itens de nota fiscal entrada.
    /// </summary>
    public class ItemNotaFiscalEntrada : ItemNotaFiscal<ItemNotaFiscalEntrada, IItemNotaFiscalEntradaRepository>
    {
        public virtual int Id { get; set; }
        /// <summary>
        /// Obtém ou define a notaFiscal.
        /// </summary>
        public virtual NotaFiscalEntrada NotaFiscal { get; set; }

        public virtual Saida.NotaFiscalSaida NotaDevolvida { get; set; }

        /// <summary>
        /// Obtém ou define o desconto unitario.
        /// </summary>
        public override double DescontoUnitario { get { return DescontoTotal / (double)Quantidade; } }

        /// <summary>
        /// Obtém ou define o valor do ipi.
        /// </summary>
        public virtual double ValorIPI { get; set; }

        /// <summary>
        /// Obtém ou define o numeroPedidoCompra.
        /// </summary>
        public virtual int NumeroPedidoCompra { get; set; }

        /// <summary>
        /// Define ou retorna o código do produto
        /// </summary>
        public virtual string CodProduto { get; set; }

        /// <summary>
        /// Define ou retorna o customizado do item da nota fiscal de entrada
        /// </summary>
        public virtual double? CustoVenda { get; set; }

        public virtual DateTime? DataChegada { get; set; }

        public virtual double? ValorIcms { get; set; }

        /// <summary>
        /// Define ou retorna a situação da nota relacionada a conferencia
        /// </summary>
        [JsonIgnore]
        public virtual string SituacaoNota { get; set; }
        /// <summary>
        /// Quantidade de itens conferidos
        /// </summary>
        [JsonIgnore]
        public virtual int? QuantidadeItensConferencia { get; set; }
        /// <summary>
        /// Total de conferencia até o momento da nota recebida
        /// </summary>
        [JsonIgnore]
        public virtual int? QuantidadeConferencia { get; set; }

        public virtual IList<ItemPedidoCompra> ItensPedidoCompra { get; set; }

        /// <summary>
        /// Retorna um valor que indica se a instância atual é igual ao outro objeto especificado
        /// </summary>
        /// <returns>
        /// Verdadeiro se a instância é igual ao objeto especificado; falso caso contrário
        /// </returns>
        /// <param name="obj">Um objeto para comparar com a instância atual.</param>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;

            ItemNotaFiscalEntrada item = obj as ItemNotaFiscalEntrada;

            if (item == null) return false;

            // Compares notes by reference through their == operator, so two loaded copies of the
            // same note are not equal unless that operator is overloaded.
            if (this.NotaFiscal == item.NotaFiscal && this.Codigo == item.Codigo)
                return true;

            return false;
        }

        /// <summary>
        /// Retorna o código de hash para esta instância.
        /// </summary>
        /// <returns>
        /// Um 32-bit número com sinal que é gerado internamente por um algoritmo de hash.
        /// </returns>
        public override int GetHashCode()
        {
            int result = GetType().GetHashCode();
            // Throws when NotaFiscal is null, so an item must be attached to a note before it goes
            // into a hash set or is used as a dictionary key.
            result = (result * 397) ^ NotaFiscal.GetHashCode();
            result = (result * 397) ^ this.Codigo.GetHashCode();
            return result;
        }

        public virtual decimal ObterQuantidadeDevolvidaNaPrimeiraUnidade()
        {
            // Adds up, in base units, the returned quantities that point back to this item's code;
            // returns 0 when there are none.
            return NotaFiscal.ItensDevolvidos.Where(i => i.CodigoItemDevolucao == Codigo).Sum(q => q.QuantidadeNaPrimeiraUnidade);
        }

        public override void ObterPrimeiraUnidadeProduto()
        {
            // Number of decimal places used for rounding; an unset or non-numeric parameter fails
            // at conversion.
            int NDECPRUNIE = Comum.Parametro.Obter("NDECPRUNIE").ToInt32();
            // Caso nao tenha o fator de conversao devera percorrer a Navegação para o prodtudo ou para o produto servico
            // para obter a parametrização da unidade dados por ele.
            if (this.FatorConversao <= 0)
            {
                string unidadeMedidaItemNF = this.UnidadeMedida.Trim().ToLower();

                Produto.Produto produto = this.Produto;
                // Products whose code starts with "T" are always treated as already being in the
                // base unit.
                if (produto.Codigo.StartsWith("T") ||
                    unidadeMedidaItemNF.Equals(produto.UnidadeMedida1.Sigla.Trim().ToLower()))
                {
                    this._quantidadeNaPrimeiraUnidade = this.Quantidade * 1m;
                }
                else if (unidadeMedidaItemNF.Equals(produto.UnidadeMedida2.Sigla.Trim().ToLower()))
                {
                    // A matching unit with no factor leaves the earlier value unchanged, and the
                    // same happens when no unit matches.
                    if (produto.FatorConversao.HasValue)
                        this._quantidadeNaPrimeiraUnidade = this.Quantidade * (decimal)produto.FatorConversao.Value;

                }
                else if (unidadeMedidaItemNF.Equals(produto.UnidadeMedida3.Sigla.Trim().ToLower()))
                {
                    if (produto.FatorConversaoUnidade3.HasValue)
                        this._quantidadeNaPrimeiraUnidade = this.Quantidade * (decimal)produto.FatorConversaoUnidade3.Value;
                }
            }
            else
            {
                // Example: 4 boxes with factor 2.5 give 10 base units.
                this._quantidadeNaPrimeiraUnidade = this.Quantidade * (decimal)this.FatorConversao;
            }

            // Rounds whatever the branch above left in place, including a value that none of those
            // branches assigned.
            this._quantidadeNaPrimeiraUnidade = Math.Round(this._quantidadeNaPrimeiraUnidade, NDECPRUNIE);
        }
    }
}
