using GalraRo.Core.Reflection;
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;

namespace GalraRo.Produto.Contratos
{
    /// <summary>
    /// Classe publica que representa o contrato para HistoricoPesquisa
    /// </summary>
    [DataContract]
    public class HistoricoPesquisaContract : GalraRo.Core.ContractBase
    {
        /// <summary>
        /// Propriedade DataMemberAttribute que representa Data
        /// </summary>
        [DataMember]
        public virtual DateTime Data { get; set; }
        /// <summary>
        /// Propriedade DataMemberAttribute que representa Filtro
        /// </summary>
        [DataMember]
        public virtual string Filtro { get; set; }
        /// <summary>
        /// Propriedade DataMemberAttribute que representa FiltroFormatado
        /// </summary>
        [DataMember]
        public virtual string FiltroFormatado { get; set; }
        /// <summary>
        /// Propriedade DataMemberAttribute que representa Id
        /// </summary>
        [DataMember]
        public virtual int Id { get; set; }
        /// <summary>
        /// Propriedade DataMemberAttribute que representa Selecionado
        /// </summary>
        [DataMember]
        public virtual bool Selecionado { get; set; }
        /// <summary>
        /// Propriedade DataMemberAttribute que representa SelecionadoClass
        /// </summary>
        [DataMember]
        public virtual string SelecionadoClass { get; set; }
        /// <summary>
        /// Propriedade DataMemberAttribute que representa TipoPesquisa
        /// </summary>
        [DataMember]
        public virtual int TipoPesquisa { get; set; }
        /// <summary>
        /// Propriedade DataMemberAttribute que representa Usuario
        /// </summary>
        [DataMember]
        public virtual int Usuario { get; set; }
        /// <summary>
        /// Propriedade DataMemberAttribute que representa OidCliente
        /// </summary>
        [DataMember]
        public virtual int? OidCliente { get; set; }
        /// <summary>
        /// Propriedade DataMemberAttribute que representa CodVendedor
        /// </summary>
        [DataMember]
        public virtual string CodVendedor { get; set; }
    }
}
