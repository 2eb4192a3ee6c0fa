/*
 * Flat record whose Codigo is a string, with street type, street, bairro, city name and state
 * abbreviation kept as plain strings, plus a Cidade reference and complementary info.
 */
using GalraRo.Core;
using GalraRo.Spring.Data;
using Newtonsoft.Json;
using GalraRo.Repositorios.Comum;
using GalraRo.Entidades.Comum;
using GalraRo.Regras.Comum;
using Common.Logging;

namespace GalraRo.Entidades.Comum{
	public class Cep : DomainBaseNoRules<Cep, ICepRepository>
	{
		#region Atributos

		public virtual string Codigo { get; set; }
		public virtual string TipoLogradouro { get; set; }
		public virtual string Logradouro { get; set; }
		public virtual string Bairro { get; set; }
		public virtual string NomeCidade { get; set; }
		public virtual Cidade Cidade { get; set; }
		public virtual string SiglaUf { get; set; }
		public virtual string InfoComplementar { get; set; }

		#endregion
	}
}
