/*
 * Log row of an operation: Oid, order number, optional date, file, operation code, branch,
 * reference, client and product codes, system, option and user id.
 */
using GalraRo.Core;
using System;

namespace GalraRo.Domain.Orcamento.Contracts.AgendamentoServico
{
    public partial class LogOperCadContract : ContractBase
    {
        public virtual int Oid { get; set; }

        public virtual int NumOrd { get; set; }

        public virtual Nullable<DateTime> Data { get; set; }

        public virtual string Arquivo { get; set; }

        public virtual string CodOpera { get; set; }

        public virtual string Filial { get; set; }

        public virtual string Referencia { get; set; }

        /// <summary>
        /// CodClie is an int, while CodPro is text.
        /// </summary>
        public virtual int CodClie { get; set; }

        public virtual string CodPro { get; set; }

        public virtual string Sist { get; set; }

        public virtual string Opcao { get; set; }

        public virtual int Usuario { get; set; }

          
    }
}
