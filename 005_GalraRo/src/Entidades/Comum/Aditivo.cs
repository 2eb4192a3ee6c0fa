/*
 * Holds one additional-data value linking a DadoAdicional definition to an item. The value goes
 * into separate nullable date, number, text and long-text slots. The public constructor draws a
 * new Codigo from ControlaOID, keyed by the runtime type name, while the protected one leaves
 * Codigo at zero.
 */
using NHibernate.Metadata;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;
using Spring.Data;
using System;

namespace GalraRo.Entidades.Comum
{
    public class Aditivo : DomainBaseRepository<Aditivo, IAditivoRepository>
    {
        protected Aditivo()
        {
        }

        public Aditivo(DadoAdicional dadoAdicional, Item item)
        {
            Codigo = ControlaOID.Repository.ObterNovoOID(GetType().Name);
            DadoAdicional = dadoAdicional;
            Item = item;
        }

        #region Propriedades

        public virtual int Codigo { get; set; }
        public virtual DadoAdicional DadoAdicional { get; set; }
        public virtual Item Item { get; set; }
        /// <summary>
        /// OidItem and OidDefinicao are separate int fields; the constructor sets only the Item and
        /// DadoAdicional references, not these.
        /// </summary>
        public virtual int OidItem { get; set; }
        public virtual int OidDefinicao { get; set; }

        #region Valor

        public virtual DateTime? ValorDataHora { get; set; }
        public virtual double? ValorNumerico { get; set; }
        public virtual string ValorTexto { get; set; }
        public virtual string ValorTextoLongo { get; set; }

        #endregion Valor

        #endregion Propriedades
    }
}
