/*
 * Queue entry tying an order NumeroPedido and a load NumeroCarga to a branch code, a timestamp, a
 * user and an entry order number, with an int Status.
 */
using GalraRo.Core;
using GalraRo.Core.Reflection;
using System;

namespace GalraRo.Domain.Orcamento.Contracts.Fiscal
{   
    public partial class FilaNfAtacadoVarejoContract : ContractBase
    {
        public int Id { get; set; }
        public int NumeroPedido { get; set; }
        public int NumeroCarga { get; set; }
        public string CodigoFilial { get; set; }
        public DateTime DataHora { get; set; }
        public int OidUsuario { get; set; }
        public int NumOrdEntrada { get; set; }
        public int Status { get; set; }
        
    }

    
}
