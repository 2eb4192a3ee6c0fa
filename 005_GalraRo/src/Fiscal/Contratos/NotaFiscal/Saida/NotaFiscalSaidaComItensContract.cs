/*
 * Adds the outbound item list to the outbound invoice header.
 */
using System.Collections.Generic;

namespace GalraRo.Fiscal.Contratos.NotaFiscal.Saida
{
    public class NotaFiscalSaidaComItensContract : NotaFiscalSaidaContract
    {
        public IList<ItemNotaFiscalSaidaContract> Itens { get; set; }
    }
}
