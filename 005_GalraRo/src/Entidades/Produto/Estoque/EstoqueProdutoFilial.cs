/*
 * Keeps a product's stock figures for one branch and updates them in several ways. The
 * transactional AtualizarEstoque overloads run shared checks in _AtualizarEstoque, then pass the
 * net change to the repository. AtualizarQuantidadePedidoFornecedor loads the row, adds to the
 * supplier-order quantity, saves and flushes. Other methods only change this instance's fields in
 * memory, such as reservation, supplier-order and transit quantities. They take effect when Salvar
 * or SaveOrUpdate is called, which also flushes. The PRODUTO_EM_TRANSITO parameter decides whether
 * transit quantities are touched.
 */
using System;
using System.Data;
using System.Diagnostics;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Core.Logging;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Produto;
using GalraRo.Repositorios.Produto.Estoque;
using GalraRo.Spring.Data;
using Spring.Transaction.Interceptor;

namespace GalraRo.Entidades.Produto.Estoque
{
    public class EstoqueProdutoFilial : DomainBaseRepository<EstoqueProdutoFilial, IEstoqueProdutoFilialRepository>
    {
        public virtual int Id { get; set; }

        public virtual string CodigoFilial { get; set; }
        
        public virtual Produto Produto { get; set; }

        /// <summary>
        /// Derived from Produto, so reading it while Produto is null throws NullReferenceException.
        /// </summary>
        public virtual string CodigoProduto => Produto.Codigo;

        public virtual Filial Filial { get; set; }

        public virtual double Quantidade { get; set; }

        public virtual double QuantidadeDisponivel { get; set; }

        public virtual double? QuantidadeMinimaVenda { get; set; }

        public virtual double QuantidadeReservada { get; set; }

        public virtual double QuantidadeTransito { get; set; }

        public virtual double QuantidadePedidoFornecedor { get; set; }

        public virtual double? QuantidadeNaoEntregueExpedicao { get; set; }

        public virtual double? QuantidadeNaoEntregueFutura { get; set; }
        
        public virtual double QuantidadeEstoqueMinimo { get; set; }
        
        public virtual decimal QuantidadeUltimoRecebimento { get; set; }
        
        public virtual DateTime? DataUltimoRecebimento { get; set; }
        
        public virtual double? PrecoCompra { get; set; }

        public virtual double? QuantidadeUltimaCompra { get; set; }

        public virtual DateTime? DataUltimaCompra { get; set; }

        public virtual double? IcmUltimaCompra { get; set; }

        public virtual bool Controlelote { get; set; }

        public virtual int? ControleValidade { get; set; }

        public virtual string TipoEntrega { get; set; }

        public virtual string LocalizacaoEstoque { get; set; }

        public virtual double? IcmMedio { get; set; }

        public virtual decimal QuantidadeMinimaCompra { get; set; }

        public override bool Equals(object obj)
        {
            // Equality is hash equality, so it follows CodigoFilial and the product code; obj must
            // not be null.
            return GetHashCode() == obj.GetHashCode();
        }

        public override int GetHashCode()
        {
            // Type hash combined with CodigoFilial and then Produto.Codigo using multiply-by-397
            // and XOR. Both must be non-null.
            var hashCode = GetType().GetHashCode();
            hashCode = (hashCode * 397) ^ CodigoFilial.GetHashCode();
            hashCode = (hashCode * 397) ^ Produto.Codigo.GetHashCode();
            return hashCode;
        }

        [Transaction(IsolationLevel.ReadUncommitted)]
        public virtual void AtualizarEstoque(string codigoFilial, string codigoProduto, double quantidade)
        {
            // Passes a null oidTpo, so the operation-type checks are skipped. Passing oidFilial 0
            // makes the transit flag come from the global parameter.
            _AtualizarEstoque(null, codigoFilial, 0, codigoProduto, quantidade);
        }

