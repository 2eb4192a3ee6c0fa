using System.Runtime.Serialization;
using GalraRo.Core;

namespace GalraRo.Empresa.Contratos
{
	/// <summary>
	/// Only members marked DataMember take part in data contract serialization, and all members are
	/// marked here.
	/// </summary>
	[DataContract]
	public class MensagemFiscalContract : ContractBase
	{
		[DataMember]
		public string Codigo { get; set; }
		[DataMember]
		public string NomeFormatado { get; set; }
    }
}
