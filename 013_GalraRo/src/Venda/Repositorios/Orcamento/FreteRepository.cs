using GalraRo.Core;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Integracao.Fenix;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Venda.Contratos.Orcamento.Transporte;

namespace GalraRo.Venda.Repositorios.Orcamento
{
	/// <summary>
	/// Implementação do repositório de frete usando as funcionalidades do Fenix
	/// </summary>
	/// <seealso cref="GalraRo.Repositorios.Venda.Orcamento.IFreteRepository" />
	public class FreteRepositoryFenixWrapper : RepositoryBase, IFreteRepository
	{
		/// <summary>
		/// Obtém a lista de fretes de orçamento que corresponde ao filtro passado.
		/// </summary>
		/// <param name="orcamento">Orçamento a se pesquisar.</param>
		/// <param name="filtros">Contrato de filtro.</param>
		/// <returns>
		/// Lista de fretes.
		/// </returns>
		public PageMessage<Frete> Listar(Entidades.Venda.Orcamento.Orcamento orcamento, FiltrosListarFretesContract filtros)
		{
			// Wraps the late-bound back-end call for the current user instead of building a
			// context from the quote's own instance.
			using (var ctx = InvokeContext2.GetForCurrentUser())
			{
				// Requests only the page given by the page size and page number of the filter;
				// ._(true, true) waits for the call before the context is disposed.
				return 
					ctx
					.CallInstanceMethodGetPageMessage<Frete>(orcamento.DynamicInstanceClass, "ObterListaFretePorCarga", null, null, filtros.TamanhoPagina, filtros.NumeroPagina, true, true, false, true, true, true)
					._(true, true);
			}
		}
	}

	/// <summary>
	/// Runs the same cargo freight listing late-bound on the quote's own instance, paged by the
	/// size and number of the filter.
	/// </summary>
	public class FreteRepository : RepositoryBase, IFreteRepository
	{
		/// <summary>
		/// Obtém a lista de fretes de orçamento que corresponde ao filtro passado.
		/// </summary>
		/// <param name="orcamento">Orçamento a se pesquisar.</param>
		/// <param name="filtros">Contrato de filtro.</param>
		/// <returns>
		/// Lista de fretes.
		/// </returns>
		public PageMessage<Frete> Listar(Entidades.Venda.Orcamento.Orcamento orcamento, FiltrosListarFretesContract filtros)
		{
			using (var ctx = new InvokeContext(FenixSession.GetCurrent(), orcamento.DynamicInstance))
			{
				return ctx.List<Frete>(
					(o, c) => ((dynamic) o).ObterListaFretePorCarga(),
					filtros.TamanhoPagina, filtros.NumeroPagina, true
				);
			}
		}
	}
}
