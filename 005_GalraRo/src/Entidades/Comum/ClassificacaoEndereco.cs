/*
 * Code and name pair on ObjectBase, which Json.NET maps to the keys "oid" and "classificacao".
 */
using GalraRo.Core;
using GalraRo.Spring.Data;
using Newtonsoft.Json;

namespace GalraRo.Entidades.Comum
{
	public class ClassificacaoEndereco : ObjectBase
	{
		#region Atributos

		[JsonProperty("oid")]
		public int Codigo { get; set; }
		[JsonProperty("classificacao")]
		public string Nome { get; set; }

		#endregion
	}
}
