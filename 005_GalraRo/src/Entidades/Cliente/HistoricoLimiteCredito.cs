/*
 * Entry in a customer's credit limit history, recording the date, the user item, the limit and
 * monthly limit, the credit type, a release password reference and a note.
 */
using GalraRo.Comum;
using GalraRo.Core.Enums;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Cliente;
using GalraRo.Spring.Data;
using System;

namespace GalraRo.Entidades.Cliente
{
    public class HistoricoLimiteCredito : DomainBaseRepository<HistoricoLimiteCredito, IHistoricoLimiteCreditoRepository>
    {
        public virtual Cliente Cliente { get; set; }
        public virtual int Codigo { get; set; }
        public virtual DateTime Data { get; set; }
        /// <summary>
        /// Computed on each read by passing the enum name of Tipo to EnumHelper.GetItemDescription,
        /// so it has no setter and always follows Tipo.
        /// </summary>
        public virtual string DescricaoTipo { get { return EnumHelper.GetItemDescription(typeof(TipoCredito), Tipo.ToString()); } }
        public virtual double Limite { get; set; }
        public virtual double LimiteMensal { get; set; }
        public virtual string Observacao { get; set; }
        public virtual SenhaLiberacao SenhaLiberacao { get; set; }
        public virtual TipoCredito Tipo { get; set; }
        public virtual Item Usuario { get; set; }
    }
}
