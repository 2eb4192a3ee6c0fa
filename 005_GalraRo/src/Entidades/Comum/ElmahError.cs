using System;
using System.Linq;
using System.Security;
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
		/// Rebuilds Xml from scratch on each call. Values are escaped for XML before they are
		/// concatenated, so a quote in Tipo, Mensagem, Origem or detalhamento stays inside the attribute.
		/// </summary>
		public virtual void MontarXmlElmahErrorEndPoint(string detalhamento) {

			Xml = string.Concat("<error\n");
			Xml += string.Concat("    type=\"", SecurityElement.Escape(Tipo), "\"");
			Xml += string.Concat("    message=\"", SecurityElement.Escape(Mensagem), "\"");
			Xml += string.Concat("\n    source=\"", SecurityElement.Escape(Origem), "\"\n");
			// ValorDataHora goes first in the detail text, and then the given detail after
			// "[ERROR]".
			Xml += string.Concat(string.Format("    detail=\"{0} - [ERROR] - {1}\"\n", SecurityElement.Escape(Convert.ToString(ValorDataHora)), SecurityElement.Escape(detalhamento)));
			// The time attribute is always the current UTC time, not ValorDataHora.
			Xml += string.Concat(string.Format("    time=\"{0}\" />", DateTime.UtcNow));

        }

		#endregion
	}
}
