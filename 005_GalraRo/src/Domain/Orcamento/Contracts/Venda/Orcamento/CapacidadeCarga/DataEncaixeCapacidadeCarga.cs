/*
 * Describes one fit-in date for load capacity: the date and branch as strings, an item id, a
 * released flag and the CodSen value.
 */
using GalraRo.Core;

namespace GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.CapacidadeCarga
{
    public class DataEncaixeCapacidadeCarga : ContractBase
    {
        public string Data { get; set; }

        public string Filial { get; set; }

        public int IdentificadorItem { get; set; }

        public bool Liberado { get; set; }

        public string CodSen { get; set; }
    }

}
