/*
 * Handles a price promotion together with its branches, authorized items, payment plans and
 * promoted products. Nome and CodigoItem fall back to the linked Item until they are set. On the
 * first save, Salvar creates that Item, takes its code as the promotion's code and attaches it to
 * the authorized items. The Adicionar and Atualizar methods create their child lists when null and
 * append to them, skipping duplicates where a match rule is given.
 */
using GalraRo.Core.Exceptions;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Infrastructure.Data.Contratos.Vendas;
using GalraRo.Repositorios.Produto.Preco;
using GalraRo.Spring.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Produto.Contratos.Preco;

namespace GalraRo.Entidades.Produto.Preco
{
    public class Promocao : DomainBaseRepository<Promocao, IPromocaoRepository>
    {
        private string _nome;
        private string _codigoItem;

        public virtual int Codigo { get; set; }
        
        public virtual GalraRo.Entidades.Comum.Item Item { get; set; }
        public virtual IList<Empresa.FilialOrcamento> Filiais { get; set; }
        public virtual IList<ItemAutorizado> ItensAutorizados { get; set; }
        public virtual IList<PromocaoPlano> FormasPagamento { get; set; }
        public virtual DateTime? Inicio { get; set; }
        public virtual bool? ClienteCadastrado { get; set; }
        public virtual String Nome
        {
            // Caches the first non-null Item name. Later changes to Item do not show through,
            // while a null Item leaves the field empty so the next read tries again.
            get { return _nome ?? (_nome = this.Item?.Nome); }
            set { _nome = value; }
        }
        public virtual string CodigoItem
        {
            get { return _codigoItem ?? (_codigoItem = this.Item?.CodigoItem); }
            set { _codigoItem = value; }
        }

        public virtual IList<ProdutoPromocao> Produtos { get; set; }

        public virtual DateTime? Termino { get; set; }

        public virtual void Salvar()
        {
            // Codigo 0 marks an unsaved promotion. Nome and CodigoItem must already hold values,
            // since no Item exists yet to fall back on.
            if (this.Codigo == 0)
            {
                this.Item = Entidades.Comum.Item.Criar(this.Nome, (int)ItemClasse.Promocao, (int)ItemOrigem.Criacao, this.CodigoItem, true);
                this.Codigo = this.Item.Codigo;
                // Runs after Item is created, so every authorized item points at the new Item.
                this.DefinirItemItensAutorizados();
            }
            Repository.SaveOrUpdate(this);
        }

        private void DefinirItemItensAutorizados()
        {
            // A null or empty list leaves nothing to update.
            if ((this.ItensAutorizados?.Any()).GetValueOrDefault() == false) return;
            foreach (ItemAutorizado itemAutorizado in this.ItensAutorizados)
                itemAutorizado.Item = this.Item;
        }

        public virtual void AdicionarProduto(string codigoProduto, OfertaProdutoContract ofertaProduto)
        {
            // The ProdutoPromocao constructor already takes its own OID. The reserved and sold
            // counters start at zero.
            ProdutoPromocao promocaoProduto = new ProdutoPromocao(this)
            {
                Preco = ofertaProduto.Preco,
                Desconto = 0,
                QuantidadeOfertada = ofertaProduto.QuantidadeOfertada,
                QuantidadeReserva = 0,
                QuantidadeVendida = 0
            };
            // The product is set first because DefinirAreaVenda throws when no product is set.
            promocaoProduto.DefinirProduto(codigoProduto);
            promocaoProduto.DefinirAreaVenda(ofertaProduto.CodigoAreaVenda);

            this.Produtos = this.Produtos ?? new List<ProdutoPromocao>();
            this.Produtos.Add(promocaoProduto);
        }

        public virtual void AtualizarFormaPagamento(GalraRo.Comum.Contratos.FormaPagamentoOfertaContract contract)
        {
            this.FormasPagamento = this.FormasPagamento ?? new List<PromocaoPlano>();
            // The plan takes an OID here even if it ends up not being added.
            PromocaoPlano formaPagamento = new PromocaoPlano(this);
            formaPagamento.DefinirFormaPagamento(contract.Codigo);
            formaPagamento.DefinirTipoDocumento(contract.CodigoTipoDocumento);
            // TipoDocumento stays null when the payment form or the document type was not found,
            // and then nothing is added.
            if (formaPagamento.TipoDocumento != null)
            {
                // A plan counts as a duplicate when both its payment form code and its document
                // type code match an existing plan.
                if (!this.FormasPagamento.Any(f => f.FormaPagamento.Codigo == formaPagamento.FormaPagamento.Codigo &&
                                                    f.TipoDocumento.Codigo == formaPagamento.TipoDocumento.Codigo))
                {
                    this.FormasPagamento.Add(formaPagamento);
                }
            }
        }

        public virtual void AdicionarFiliais(IList<GalraRo.Entidades.Empresa.FilialOrcamento> filiais)
        {
            // A null list is a no-op, not an error.
            if (filiais == null) return;

            this.ItensAutorizados = this.ItensAutorizados ?? new List<ItemAutorizado>();

            foreach (var filial in filiais)
            {
                // Skips branches already authorized, matching the authorized person's Item code
                // against the branch Oid.
                if (this.ItensAutorizados.Any(i => i.Pessoa.Item.Codigo == filial.Oid)) continue;
                ItemAutorizado itemAutorizado = new ItemAutorizado(DomainBaseRepository<Entidades.Comum.Pessoa, IPessoaRepository>.Repository.Obter(filial.Oid, false));
                // Approval and cancellation are both recorded as done by the central station.
                itemAutorizado.AprovadoPor = (int)EstacaoRegistro.Central;
                itemAutorizado.CanceladoPor = (int)EstacaoRegistro.Central;
                this.ItensAutorizados.Add(itemAutorizado);
            }
        }
    }
}
