/*
 * Carries the filters for looking up a product's taxation: a quote identifier and product code as
 * strings, plus branch, client and CodigoTPO as plain int values that read 0 when unset.
 */
using GalraRo.Comum.Contratos;
using System.Runtime.Serialization;

namespace GalraRo.Produto.Contratos
{
    [DataContract]
    public class FiltrosTributacaoProdutoContract : PesquisaPadraoContract
    {
        #region Properties

        [DataMember]
        public string IdentificadorOrcamento { get; set; }

        [DataMember]
        public string CodigoProduto { get; set; }

        [DataMember]
        public int CodigoFilial { get; set; }

        [DataMember]
        public int CodigoCliente { get; set; }
        
        [DataMember]
        public int CodigoTPO { get; set; }

        #endregion
    }
}
