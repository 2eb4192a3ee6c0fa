/*
 * Describes an offer on a product: its period, price, quantities offered, reserved, sold and
 * available, payment forms, and per-branch prices. OfertaFilial holds the price for one branch.
 * The only computed member is the original price, used to compare against the offer price.
 */
using GalraRo.Repositorios.Produto.Preco;
using GalraRo.Spring.Data;
using System;
using System.Collections.Generic;

namespace GalraRo.Entidades.Produto.Preco
{
    public class Oferta : DomainBaseRepository<Oferta, IOfertaRepository>
    {
        public virtual GalraRo.Entidades.Produto.Preco.ProdutoAreaVenda AreaVenda { get; set; }
        public virtual int Codigo { get; set; }
        public virtual int CodigoItem { get; set; }
        public virtual int CodigoProduto { get; set; }
        public virtual DateTime DataFinal { get; set; }
        public virtual DateTime DataInicial { get; set; }
        public virtual string Descricao { get; set; }
        public virtual IList<GalraRo.Domain.Orcamento.Entities.FENIX.Financeiro.Parcelamento.FormaPagamento> FormasPagamento { get; set; }
        public virtual GalraRo.Entidades.Comum.Item Item { get; set; }
        public virtual IList<OfertaFilial> OfertasFiliais { get; set; }
        public virtual double Preco { get; set; }
        public virtual double PrecoOriginal
        {
            // Uses the sale area's PrecoVenda when AreaVenda is set. Otherwise it falls back to
            // Produto.Preco, so Produto must be set whenever AreaVenda is null or reading this
            // throws a NullReferenceException.
            get { return this.AreaVenda?.PrecoVenda ?? this.Produto.Preco; }
        }
        public virtual Produto Produto { get; set; }
        public virtual double QuantidadeDisponivel { get; set; }
        public virtual double QuantidadeOfertada { get; set; }
        public virtual double QuantidadeReserva { get; set; }
        public virtual double QuantidadeVendida { get; set; }
        public virtual string Unidade { get; set; }
    }

    /// <summary>
    /// Pairs a branch with the offer price of a product there. It has no repository base, unlike
    /// Oferta.
    /// </summary>
    public class OfertaFilial
    {
        public virtual int Codigo { get; set; }
        public virtual GalraRo.Entidades.Empresa.FilialOrcamento Filial { get; set; }
        public virtual double Preco { get; set; }
        public virtual Produto Produto { get; set; }
    }
}
