using System;
using System.Linq;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Comum{
	/// <summary>
	/// Error record in the form the ELMAH error log stores. Sequencia has no setter, so it is
	/// filled only by the mapping.
	/// </summary>
	public class ElmahError : DomainBaseRepository<ElmahError, IElmahErrorRepository>
	{

		#region Atributo

		public virtual Guid Id { get; set; }
		public virtual string Aplicacao { get; set; }
		public virtual string Servidor { get; set; }
		public virtual string Tipo { get; set; }
		public virtual string Origem { get; set; }
		public virtual string Mensagem { get; set; }
		public virtual string Usuario { get; set; }
		public virtual int Status { get; set; }
		public virtual DateTime? ValorDataHora { get; set; }
		public virtual int Sequencia { get; }
		public virtual string Xml { get; set; }

		#endregion

		#region Metodo

		/// <summary>
		/// Rebuilds Xml from scratch on each call. Values are concatenated without escaping, so a
		/// quote in Tipo, Mensagem, Origem or detalhamento ends up in the attribute as it is.
		/// </summary>
		public virtual void MontarXmlElmahErrorEndPoint(string detalhamento) {

			Xml = string.Concat("<error\n");
			Xml += string.Concat("    type=\"", Tipo, "\"");
			Xml += string.Concat("    message=\"", Mensagem, "\"");
			Xml += string.Concat("\n    source=\"", Origem, "\"\n");
			// ValorDataHora goes first in the detail text, and then the given detail after
			// "[ERROR]".
			Xml += string.Concat(string.Format("    detail=\"{0} - [ERROR] - {1}\"\n", ValorDataHora, detalhamento));
			// The time attribute is always the current UTC time, not ValorDataHora.
			Xml += string.Concat(string.Format("    time=\"{0}\" />", DateTime.UtcNow));

        }

		#endregion
	}
}
