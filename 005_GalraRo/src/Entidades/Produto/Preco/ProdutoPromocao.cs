/*
 * Represents one product inside a Promocao, with its promotional price, discount and counters for
 * offered, reserved, sold and available quantity. Codes are drawn from the ControlaOID repository
 * under this type's name, both when a promotion builds the object and, if still zero, on save. The
 * product must be set through DefinirProduto before DefinirAreaVenda, which looks the sale area up
 * by the product's code.
 */
using GalraRo.Core.Exceptions;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Infrastructure.Data.Contratos.Vendas;
using GalraRo.Repositorios.Produto;
using GalraRo.Repositorios.Produto.Preco;
using GalraRo.Spring.Data;
using GalraRo.Produto.Contratos.Preco;

namespace GalraRo.Entidades.Produto.Preco
{
    public class ProdutoPromocao : DomainBaseRepository<ProdutoPromocao, IProdutoPromocaoRepository>
    {
        protected ProdutoPromocao() { }

        public ProdutoPromocao(GalraRo.Entidades.Produto.Preco.Promocao promocao)
        {
            this.Promocao = promocao;
            // Takes a fresh OID as soon as a promotion builds this object, before it is ever
            // saved.
            this.Codigo = DomainBaseRepository<ControlaOID, IControlaOIDRepository>.Repository.ObterNovoOID(this.GetType().Name);
        }

        public virtual ProdutoAreaVenda AreaVenda { get; set; }
        public virtual int Codigo { get; set; }
        public virtual double Desconto { get; set; }
        public virtual double Preco { get; set; }
        public virtual double PrecoOriginal
        {
            // With no sale area it falls back to Produto.PrecoSemOferta, not Produto.Preco as
            // Oferta does.
            get { return this.AreaVenda?.PrecoVenda ?? this.Produto.PrecoSemOferta; }
        }
        public virtual Produto Produto { get; set; }
        public virtual Promocao Promocao { get; set; }
        public virtual double QuantidadeDisponivel { get; set; }
        public virtual double QuantidadeOfertada { get; set; }
        public virtual double QuantidadeReserva { get; set; }
        public virtual double QuantidadeVendida { get; set; }

        public virtual void CancelarReserva(double quantidade)
        {
            // Never goes below zero: a reserve of 5 cancelled by 3 leaves 2, while cancelling 8
            // leaves 0.
            this.QuantidadeReserva = this.QuantidadeReserva - quantidade > 0 ? this.QuantidadeReserva - quantidade : 0;
        }

        public override void SaveOrUpdate()
        {
            // Objects built through the protected constructor start with Codigo 0 and get their
            // OID here, before the save.
            if (this.Codigo == 0) this.Codigo = DomainBaseRepository<ControlaOID, IControlaOIDRepository>.Repository.ObterNovoOID(this.GetType().Name);
            base.SaveOrUpdate();
            // Flushes straight after saving, so the change is pushed to the store within this
            // call.
            base.Flush();
        }

        public virtual void DefinirProduto(string codigoProduto)
        {
            // Skips the repository lookup when the current product already has this code.
            if (this.Produto?.Codigo == codigoProduto) return;
            this.Produto = DomainBase<Produto, IProdutoRepository, GalraRo.Regras.Produto.IProdutoRules>.Repository.Obter(codigoProduto, true);
        }

        public virtual void DefinirAreaVenda(int? codigoAreaVenda)
        {
            if (!codigoAreaVenda.HasValue) return;
            if (this.AreaVenda?.Codigo == codigoAreaVenda.Value) return;
            // A code of null, or the same as the current area, returns before this check. Only a
            // real change needs Produto, because the lookup uses Produto.Codigo.
            if (this.Produto == null) throw new DomainLayerException("Não é possível definir área de venda sem produto");
            this.AreaVenda = DomainBaseRepository<ProdutoAreaVenda, IProdutoAreaVendaRepository>.Repository.Obter(this.Produto.Codigo, codigoAreaVenda.Value);
        }
    }
}
