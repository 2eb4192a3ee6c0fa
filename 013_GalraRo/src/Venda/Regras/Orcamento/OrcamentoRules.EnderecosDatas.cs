/*
 * Sends a budget's addresses and delivery dates to its dynamic instance through an InvokeContext
 * opened on the current FenixSession. AtualizarEnderecos picks the delivery, billing and invoicing
 * entries from the list and sends each code, then reloads the budget's addresses from the
 * repository. ReplicarDatas sends one date to one of two date methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Comum.Contratos;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Integracao.Fenix;
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;

namespace GalraRo.Venda.Regras.Orcamento
{
	public partial class OrcamentoRules : IOrcamentoRules
	{
		public void AtualizarEnderecos(Entidades.Venda.Orcamento.Orcamento orcamento, IList<EnderecoContract> enderecos)
		{
			// A null or empty list returns before any context is opened, so nothing is sent and
			// orcamento.Enderecos is left as it was.
			if (enderecos == null || !enderecos.Any())
				return;

			using (InvokeContext c = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
			{
				// Only the first entry flagged for each role counts, and one entry flagged for
				// several roles fills each of them.
				EnderecoContract entrega = enderecos.FirstOrDefault(e => e.Entrega);
				EnderecoContract cobranca = enderecos.FirstOrDefault(e => e.Cobranca);
				EnderecoContract faturamento = enderecos.FirstOrDefault(e => e.Faturamento);

				// A role with no flagged entry sends code 0.
				c.Call((dynamic i) => i.DefinirEnderecoEntrega(entrega?.Codigo ?? 0), (dynamic i) => i.oEndereco, true, false, null, true);
				c.Call((dynamic i) => i.DefinirEnderecoCobranca(cobranca?.Codigo ?? 0), (dynamic i) => i.oEndereco, true, false, null, true);
				c.Call((dynamic i) => i.DefinirEnderecoFaturamento(faturamento?.Codigo ?? 0), (dynamic i) => i.oEndereco, true, false, null, true);

				// Runs after all three calls, replacing orcamento.Enderecos with the repository's
				// list.
				orcamento.Enderecos = DomainBase<Entidades.Venda.Orcamento.Orcamento, IOrcamentoRepository, IOrcamentoRules>.Repository.ListarEnderecosOrcamento(orcamento);
			}
		}

		public void ReplicarDatas(Entidades.Venda.Orcamento.Orcamento orcamento, DateTime dataAlterar, Boolean alterarDataPrevista)
		{
			using (InvokeContext e = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
			{
				// The flag selects exactly one call: true sends the expected delivery date, false
				// the scheduled delivery date.
				if (alterarDataPrevista)
				{
					e.Call((dynamic i) => i.AlterarDataPrevisaoEntrega(dataAlterar, false), (dynamic i) => i.oItens, true, false, null, true);
				}
				else
				{
					e.Call((dynamic i) => i.AlterarDataEntregaMarcada(dataAlterar, false), (dynamic i) => i.oItens, true, false, null, true);
				}
			}
		}
	}
}
