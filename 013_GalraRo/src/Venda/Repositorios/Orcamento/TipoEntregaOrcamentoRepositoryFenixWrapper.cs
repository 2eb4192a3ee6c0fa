/*
 * Lists the delivery types of a quote through the InvokeContext2 API, calling
 * ObterListaCargaPorTipoEntrega by name on the quote's instance class for the requested page.
 */
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Integracao.Fenix;
using GalraRo.Venda.Contratos.Orcamento.Transporte;
using GalraRo.Repositorios.Venda.Orcamento;

namespace GalraRo.Venda.Repositorios.Orcamento
{
    public class TipoEntregaOrcamentoRepositoryFenixWrapper : RepositoryBase, ITipoEntregaOrcamentoRepository
    {
        #region Métodos de ITipoEntregaRepository
        
        public PageMessage<TipoEntregaOrcamento> Listar(Entidades.Venda.Orcamento.Orcamento orcamento, FiltrosListarTiposEntregaContract filtros)
        {
            using (InvokeContext2 ctx = InvokeContext2.GetForCurrentUser())
            {
                // No arguments are passed; the method is named as a string and resolved only at
                // runtime, with page size and number taken from filtros.
                return ctx.CallInstanceMethodGetPageMessage<TipoEntregaOrcamento>(orcamento.DynamicInstanceClass, "ObterListaCargaPorTipoEntrega", null, null, filtros.TamanhoPagina, filtros.NumeroPagina, true, true, false, true, true, true)._(true, true);
            }
        }

        #endregion
    }
}
