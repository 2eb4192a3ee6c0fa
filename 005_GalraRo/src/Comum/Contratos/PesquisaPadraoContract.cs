using System;
using GalraRo.Core;

namespace GalraRo.Comum.Contratos
{
    /// <summary>
    /// Paging of a search: the page wanted and the page size; every search contract extends it.
    /// </summary>
    [Serializable]
    public class PesquisaPadraoContract : ContractBase
    {
        public int NumeroPagina { get; set; }
        public int TamanhoPagina { get; set; }
    }
}
