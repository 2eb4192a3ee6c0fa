/*
 * Holds one discount range for a branch: an inclusive lower and upper sale value and an optional
 * discount percentage. Equality and the hash both use the branch code and the two bounds, so two
 * ranges that differ only in percentage count as equal.
 */
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Venda
{
	public class DescontoFaixaValorVenda : DomainBaseRepository<DescontoFaixaValorVenda, IDescontoFaixaValorVendaRepository>
	{
		public virtual string CodigoFilial { get; set; }

		public virtual double ValorVendaFinal { get; set; }

		public virtual double ValorVendaInicial { get; set; }

		public virtual double? PercentualDesconto { get; set; }

		public virtual bool AvaliarFaixa(double valor)
		{
			// Both bounds are inclusive: with a range of 100 to 200, the values 100 and 200 pass
			// and 200.01 fails.
			return ValorVendaInicial <= valor && ValorVendaFinal >= valor;
		}

		public override bool Equals(object obj)
		{
			var other = obj as DescontoFaixaValorVenda;
			if (other == null) return false;

			return CodigoFilial == other.CodigoFilial
				&& ValorVendaFinal == other.ValorVendaFinal
				&& ValorVendaInicial == other.ValorVendaInicial;
		}

		public override int GetHashCode()
		{
			int hashCode = this.GetType().GetHashCode();
			hashCode = (hashCode * 397) ^ CodigoFilial.GetHashCode();
			hashCode = (hashCode * 397) ^ ValorVendaFinal.GetHashCode();
			hashCode = (hashCode * 397) ^ ValorVendaInicial.GetHashCode();

			return hashCode;
		}
	}
}
