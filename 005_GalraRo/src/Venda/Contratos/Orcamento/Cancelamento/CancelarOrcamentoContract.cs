/*
 * Carries a cancellation request with the client code, reason code, items, financial and fiscal
 * situations with their observations, and a freight value. Unlike CancelamentoOrcamentoContract,
 * CodigoCliente is a string here and Itens is typed as IList.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using GalraRo.Core;

namespace GalraRo.Venda.Contratos.Orcamento.Cancelamento
{
    [DataContract]
    public class CancelarOrcamentoContract
    {
        #region Properties

        [DataMember]
        public string CodigoCliente { get; set; }

        [DataMember]
        public string CodigoMotivo { get; set; }

        [DataMember]
        public IList<ItemCancelamentoOrcamentoContract> Itens { get; set; }

        [DataMember]
        public string SituacaoFinanceira { get; set; }

        [DataMember]
        public string SituacaoFiscal { get; set; }

        [DataMember]
        public string Observacao { get; set; }

        [DataMember]
        public string ObservacaoSituacaoFinanceira { get; set; }

        [DataMember]
        public string ObservacaoSituacaoFiscal { get; set; }

        /// <summary>
        /// ValorFrete is virtual, so a derived type can override it.
        /// </summary>
        [DataMember]
        public virtual decimal ValorFrete { get; set; }

        #endregion
    }
}
