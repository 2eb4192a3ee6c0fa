using GalraRo.Entidades.Transporte;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Venda.Orcamento
{
    /// <summary>
    /// Carrier and freight settings of a quote. These include the main carrier, an optional
    /// redispatch carrier, the freight type, and how the freight is shown on the invoice. The cost
    /// flags say whether the freight cost may be edited by hand or is still pending.
    /// </summary>
    public class TransportadoraOrcamento : DomainBaseNoRules<TransportadoraOrcamento, ITransportadoraOrcamentoRepository>
    {

        #region Propriedades

        /// <summary>
        /// Código da rota de entrega.
        /// </summary>
        public string CodigoRoteiroEntrega { get; set; }

        /// <summary>
        /// Observação da nota fiscal da transportadora.
        /// </summary>
        public string ObservacaoNF { get; set; }

        /// <summary>
        /// Observação do orçamento da transportadora.
        /// </summary>
        public string ObservacaoOrcamento { get; set; }

        /// <summary>
        /// Tipo de frete.
        /// </summary>
        public string TipoFrete { get; set; }

        /// <summary>
        /// Transportadora.
        /// </summary>
        public Transportadora Transportadora { get; set; }

        /// <summary>
        /// Transportadora redespacho.
        /// </summary>
        public Transportadora TransportadoraRedespacho { get; set; }

        /// <summary>
        /// Classificação que determina como a transportadora e o frete serão identificados na nota fiscal 
        /// </summary>
        public string ClassificacaoFrete { get; set; }

        /// <summary>
        /// Valor do frete que deverá aparecer na nota fiscal 
        /// </summary>
        public double ValorCustoFrete { get; set; }

        /// <summary>
        /// Habilita a alteração do campo de custo de frete do orçamento em caso de WS indisponível ou timeout 
        /// </summary>
        public bool HabilitaEdicaoCustoFrete { get; set; }

        /// <summary>
        /// Será true caso a transportadora usa o custo de frete ou o custo de frete redespacho while caso seja a manutenção de um
        /// orçamento que está pendente da ativação do custo de frete ou o custo de frete redespacho
        /// </summary>
        public bool CustoFretePendente { get; set; }

        #endregion
    }
}
