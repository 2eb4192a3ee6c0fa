/*
 * Data contract for a branch's display settings: color, logo bytes with their extension, and a
 * logo URL, all marked DataMember.
 */
using System.Runtime.Serialization;
using GalraRo.Core;

namespace GalraRo.Empresa.Contratos
{
    [DataContract]
    public class ConfiguracaoFilialContract : ContractBase
    {
        [DataMember]
        public string CodigoFilial { get; set; }

        [DataMember]
        public string Cor { get; set; }

        [DataMember]
        public string ExtensaoLogo { get; set; }

        [DataMember]
        public byte[] Logo { get; set; }

        [DataMember]
        public string LogoUrl { get; set; }
    }
}
