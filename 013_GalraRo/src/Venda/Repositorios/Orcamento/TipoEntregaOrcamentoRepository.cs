/*
 * Lists the delivery types of a quote, paged, by calling ObterListaCargaPorTipoEntrega dynamically
 * on the quote's Fenix instance.
 */
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Venda.Contratos.Orcamento.Transporte;
using GalraRo.Integracao.Fenix;
using GalraRo.Data.Pagging;
using GalraRo.Repositorios.Venda.Orcamento;

namespace GalraRo.Venda.Repositorios.Orcamento
{
    public class TipoEntregaOrcamentoRepository : RepositoryBase, ITipoEntregaOrcamentoRepository
    {

        #region Métodos de ITipoEntregaRepository
        
        public PageMessage<TipoEntregaOrcamento> Listar(Entidades.Venda.Orcamento.Orcamento orcamento, FiltrosListarTiposEntregaContract filtros)
        {
            using (InvokeContext ctx = new InvokeContext(FenixSession.GetCurrent(), orcamento.DynamicInstance))
            {
                // The call binds at runtime through dynamic, so a missing method fails only here;
                // the context is disposed after the page is returned.
                return ctx.List<TipoEntregaOrcamento>((o, c) => ((dynamic)o).ObterListaCargaPorTipoEntrega(), filtros.TamanhoPagina, filtros.NumeroPagina);
            }
        }

        #endregion
    }
}
