/*
 * Transfer contract for a load with its area code, taken from AreaVenda.Codigo, and its list of
 * per-product entries.
 */
using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Core.Reflection;

namespace GalraRo.Empresa.Franquia.Contratos
{
    public class CargaContract : ContractBase
    {
		public int Codigo { get; set; }
        public string Nome { get; set; }
        [Map("AreaVenda.Codigo")]
        public int CodigoAreaVenda { get; set; }
        public IList<ProdutoCargaContract> Produtos { get; set; }
    }
}
