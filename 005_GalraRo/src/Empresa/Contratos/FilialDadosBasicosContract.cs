/*
 * Lightweight branch contract without address or contacts; Descricao builds the label as
 * "Codigo-Nome", or only Nome when Codigo is blank.
 */
using System;
using GalraRo.Core;
using GalraRo.Core.Reflection;

namespace GalraRo.Empresa.Contratos
{
	public class FilialDadosBasicosContract : ContractBase
	{
		public string Codigo{ get; set; }
		public string Identificador { get; set; }
		public string Nome { get; set; }
		public string RazaoSocial { get; set; }
		public int Oid { get; set; }
		
		public string Descricao
		{
			get
			{
				return (!string.IsNullOrEmpty(Codigo) && Codigo != null && !Codigo.Trim().Equals(string.Empty)) ?
					Codigo + "-" + Nome : Nome;
			}
		}

	}
}
