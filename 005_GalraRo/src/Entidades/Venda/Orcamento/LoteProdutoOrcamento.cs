/*
 * Extends the product lot entity with a static repository that the Spring object factory creates
 * on first read.
 */
using GalraRo.Repositorios.Venda.Orcamento;

namespace GalraRo.Entidades.Venda.Orcamento
{
    public class LoteProdutoOrcamento : Produto.Lote.LoteProduto
    {
        /// <summary>
        /// Null until Repository is first read, then reused for every later read.
        /// </summary>
        private static ILoteProdutoOrcamentoRepository _repository;

        public static ILoteProdutoOrcamentoRepository Repository
        {
            get
            {
                { return _repository ?? (_repository = Spring.ObjectFactory.GetObject<ILoteProdutoOrcamentoRepository>()); }
            }
        }
    }
}
