/*
 * Records one e-commerce order, linking the platform id and the integrator's order number to the
 * order number in the ERP. It keeps the raw creation JSON and platform JSON as strings, along with
 * the order status, its lifecycle dates and nullable fees. Automatic invoicing and automatic
 * receipt each pair an integer status code with an optional date. The class has no behaviour of
 * its own beyond its repository base.
 */
using System;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Venda.Orcamento
{
	public class PedidoECommerce : DomainBaseRepository<PedidoECommerce, IPedidoECommerceRepository>
	{
		public virtual int OidPlataforma { get; set; }
		public virtual int NumeroPedidoErp { get; set; }
		public virtual string NumeroPedidoIntegrador { get; set; }
		public virtual DateTime DataPedido { get; set; }
		public virtual string StatusECommerce { get; set; }
		public virtual DateTime? DataImportacao { get; set; }
		public virtual DateTime? DataAtualizacao { get; set; }
		public virtual DateTime? DataEncerramento { get; set; }
		public virtual string NumeroPedidoSequencial { get; set; }
		public virtual string JsonCriacao { get; set; }
		public virtual string JsonPlataformaIntegracao { get; set; }
		public virtual string MarketPlace { get; set; }
		public virtual int? IdMercadoECommerce { get; set; }
		public virtual int SituacaoFaturamentoAutomatico { get; set; }
		public virtual DateTime? DataFaturamentoAutomatico { get; set; }
		public virtual int SituacaoRecebimentoAutomatico { get; set; }
		public virtual DateTime? DataRecebimentoAutomatico { get; set; }
		public virtual DateTime? DataConfirmacaoEntrega { get; set; }
		public virtual DateTime? DataEntrega { get; set; }
		public virtual decimal? TaxaMercadoPago { get; set; }
		public virtual decimal? TaxaMercadoLivre { get; set; }
		public virtual decimal? TarifaVenda { get; set; }
	}
}
