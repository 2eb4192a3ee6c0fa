/*
 * GridContract describes a grid with its columns. TamanhoFonte is a byte, so font sizes range from
 * 0 to 255.
 */
using System.Collections.Generic;
using GalraRo.Core;

namespace GalraRo.Seguranca.Contratos
{
	public class GridContract : ContractBase
	{


		public int Codigo { get; set; }

		public IList<ColunaGridContract> Colunas { get; set; }

		public string Modulo { get; set; }

		public string Nome { get; set; }

		public byte TamanhoFonte { get; set; }


	}
}
