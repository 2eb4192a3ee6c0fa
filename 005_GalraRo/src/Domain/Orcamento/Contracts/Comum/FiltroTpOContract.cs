/*
 * Search filter for TpO records that extends the standard WMS search contract. The DataContract
 * and DataMember marks decide which properties take part in serialization.
 */
namespace GalraRo.Domain.Orcamento.Contracts.Comum
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using GalraRo.Comum.Contratos;
    [DataContract]
    public class FiltroTpOContract : PesquisaPadraoWMSContract
    {
        [DataMember]
        public string HierarquiaMascara { get; set; }


        [DataMember]
        public bool? AceitaLancamento { get; set; }


        [DataMember]
        public List<int> TpOIntegracao { get; set; }

        /// <summary>
        /// Nullable, so the filter by update date can be left unset.
        /// </summary>
        [DataMember]
        public DateTime? AtualizadoAPartirDe { get; set; }

    }
}
