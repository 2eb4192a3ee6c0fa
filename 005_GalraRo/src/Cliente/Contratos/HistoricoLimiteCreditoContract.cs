/*
 * One entry of a client's credit-limit history: date, limits, type description, observation, and
 * the release password and user involved, with every member virtual.
 */
namespace GalraRo.Cliente.Contratos
{
    using Core.Reflection;
    using System;

    public class HistoricoLimiteCreditoContract : Core.ContractBase
    {
        #region Properties

        public virtual int Codigo { get; set; }

        /// <summary>
        /// CodigoLiberacao and SenhaLiberacao both map into the same SenhaLiberacao object, one to
        /// its Codigo and one to its Nome.
        /// </summary>
        [Map("SenhaLiberacao.Codigo")]
        public virtual string CodigoLiberacao { get; set; }

        public virtual DateTime Data { get; set; }
        public virtual string DescricaoTipo { get; set; }
        public virtual double Limite { get; set; }
        public virtual double LimiteMensal { get; set; }
        public virtual string Observacao { get; set; }

        [Map("SenhaLiberacao.Nome")]
        public virtual string SenhaLiberacao { get; set; }

        [Map("Usuario.Nome")]
        public virtual string Usuario { get; set; }

        #endregion Properties
    }
}
