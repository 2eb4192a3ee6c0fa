using GalraRo.Core.Reflection;

using GalraRo.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using GalraRo.Comum.Contratos;

namespace GalraRo.Produto.Contratos.Preco
{

    /// <summary>
    /// Price offer of a product. Dates, description and branches come through Promocao when the
    /// source type is ProdutoPromocao.
    /// </summary>
    public class OfertaProdutoContract : GalraRo.Core.ContractBase
    {
        /// <summary>
        /// Código da Oferta    
        /// </summary>
        public int Codigo { get; set; }

        /// <summary>
        /// Código da Área de Venda relacionada com o Cliente condicionada
        /// </summary>
        [Map("AreaVenda.Codigo")]
        public int? CodigoAreaVenda { get; set; }

        /// <summary>
        /// Códgigo da Promoção da Oferta
        /// </summary>
        [Map("Promocao.Codigo")]
        public int CodigoPromocao { get; set; }

        /// <summary>
        /// Data Final da Oferta
        /// </summary>
        [Map("Promocao.Termino", OriginTypeName = "ProdutoPromocao")]
        public DateTime DataFinal { get; set; }

        /// <summary>
        /// Data Inicial da Oferta
        /// </summary>
        [Map("Promocao.Inicio", OriginTypeName = "ProdutoPromocao")]
        public DateTime DataInicial { get; set; }

        /// <summary>
        /// Descrição da Oferta concatenada com a Promoção
        /// </summary>
        [Map("Promocao.Nome", OriginTypeName = "ProdutoPromocao")]
        public string Descricao { get; set; }

        /// <summary>
        /// Descrição da Área de Venda relacionada com o Cliente condicionada
        /// </summary>
        [Map("AreaVenda.AreaVenda.Nome")]
        public string DescricaoAreaVenda { get; set; }

        /// <summary>
        /// Filtro se a Oferta será válida somente para clientes cadastrados
        /// </summary>
        [Map("Promocao.ClienteCadastrado", OriginTypeName = "ProdutoPromocao")]
        public virtual bool? ClienteCadastrado { get; set; }

        /// <summary>
        /// Filiais da Promoção
        /// </summary>
        [Map("Promocao.Filiais", OriginTypeName = "ProdutoPromocao")]
        [Map("OfertasFiliais", OriginTypeName = "Oferta")]
        public IList<OfertaFilialContract> Filiais { get; set; }

        /// <summary>
        /// Formas de pagamento
        /// </summary>
        [Map("Promocao.FormasPagamento", OriginTypeName = "ProdutoPromocao")]
        public IList<FormaPagamentoOfertaContract> FormasPagamento { get; set; }

        /// <summary>
        /// Preço da Oferta
        /// </summary>
        public double Preco { get; set; }

        /// <summary>
        /// Preço do Produto da Oferta
        /// </summary>
        [Map("PrecoOriginal")]
        public double PrecoProduto { get; set; }

        /// <summary>
        /// Quantidade disponível para venda
        /// </summary>
        public double QuantidadeDisponivel { get; set; }

        /// <summary>
        /// Quantidade Ofertada
        /// </summary>
        public double QuantidadeOfertada { get; set; }

        /// <summary>
        /// Quantidade Reserva
        /// </summary>
        public double QuantidadeReserva { get; set; }

        /// <summary>
        /// Quantidade Vendida
        /// </summary>
        public double QuantidadeVendida { get; set; }

        /// <summary>
        /// Unidade de Venda produto
        /// </summary>
        public string Unidade { get; set; }
    }


}
