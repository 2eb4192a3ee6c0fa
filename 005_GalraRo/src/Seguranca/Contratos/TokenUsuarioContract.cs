/*
 * TokenUsuarioContract returns a token mapped from Hash, with an optional expiry and an error
 * text.
 */
using System;
using GalraRo.Core.Reflection;

namespace GalraRo.Seguranca.Contratos
{
	public class TokenUsuarioContract
	{
		[Map("Hash")]
		public string Token { get; set; }

		public DateTime? Expiracao { get; set; }

		public string Erro { get; set; }
	}
}
