/*
 * Data carrier for one additional-value record, which can hold a date, long text, text or number
 * value.
 */
using GalraRo.Core.Reflection;
using System;

namespace GalraRo.Domain.Orcamento.Contracts.Comum
{
	public class AditivoGetContract
	{
		/// <summary>
		/// The Map attribute pairs OidAditivo with the name Codigo instead of its own name.
		/// </summary>
		[Map("Codigo")]
		public int OidAditivo { get; set; }
		public int OidItem { get; set; }
		public DateTime? ValorDataHora { get; set; }
		public string ValorTextoLongo { get; set; }
		public string ValorTexto { get; set; }
		public double ValorNumerico { get; set; }
	}
}
