/*
 * Data contract for a service schedule: the service type, the frequency choices, start date and
 * hour, repetition, weekday and month selections, month days, and creation, update and processing
 * times.
 */
using GalraRo.Core;
using System;

namespace GalraRo.Domain.Orcamento.Contracts.AgendamentoServico
{
    public partial class AgendamentoServicoContract : ContractBase
    {
        public virtual int Id { get; set; }

        public virtual int IdTipoServico { get; set; }

        public virtual string Nome { get; set; }

        /// <summary>
        /// Diario, Semanal and Mensal are separate ints, one per frequency option, rather than a
        /// single enum.
        /// </summary>
        public virtual int Diario { get; set; }

        public virtual int Semanal { get; set; }

        public virtual int Mensal { get; set; }

        public virtual Nullable<DateTime> DataInicial { get; set; }

        /// <summary>
        /// Hora is held as text, apart from the DataInicial date.
        /// </summary>
        public virtual string Hora { get; set; }

        public virtual int RepeticaoDia { get; set; }

        /// <summary>
        /// Each weekday from Segunda to Domingo has its own int field.
        /// </summary>
        public virtual int Segunda { get; set; }

        public virtual int Terca { get; set; }

        public virtual int Quarta { get; set; }

        public virtual int Quinta { get; set; }

        public virtual int Sexta { get; set; }

        public virtual int Sabado { get; set; }

        public virtual int Domingo { get; set; }

        /// <summary>
        /// Each month from Janeiro to Dezembro likewise has its own int.
        /// </summary>
        public virtual int Janeiro { get; set; }

        public virtual int Fevereiro { get; set; }

        public virtual int Marco { get; set; }

        public virtual int Abril { get; set; }

        public virtual int Maio { get; set; }

        public virtual int Junho { get; set; }

        public virtual int Julho { get; set; }

        public virtual int Agosto { get; set; }

        public virtual int Setembro { get; set; }

        public virtual int Outubro { get; set; }

        public virtual int Novembro { get; set; }

        public virtual int Dezembro { get; set; }

        /// <summary>
        /// DiasMensal is one string, unlike the weekday and month fields, which have one int per
        /// option.
        /// </summary>
        public virtual string DiasMensal { get; set; }

        public virtual Nullable<DateTime> CriadoEm { get; set; }

        public virtual Nullable<DateTime> AtualizadoEm { get; set; }

        public virtual int Usuario { get; set; }

        public virtual Nullable<DateTime> ProcessadoEm { get; set; }
    }
}
