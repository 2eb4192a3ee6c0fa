/*
 * Reads the delivery routes of an Orcamento through a Fenix invoke context bound to its dynamic
 * instance, calling ObterListaRoteiroEntrega on its oEndereco member.
 */
using GalraRo.Core;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Transporte;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Integracao.Fenix;
using GalraRo.Repositorios.Venda.Orcamento;
using System.Collections.Generic;
using System.Linq;

namespace GalraRo.Venda.Repositorios.Orcamento
{
	public class EntregaRepository : RepositoryBase, IEntregaRepository
	{
		public IList<RoteiroEntrega> Listar(Entidades.Venda.Orcamento.Orcamento orcamento)
		{
			using (var ctx = new InvokeContext(FenixSession.GetCurrent(), orcamento.DynamicInstance))
			{
				var list = ctx.List<RoteiroEntrega>(
					(o, c) => ((dynamic) o).oEndereco.ObterListaRoteiroEntrega(),
					false
				);

				// Yields null, not an empty list, when the call returns no page or no entities.
				return list?.Entities?.ToList();
			}
		}
	}
}