        [Transaction(IsolationLevel.ReadUncommitted)]
        public virtual void AtualizarEstoque(int? oidTpo, string codigoFilial, int oidFilial, string codigoProduto, double quantidade, double quantidadeReservada = 0)
        {
            _AtualizarEstoque(oidTpo, codigoFilial, oidFilial, codigoProduto, quantidade, quantidadeReservada);
        }

        [Transaction(IsolationLevel.ReadUncommitted)]
        public virtual void AtualizarQuantidadePedidoFornecedor(string codigoFilial, string codigoProduto, double quantidadePedidoFornededor)
        {
            if (string.IsNullOrEmpty(codigoFilial))
                throw new DomainLayerException("AtualizarEstoque - Não foi informada a Filial");

            if (string.IsNullOrEmpty(codigoProduto))
                throw new DomainLayerException("AtualizarEstoque - Não foi informado a Produto");

            // A zero change returns before any lookup or write.
            if (quantidadePedidoFornededor == 0)
                return;

            // The repository takes the product code first and the branch code second.
            var estoqueProdutoFilial = Repository.Obter(codigoProduto, codigoFilial);

            if(estoqueProdutoFilial == null)
                throw new DomainLayerException(
                    $"AtualizarEstoque - Não foi encontrado o estoqueProdutoFilial para Filial:{codigoFilial} e Produto:{codigoProduto}");

            // Adds to the existing value, so negative input lowers it. The explicit SaveOrUpdate
            // and Flush write the change immediately.
            estoqueProdutoFilial.QuantidadePedidoFornecedor += quantidadePedidoFornededor;
            ((DomainBaseGeneric<EstoqueProdutoFilial, IEstoqueProdutoFilialRepository, int>)estoqueProdutoFilial).SaveOrUpdate();

            Repository.Flush();
        }

        [Transaction(IsolationLevel.ReadUncommitted)]
        protected void _AtualizarEstoque(int? oidTpo, string codigoFilial, int oidFilial, string codigoProduto, double quantidade, double quantidadeReservada = 0)
        {
            // A null oidTpo is allowed, but a value of 7 or less is rejected.
            if (oidTpo.HasValue && oidTpo <= 7)
                throw new DomainLayerException("AtualizarEstoque - Não foi informada a oid do tpo");

            if (string.IsNullOrEmpty(codigoFilial))
                throw new DomainLayerException("AtualizarEstoque - Não foi informada a Filial");

            if (string.IsNullOrEmpty(codigoProduto))
                throw new DomainLayerException("AtualizarEstoque - Não foi informado a Produto");

            // Zero quantity returns after validation with nothing written, even when
            // quantidadeReservada is non-zero.
            if (quantidade == 0)
                return;

            if (oidTpo.HasValue && oidTpo > 7)
            {
                // Both integration tests must pass for the operation type. If either fails, the
                // method returns silently with no update.
                if (!TipoOperacao.Repository.TestarIntegracao(oidTpo.Value, 16099))
                    return;

                if (!TipoOperacao.Repository.TestarIntegracao(oidTpo.Value, 15884))
                    return;
            }

            // Times only the parameter lookup and the repository write, and logs the start and the
            // elapsed seconds.
            var stopwatch = Stopwatch.StartNew();

            LogHelper.Performance<EstoqueProdutoFilial>($"MANUT-559 ==> Metodo _AtualizarEstoque INICIO gravacao", true);

            var produtoEmTransito = false;

            // An oidFilial above 7 reads the branch-specific PRODUTO_EM_TRANSITO value. Otherwise
            // the global value is used. Only "S" turns it on.
            if (oidFilial > 7)
                produtoEmTransito = Parametro.Repository.ObterParametro("PRODUTO_EM_TRANSITO", oidFilial) == "S";
            else
                produtoEmTransito = Parametro.Repository.ObterParametro("PRODUTO_EM_TRANSITO") == "S";
                    
            // The repository applies the change, also given the transit flag and the reserved
            // quantity.
            Repository.AtualizarEstoque(codigoFilial, codigoProduto, produtoEmTransito, quantidade, quantidadeReservada);

            LogHelper.Performance<EstoqueProdutoFilial>($"MANUT-559 ==> Metodo _AtualizarEstoque FIM gravacao - tempo={stopwatch.Elapsed.TotalSeconds}", true);
        }

