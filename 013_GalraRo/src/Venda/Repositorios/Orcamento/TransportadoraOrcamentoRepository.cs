using System.Collections.Generic;
using System.Linq;
using GalraRo.Entidades.Transporte;
using GalraRo.Integracao.Fenix;
using GalraRo.Repositorios.Venda.Orcamento;

namespace GalraRo.Venda.Repositorios.Orcamento
{
	/// <summary>
	/// The quote's carriers, listed on the quote's own component instance in this process, as
	/// TransportadoraOrcamentoRepositoryFenixWrapper lists them through the wrapper process.
	/// </summary>
	public class TransportadoraOrcamentoRepository : RepositoryBase, ITransportadoraOrcamentoRepository
	{
		public IList<Transportadora> Listar(Entidades.Venda.Orcamento.Orcamento orcamento)
		{
			using (var ctx = new InvokeContext(FenixSession.GetCurrent(), orcamento.DynamicInstance, true))
			{
				// A missing page or entity set gives null rather than an exception.
				return ctx.List<Transportadora>((o, c) => ((dynamic)o).BuscarLista(), i => ((dynamic)i).oTransportadora, 0, 0, false)?.Entities?.ToList();
			}
		}

		public IList<Transportadora> ListarRedespacho(Entidades.Venda.Orcamento.Orcamento orcamento)
		{
			using (var ctx = new InvokeContext(FenixSession.GetCurrent(), orcamento.DynamicInstance, true))
			{
				// The same call as Listar, on the redispatch carrier.
				return ctx.List<Transportadora>((o, c) => ((dynamic)o).BuscarLista(), i => ((dynamic)i).oTransportadoraRedespacho, 0, 0, false)?.Entities?.ToList();
			}
		}
	}
}
