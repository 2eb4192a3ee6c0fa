/*
 * History row for a product code: the item, an optional change date, Custo, ValorVenda and Markup
 * as doubles, and the Usuario id.
 */
using GalraRo.Core;
using System;

namespace GalraRo.Domain.Orcamento.Contracts.AgendamentoServico
{
    public partial class HistoricoProdutoContract : ContractBase
    {
        public virtual int Item { get; set; }

        public virtual string CodPro { get; set; }

        public virtual Nullable<DateTime> DataAlteracao { get; set; }

        public virtual double Custo { get; set; }

        public virtual double ValorVenda { get; set; }

        public virtual double Markup { get; set; }

        public virtual int Usuario { get; set; }

          
    }
}
