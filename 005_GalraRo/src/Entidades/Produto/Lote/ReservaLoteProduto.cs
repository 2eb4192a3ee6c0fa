/*
 * Stores a reservation of a quantity from a product batch for one order item at a branch, with who
 * made it and how much has been checked. It keeps both plain codes and the related entity objects,
 * plus an optional validity-control number.
 */
using GalraRo.Repositorios.Produto.Lote;
using GalraRo.Repositorios.Venda;
using GalraRo.Repositorios.Produto.Estoque;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Venda;
using GalraRo.Entidades.Produto.Estoque;
using GalraRo.Spring.Data;


namespace GalraRo.Entidades.Produto.Lote
{
	public class ReservaLoteProduto : DomainBaseRepository<ReservaLoteProduto, IReservaLoteProdutoRepository>
	{
		#region - Propriedades -

		public virtual int Codigo { get; set; }
		public virtual string FilialCodigo { get; set; }

		public virtual int PedidoNumero { get; set; }

		public virtual string ProdutoCodigo { get; set; }

		public virtual string LoteInterno { get; set; }

		public virtual string ReservadoPor { get; set; }

		public virtual int ItemPedidoCodigo { get; set; }

		public virtual int NumeroOrdem { get; set; }
		
		public virtual EstoqueProdutoFilial Estoque { get; set; }

		public virtual FilialOrcamento Filial { get; set; }

		public virtual ItemPedido ItemPedido { get; set; }

		public virtual LoteProduto LoteProduto { get; set; }

		public virtual double Quantidade { get; set; }

		/// <summary>
		/// This amount is kept apart from Quantidade, so the reserved and checked amounts can
		/// differ.
		/// </summary>
		public virtual double QuantidadeConferido { get; set; }

        public virtual int? ControleValidade { get; set; }
        #endregion
    }
}
