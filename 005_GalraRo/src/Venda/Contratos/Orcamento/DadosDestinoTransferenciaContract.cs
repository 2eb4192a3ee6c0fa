/*
 * Destination data for a transfer: the candidate destination branches, the chosen destination code
 * and its customer record, and the origin branch code mapped from Filial.Codigo.
 */
using GalraRo.Cliente.Contratos;
using GalraRo.Core;
using GalraRo.Core.Reflection;
using GalraRo.Empresa.Contratos;
using System.Collections.Generic;

namespace GalraRo.Venda.Contratos.Orcamento
{
    public class DadosDestinoTransferenciaContract : ContractBase
    {
        public IList<FilialContract> Destinos { get; set; }

        public string FilialDestinoCodigo { get; set; }

        public ClienteContract FilialDestino { get; set; }

        [Map("Filial.Codigo")]
        public string FilialOrigemCodigo { get; set; }
    }
}