        public virtual void Salvar()
        {
            ((DomainBaseGeneric<EstoqueProdutoFilial, IEstoqueProdutoFilialRepository, int>)this).SaveOrUpdate();
        }

        public override void SaveOrUpdate()
        {
            // DateTime.MinValue stands for an unset date and is stored as null.
            if (DataUltimoRecebimento == DateTime.MinValue)
                DataUltimoRecebimento = null;

            if (DataUltimaCompra == DateTime.MinValue)
                DataUltimaCompra = null;

            base.SaveOrUpdate();

            Flush();
        }

        public virtual void CancelarReserva(double quantidade)
        {
            // Clamped so the reservation never goes below zero. With 5 reserved, cancelling 3
            // leaves 2 and cancelling 8 leaves 0.0.
            QuantidadeReservada = QuantidadeReservada - quantidade > 0
                ? QuantidadeReservada - quantidade
                : 0.0;
        }

        public virtual void AtualizarEstoqueDoProduto(decimal quantidadePedidoFornecedor, decimal fator)
        {
            // The product is computed in decimal and then converted to double. For example, 10 ×
            // 2.5 adds 25.
            QuantidadePedidoFornecedor = QuantidadePedidoFornecedor + (double)(quantidadePedidoFornecedor * fator);
        }

        public virtual void AdicionarEstoqueDoProduto(string codPro, string filialCodigo, decimal quantidadePedidoFornecedor, decimal fator)
        {
            // Replaces Produto with a new instance that carries only the code, and sets the
            // supplier-order quantity instead of adding to it.
            Produto = new Produto { Codigo = codPro };
            CodigoFilial = filialCodigo;
            QuantidadePedidoFornecedor = (double)(quantidadePedidoFornecedor * fator);
        }

        public virtual void AdicionarEstoqueEmTransito(double quantidade)
        {
            // Only changes QuantidadeTransito when PRODUTO_EM_TRANSITO equals "S".
            if (Parametro.Igual("PRODUTO_EM_TRANSITO", "S", false))
                QuantidadeTransito = QuantidadeTransito + quantidade;
        }

        public virtual void RetirarEstoqueDoTransito(double quantidade)
        {
            // Mirrors AdicionarEstoqueEmTransito. The subtraction is not clamped, so the value can
            // turn negative.
            if(Parametro.Igual("PRODUTO_EM_TRANSITO", "S", false))
                QuantidadeTransito = QuantidadeTransito - quantidade;
        }

        /// <summary>
        /// Valida se a quantidade de um produto em uma filial atende a quantidade mínima de venda, se o mesmo tiver uma para a filial em questão.
        /// </summary>
        /// <param name="quantidade">Quantidade que será utilizada no pedido</param>
        /// <returns>TRUE caso a quantidade seja múltipla da mínima de venda estabelecida; FALSE caso não haja mínima de venda</returns>
        /// <exception cref="NullReferenceException"></exception>
        public virtual bool ValidarQuantidadeMinimaVenda(double quantidade)
        {
            int quantidadeResultado;
            // The quotient is turned into a string and parsed as an int. For example, 12 / 6 gives
            // "2", which parses and returns true. 10 / 4 gives "2.5", which fails and throws. A
            // quantity of 0 parses as "0" and passes.
            if (QuantidadeMinimaVenda == null || QuantidadeMinimaVenda <= 0)
                return false;
            else if (!int.TryParse((quantidade / QuantidadeMinimaVenda).ToString(), out quantidadeResultado))
                throw new NullReferenceException($"Não é permitida a conferência fracionada. Quantidade mínima para conferência na filial [{QuantidadeMinimaVenda.ToString()}].");
            return true;
        }

    }
}
