/*
 * Request data for adding a history line to an order's delivery control: order number, text, user
 * name and an optional date.
 */
using GalraRo.Core;
using GalraRo.Core.Reflection;
using System;

namespace GalraRo.Domain.Orcamento.Contracts.Fiscal
{
    public partial class AdicionarHistoricoControleEntregaContract : ContractBase
    {
        public int NumeroOrdem { get; set; }
        public string Historico { get; set; }
        public string NomeUsuario { get; set; }
        public Nullable<DateTime> DataHistorico { get; set; }
    }

    
}
