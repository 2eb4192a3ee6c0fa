/*
 * Describes a product color with its code, external codes, name and state flags as a data
 * contract. Four members carry SwaggerExclude alongside DataMember, so they are still serialized
 * while being tagged for separate handling.
 */
using GalraRo.Core;
using GalraRo.Core.Serialization;
using System.Runtime.Serialization;

namespace GalraRo.Produto.Contratos
{
    /// <summary>
    /// Dados de CorProdutoContract
    /// </summary>
    [DataContract]    
    public class CorProdutoContract : ContractBase
    {
        #region Properties

        [DataMember]
        public string Codigo { get; set; }

        [DataMember]
        public string CodigoExterno { get; set; }

        [DataMember, SwaggerExclude]
        public string CodigoExterno2 { get; set; }

        [DataMember, SwaggerExclude]
        public bool ExigeFundoLoc { get; set; }

        [DataMember, SwaggerExclude]
        public bool Inativo { get; set; }

        [DataMember]
        public string Nome { get; set; }

        /// <summary>
        /// The lower-case name is kept as the serialized member name, because DataMember sets no
        /// Name here.
        /// </summary>
        [DataMember, SwaggerExclude]
        public bool selecionado { get; set; }

        #endregion
    }
}
