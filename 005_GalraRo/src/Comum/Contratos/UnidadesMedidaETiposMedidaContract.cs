/*
 * Has the same fields as UnidadeMedidaContract plus ListaTipoUnidade, which is declared as a
 * concrete List<int> of integer codes.
 */
using System.Collections.Generic;
using GalraRo.Core;

namespace GalraRo.Comum.Contratos
{
    public class UnidadesMedidaETiposMedidaContract : ContractBase
    {
        public int Codigo { get; set; }
        public string Sigla { get; set; }
        public string Nome { get; set; }
        public List<int> ListaTipoUnidade { get; set; }
    }
}
