/*
 * Lists and looks up Indicador records through Fenix invoke contexts. Listar calls ObterLista on
 * the Orcamento's dynamic instance with the filter's flags and projects each item's oIndicador,
 * one page at a time. Obter loads the list from the OrcamentoVenda class and picks the entry by
 * code.
 */
using GalraRo.Core;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Cliente;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Integracao.Fenix;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Venda.Contratos.Orcamento.Cliente;
using System.Linq;

namespace GalraRo.Venda.Repositorios.Orcamento
{
	public class IndicadorRepository : RepositoryBase, IIndicadorRepository
	{
		private const string IndicadorClasse = "OrcamentoVenda";

		public PageMessage<Indicador> Listar(Entidades.Venda.Orcamento.Orcamento orcamento, FiltrosIndicadorContract filtros)
		{
			using (var ctx = new InvokeContext(FenixSession.GetCurrent(), orcamento.DynamicInstance, true))
			{
				var page = ctx.List<Indicador>(
					(o, c) => ((dynamic) o).ObterLista(filtros.Todos, filtros.Nome, filtros.CpfCnpj),
					i => ((dynamic) i).oIndicador,
					filtros.TamanhoPagina, filtros.NumeroPagina, true);

				return page;
			}
		}

		public Indicador Obter(int codigoIndicador)
		{
			using (var ctx = new InvokeContext(FenixSession.GetCurrent(), IndicadorClasse, false))
			{
				var page = ctx.List<Entidades.Cliente.Indicador>(
					(o, c) => ((dynamic)o).oIndicador.ObterLista(true, null),
					0, 0, true
				);

				// Gives null for a null or empty page, and FirstOrDefault also gives null when no
				// entry has the requested Codigo.
				if (page == null || page.Entities == null || !page.Entities.Any())
					return null;
				else
					return page.Entities.FirstOrDefault(e => e.Codigo == codigoIndicador);
			}
		}
	}

}
