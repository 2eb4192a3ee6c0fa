/*
 * Holds one MuFicha occurrence record. SaveOrUpdate passes seven text fields through Left with a
 * length for each field and stamps Data and DataOcorrencia with the current time when they are
 * still DateTime.MinValue. It then saves and flushes through the base class.
 */
using GalraRo.Core;
using GalraRo.Integracao.Repositorios;
using GalraRo.Spring.Data;
using System;

namespace GalraRo.Domain.Orcamento.Entities.Integracao
{
    public class MuFicha : DomainBaseRepository<MuFicha, IMuFichaRepository>
    {
        #region Propriedades

        public virtual int Numeroficha { get; set; }
        public virtual DateTime Data { get; set; }
        public virtual string Situacao { get; set; }
        public virtual string Descricao { get; set; }
        public virtual int? FuncionarioHistorico { get; set; }
        public virtual int? Cliente { get; set; }
        public virtual string Observacao { get; set; }
        public virtual int? Motivo { get; set; }
        public virtual int? CriadoPor { get; set; }
        public virtual string Filial { get; set; }
        public virtual string NumeroNota { get; set; }
        public virtual string Serie { get; set; }
        public virtual DateTime DataOcorrencia { get; set; }
        public virtual int? Carga { get; set; }
        public virtual string Motorista { get; set; }
        public virtual string Placa { get; set; }

        #endregion Propriedades

        #region Métodos de Negócio

        public override void SaveOrUpdate()
        {
            // Descricao is the only text field that is not shortened before the write.
            Situacao = Situacao.Left(20);
            Observacao = Observacao.Left(512);
            Filial = Filial.Left(2);
            NumeroNota = NumeroNota.Left(13);
            Serie = Serie.Left(3);
            Motorista = Motorista.Left(30);
            Placa = Placa.Left(8);
            // Both dates are non-nullable, so DateTime.MinValue marks an unassigned value, and an
            // explicit date is kept on every save.
            if (DataOcorrencia == DateTime.MinValue)
                DataOcorrencia = DateTime.Now;
            if (this.Data == DateTime.MinValue)
                this.Data = DateTime.Now;

            base.SaveOrUpdate();
            base.Flush();
        }

        /// <summary>
        /// These three properties are declared after SaveOrUpdate and are not touched by it, so
        /// they are saved exactly as assigned.
        /// </summary>
        public virtual int? TipoOcorrencia { get; set; }

        public virtual double? GeracaoOcorrencia { get; set; }

        public virtual int Diagnostico { get; set; }

        #endregion Métodos de Negócio
    }
}
