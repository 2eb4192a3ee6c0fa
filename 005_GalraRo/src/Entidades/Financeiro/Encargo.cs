using System;
using GalraRo.Data;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Financeiro;
using GalraRo.Spring.Data;
using Spring.Transaction.Interceptor;

namespace GalraRo.Entidades.Financeiro
{
    /// <summary>
    /// Classe que representa o Encargo financeiro
    /// </summary>
    public class Encargo : DomainBaseRepository<Encargo, IEncargoRepository>
    {
        /// <summary>
        /// Código.
        /// </summary>
        public virtual int Oid { get; set; }
        /// <summary>
        /// Código do tipo.
        /// </summary>
        public virtual int OidTipo { get; set; }
        /// <summary>
        /// Código do item.
        /// </summary>
        public virtual int OidItem { get; set; }
        /// <summary>
        /// Data da incidência.
        /// </summary>
        public virtual DateTime? Incidencia { get; set; }

        /// <summary>
        /// Valor.
        /// </summary>
        public virtual decimal? Valor { get; set; }
        /// <summary>
        /// Código do tratamento.
        /// </summary>
        public virtual int OidTratamento { get; set; }

        /// <summary>
        /// Código do tipo de encargo de desconto.
        /// </summary>
        public virtual int OidTipoEncargoDesconto { get; set; }

        /// <summary>
        /// Assigns a new identifier only when Oid is still 0, using the class name as the sequence
        /// key, so subclasses would draw from a different sequence.
        /// </summary>
        public override void SaveOrUpdate()
        {
            // Repeated saves keep the existing Oid because the sequence is only read while Oid is
            // 0.
            Oid = Oid != 0 ? Oid : ControlaOID.Repository.ObterNovoOID(GetType().Name);
            // Flushing right after the save sends the insert to the database immediately, so later
            // rows that reference this one find it.
            base.SaveOrUpdate();
            //Evitar disparo de exception, por fk, caso o chamador não de flush
            Flush();
        }
    }
}
