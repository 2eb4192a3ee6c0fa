/*
 * Processing log entry tied to a schedule by IdAgendamento, with an optional processing date, the
 * record count QtdRegistro, a user id and a free-text Observacao.
 */
using GalraRo.Core;
using System;

namespace GalraRo.Domain.Orcamento.Contracts.AgendamentoServico
{
    public partial class LogProcessamentoServicoContract : ContractBase
    {
        public virtual int Id { get; set; }

        public virtual int IdAgendamento { get; set; }

        public virtual Nullable<DateTime> DataProcessamento { get; set; }

        public virtual int QtdRegistro { get; set; }

        public virtual int Usuario { get; set; }

        public virtual string Observacao { get; set; }
     }
 
}
