/*
 * Holds one row of an open-order list. Customer, branch and seller names are declared against Map
 * paths, and RowNumber, RowsCount and TotalRecords are carried on each row. Vencido derives expiry
 * from DataValidade.
 */
using System;
using GalraRo.Core;
using GalraRo.Core.Reflection;

namespace GalraRo.Venda.Contratos.Orcamento
{
    public class PedidoEmAbertoContract : ContractBase
    {
        public DateTime DataCriacao { get; set; }
        public DateTime? DataValidade { get; set; }
        [Map("Cliente.Nome")] public string NomeCliente { get; set; }
        [Map("Filial.Nome")] public string NomeFilial { get; set; }
        [Map("Vendedor.Nome")] public string NomeVendedor { get; set; }
        public int Numero { get; set; }
        public decimal Valor { get; set; }
        public bool Vencido
        {
            // Compares dates only, ignoring time of day. If today is day 10, a validity of day 9
            // counts as expired and one of day 10 does not; a missing DataValidade is never
            // expired.
            get { return DataValidade.HasValue && DataValidade.ToDateTime().Date <= DateTime.Now.Date.AddDays(-1); }
        }
        public int RowsCount { get; set; }
        public long RowNumber { get; set; }
        public long TotalRecords { get; set; }
    }
}
