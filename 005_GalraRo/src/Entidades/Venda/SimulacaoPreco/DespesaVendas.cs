/*
 * Describes one sales expense with a description, fixed value, percentage and commission. Editavel
 * and Inativo are held as nullable doubles rather than booleans, and no logic is attached.
 */
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Venda.SimulacaoPreco;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Venda.SimulacaoPreco
{
	public class DespesaVendas : DomainBaseRepository<DespesaVendas, IDespesaVendasRepository>
	{
		public virtual int Id { get; set; }

		public virtual string Descricao { get; set; }

		public virtual double? Valor { get; set; }

		public virtual double? Percentual { get; set; }

		public virtual double? Comissao { get; set; }

		public virtual double? Editavel { get; set; }

		public virtual double? Inativo { get; set; }
	}
}
