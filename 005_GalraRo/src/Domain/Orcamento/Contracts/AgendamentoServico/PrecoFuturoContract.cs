/*
 * Planned price for a product code: DataPrevista, the sales area AreaVenda and the double
 * ValorPrecoFuturo, with no id of its own.
 */
using GalraRo.Core;
using System;

namespace GalraRo.Domain.Orcamento.Contracts.AgendamentoServico
{
    public partial class PrecoFuturoContract : ContractBase
    {
        public virtual string CodPro { get; set; }

        public virtual DateTime DataPrevista { get; set; }

        public virtual int AreaVenda { get; set; }

        public virtual double ValorPrecoFuturo { get; set; }
     }
 
}
