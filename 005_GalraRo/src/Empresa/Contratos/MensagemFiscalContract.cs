using System.Runtime.Serialization;
using GalraRo.Core;

namespace GalraRo.Empresa.Contratos
{
	/// <summary>
	/// Only members marked DataMember take part in data contract serialization, and none are marked
	/// here.
	/// </summary>
	[DataContract]
	public class MensagemFiscalContract : ContractBase
	{
		public string Codigo { get; set; }
		public string NomeFormatado { get; set; }
    }
}
