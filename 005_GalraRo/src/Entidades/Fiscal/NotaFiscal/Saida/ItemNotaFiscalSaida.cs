/*
 * Represents an exit invoice item. Its product code and description come from the service if there
 * is one, otherwise from the product. Its stock figures read through to the linked Estoque. For
 * transfer operations that name a destination branch, it moves stock into that branch's in-transit
 * balance, or creates lot exit records there.
 */
using GalraRo.Core.Exceptions;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Fiscal.NotaFiscal.Saida;
using GalraRo.Entidades.Fiscal.NotaFiscal.Entrada;
using GalraRo.Entidades.Produto;
using GalraRo.Entidades.Produto.Estoque;
using GalraRo.Entidades.Produto.Lote;
using GalraRo.Entidades.Venda;

namespace GalraRo.Entidades.Fiscal.NotaFiscal.Saida
{
    /// <summary>
    /// Entidade associada a tabela de itens da nota fiscal de saída..
    /// </summary>
    public class ItemNotaFiscalSaida : ItemNotaFiscal<ItemNotaFiscalSaida, IItemNotaFiscalSaidaRepository>
    {
        public virtual int Id { get; set; }

        /// <summary>
        /// Servico takes precedence over Produto, and the result is null when both are null;
        /// DescricaoProduto below uses the same order.
        /// </summary>
        public override string CodigoProduto { get { return this.Servico?.Codigo ?? this.Produto?.CodigoProduto; } }
        public virtual string CodProduto { get; set; }

        public override string DescricaoProduto { get { return this.Servico?.DescricaoCompleta ?? this.Produto?.Descricao; } }

        public virtual ItemPedido ItemPedido { get; set; }

        public virtual NotaFiscalSaida NotaFiscal { get; set; }

        public virtual System.DateTime DataEmissao { get; set; }

        /// <summary>
        /// Obtém ou define o preco.
        /// </summary>
        public override double PrecoTotal { get { return (double)Quantidade * Preco - (double)Quantidade * DescontoUnitario; } }

        /// <summary>
        /// Stored value, unlike the stock quantities below, which are read from Estoque each time.
        /// </summary>
        public virtual double QuantidadeDevolvida { get; set; }

        public virtual double QuantidadeEstoque
        {
            // Falls back to 0 when the item has no Estoque, so callers never see null.
            get { return this.Estoque?.Quantidade ?? 0; }
        }
        public virtual double QuantidadeNaoEntregueExpedicao { get { return this.Estoque?.QuantidadeNaoEntregueExpedicao ?? 0; } }

        /// <summary>
        /// Obtém ou define a quantidade nao entregue futura
        /// </summary>
        public virtual double QuantidadeNaoEntregueFutura { get { return this.Estoque?.QuantidadeNaoEntregueFutura ?? 0; } }

        public virtual Servico Servico { get; set; }
        
        public virtual double? PesoUnitario { get; set; }

        public virtual ItemNotaFiscalEntrada ItemDevolucaoEntrada { get; set; }

        public virtual int NumeroCarga { get; set; }

        /// <summary>
        /// Two items are equal when their invoice codes and item codes match; two items that both
        /// lack a NotaFiscal compare their null invoice codes as equal and are then matched on
        /// Codigo alone.
        /// </summary>
        public override bool Equals(object obj)
        {
            return (obj != null && obj is ItemNotaFiscalSaida && (obj as ItemNotaFiscalSaida).NotaFiscal?.Codigo == this.NotaFiscal?.Codigo &&
                            (obj as ItemNotaFiscalSaida).Codigo == this.Codigo);
        }

        public override int GetHashCode()
        {
            // Adds the invoice code, or 0 without an invoice, to the hash of Codigo, so items that
            // Equals matches produce the same value.
            return ((this.NotaFiscal?.Codigo ?? 0) + this.Codigo.GetHashCode());
        }

        /// <summary>
        /// Only raises the AtualizaEstoque flag; no stock is changed here.
        /// </summary>
        public virtual void AtualizarEstoque()
        {
            this.AtualizaEstoque = true;
        }

        /// <summary>
        /// Returns false and writes nothing unless the operation is in the transfer group and a
        /// destination branch is set.
        /// </summary>
        public virtual bool AtualizarEstoqueTransferencia()
        {
            if (NotaFiscal.TipoOperacao.GrupoTransferencia() && NotaFiscal.FilialTransferencia != null)
            {
                EstoqueProdutoFilial estoque = Produto.ObterEstoqueFilial(NotaFiscal.FilialTransferencia.Codigo, false);
                // Adds the item's Quantidade, converted to double, to the destination branch's
                // in-transit balance, and saves that record at once.
                estoque.AdicionarEstoqueEmTransito((double)Quantidade);
                estoque.SaveOrUpdate();
                return true;
            }

            return false;
        }

        public virtual bool AtualizarEstoqueLoteTransferencia()
        {
            if (NotaFiscal.TipoOperacao.GrupoTransferencia() && NotaFiscal.FilialTransferencia != null)
            {
                // Returns false before touching any lot when the destination branch's stock does
                // not use lot control.
                if (!Produto.ObterEstoqueFilial(NotaFiscal.FilialTransferencia.Codigo, false).Controlelote) return false;

                // Writes one lot exit for each lot reservation of the linked order item.
                foreach (ReservaLoteProduto reservaLoteProduto in ItemPedido.ReservaLote)
                {
                    // Finds the destination branch's lot by name, bitola and tonalidade.
                    LoteProduto lote = Produto.ObterLote(NotaFiscal.FilialTransferencia, reservaLoteProduto.LoteProduto.Nome,
                                                                                            reservaLoteProduto.LoteProduto.Bitola, reservaLoteProduto.LoteProduto.Tonalidade);

                    // When no such lot exists, it creates one with the reserved quantity and links
                    // it to the invoice's NotaFiscalEntrada.
                    if (lote == null)
                        lote = Produto.CriarLote(NotaFiscal.FilialTransferencia, reservaLoteProduto.LoteProduto.Nome, reservaLoteProduto.LoteProduto.Bitola,
                                                                                                                reservaLoteProduto.LoteProduto.Tonalidade, reservaLoteProduto.Quantidade,
                                                                                            reservaLoteProduto.LoteProduto.VenderSaldoOferta, reservaLoteProduto.LoteProduto.PercentualComissao, NotaFiscal.NotaFiscalEntrada);

                    // Atualizado is 0 when the PRODUTO_EM_TRANSITO parameter equals "S", otherwise
                    // 1.
                    SaidaLoteProduto saida = new SaidaLoteProduto() { CodigoFilial = NotaFiscal.FilialTransferencia.Codigo, 
                                                                     NumeroOrdem = this.NotaFiscal.Codigo, CodigoProduto = this.Produto.Codigo, 
                                                                     LoteProduto = lote, LoteInterno = lote.LoteInterno, 
                                                                     Quantidade = (decimal)reservaLoteProduto.Quantidade, CodigoItem = this.Codigo,
                                                                     CodigoItemPedido = this.ItemPedido.Codigo, 
                                                                     Atualizado = Comum.Parametro.Igual("PRODUTO_EM_TRANSITO", "S", false) ? 0 : 1
                    };
                    saida.SaveOrUpdate();
                }
                // Returns true even when the order item has no reservations and nothing was
                // written.
                return true;
            }
            return false;
        }
    }
}
