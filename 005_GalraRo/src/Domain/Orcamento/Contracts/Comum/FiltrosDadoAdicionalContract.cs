/*
 * Filter for additional-data values by name, id, item and value; OidItem and ValorNumerico are
 * nullable here, unlike in AditivoGetContract, so they can be left unset.
 */
using System;

namespace GalraRo.Domain.Orcamento.Contracts.Comum
{
	public class FiltrosDadoAdicionalContract
	{
		public string NomeDadoAdicional { get; set; }
		public int OidDadoAdicional { get; set; }
		public int? OidItem { get; set; }
		public DateTime? ValorDataHora { get; set; }
		public string ValorTextoLongo { get; set; }
		public string ValorTexto { get; set; }
		public double? ValorNumerico { get; set; }
	}
}
