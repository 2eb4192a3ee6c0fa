/*
 * Pairs a payment form id with the list of document types tied to it.
 */
using GalraRo.Core;
using System.Collections.Generic;

namespace GalraRo.Financeiro.Contratos
{
    public class TipoDocumentoListContract : ContractBase
    {
        public int OidFormaDePagamento { get; set; }

        public IList<TipoDocumentoContract> TipoDocumentoList { get; set; }
    }
}
