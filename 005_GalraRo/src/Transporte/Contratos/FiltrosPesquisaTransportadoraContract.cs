/*
 * Filters for searching carriers by carrier code, creation date and integration id. The date and
 * id are nullable, so each can be left out of a search.
 */
using GalraRo.Core.Reflection;
using System;
using System.Runtime.Serialization;

namespace GalraRo.Transporte.Contratos
{
    /// <summary>
    /// FiltrosPesquisaTransportadoraContract
    /// </summary>
    [DataContract]
    public class FiltrosPesquisaTransportadoraContract
    {
        #region Properties

        [DataMember]
        public string CodigoTransportadora { get; set; }

        [DataMember]
        public DateTime? CriadoEm { get; set; }

        [DataMember]
        public int? OidIntegracao { get; set; }

        #endregion
    }
}
