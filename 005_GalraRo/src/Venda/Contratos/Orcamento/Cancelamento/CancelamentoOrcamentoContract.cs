/*
 * Presents a quote being cancelled: its client, branch and seller data, its number, observations,
 * financial and fiscal situations, and the list of items that can be cancelled. Map attributes tie
 * CodigoCliente, Filial and NomeVendedor to nested paths such as Cliente.Codigo; the other members
 * carry no path.
 */
using GalraRo.Core;
using GalraRo.Core.Reflection;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GalraRo.Venda.Contratos.Orcamento.Cancelamento
{
    [DataContract]
    public class CancelamentoOrcamentoContract : ContractBase
    {
        #region Properties

        [DataMember]
        [Map("Cliente.Codigo")]
        public int CodigoCliente { get; set; }

        [DataMember]
        public string CodigoMotivo { get; set; }

        [DataMember]
        public string DescricaoSituacao { get; set; }

        /// <summary>
        /// Filial is mapped from Filial.Descricao, so it holds the branch's description rather than
        /// its code.
        /// </summary>
        [DataMember]
        [Map("Filial.Descricao")]
        public string Filial { get; set; }

        /// <summary>
        /// Itens holds ItemCancelamentoOrcamentoContract entries, the same item type that
        /// CancelarOrcamentoContract carries in its own Itens.
        /// </summary>
        [DataMember]
        public List<ItemCancelamentoOrcamentoContract> Itens { get; set; }

        [DataMember]
        public string NomeCliente { get; set; }

        [DataMember]
        [Map("Vendedor.Nome")]
        public string NomeVendedor { get; set; }

        [DataMember]
        public int Numero { get; set; }

        [DataMember]
        public string Observacao { get; set; }

        [DataMember]
        public string ObservacaoSituacaoFinanceira { get; set; }

        [DataMember]
        public string ObservacaoSituacaoFiscal { get; set; }

        [DataMember]
        public bool OrcamentoTransferenciaAutomatica { get; set; }

        [DataMember]
        public bool OrcamentoUnificado { get; set; }

        [DataMember]
        public IList<int> PedidosGeradosOrcamentoUnificado { get; set; }

        [DataMember]
        public string SituacaoFinanceira { get; set; }

        [DataMember]
        public string SituacaoFiscal { get; set; }

        #endregion
    }
}
