/*
 * Holds the statistics on one product suggested alongside an analyzed product: orders and
 * quantities where it appeared, against totals for the analyzed product. The read-only members
 * derive averages and an adhesion percentage from these totals. SugerirProdutoAgregado returns the
 * repository's list for a product code.
 */
using GalraRo.Repositorios.Produto;
using GalraRo.Spring.Data;
using System.Collections.Generic;

namespace GalraRo.Entidades.Produto
{
    public class ProdutoAgregadoSugerido : DomainBaseRepository<ProdutoAgregadoSugerido, IProdutoAgregadoSugeridoRepository>
    {
        public virtual int Id { get; set; }
        public virtual string CodigoProdutoAnalisado { get; set; }
        public virtual Produto ProdutoSugerido { get; set; }
        public virtual double TotaldePedidos { get; set; }
        public virtual double QuantidadeTotal { get; set; }
        public virtual double TotaldePedidosAnalisados { get; set; }
        public virtual double TotaldeQuantidadesAnalisadas { get; set; }
        /// <summary>
        /// All these ratios use double division, so a zero denominator gives infinity or NaN rather
        /// than an exception.
        /// </summary>
        public virtual double Quantidade_Media_Pedidos { get { return TotaldeQuantidadesAnalisadas / TotaldePedidosAnalisados; } }
        /// <summary>
        /// Example: 10 orders with the suggestion out of 100 analyzed orders give 10.
        /// </summary>
        public virtual double Percentual_Adesao { get { return ((TotaldePedidos / TotaldePedidosAnalisados) * 100); } }
        public virtual double Quantidade_Media_por_Pedido { get { return QuantidadeTotal / TotaldePedidos; } }
        public virtual int Quantidade_Relacionada_Por_Unidade_Produto_Analisado
        {
            get
            {
                //Formula para cálculo da quantidade sugerida: Quantidade Média por pedido / Quantidade Média de Pedidos
                return (int)((QuantidadeTotal/TotaldePedidos) /  (TotaldeQuantidadesAnalisadas/TotaldePedidosAnalisados));
            }
        }

        public static IList<ProdutoAgregadoSugerido> SugerirProdutoAgregado(string codigoProduto)
        {
            var lista = DomainBaseRepository<ProdutoAgregadoSugerido, IProdutoAgregadoSugeridoRepository>.Repository.Listar(codigoProduto);
            return (lista);
        }
    }
}
