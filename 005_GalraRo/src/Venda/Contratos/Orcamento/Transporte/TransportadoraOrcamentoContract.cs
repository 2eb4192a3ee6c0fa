namespace GalraRo.Venda.Contratos.Orcamento.Transporte
{
    using GalraRo.Core;
    using GalraRo.Core.Reflection;
    using GalraRo.Core.Serialization;

    /// <summary>
    /// Carrier setup of a quote. The carrier code and type are read from Transportadora, and the
    /// redispatch carrier code from TransportadoraRedespacho.
    /// </summary>
    public class TransportadoraOrcamentoContract : ContractBase
    {
        public string CodigoRoteiroEntrega { get; set; }

        [Map("Transportadora.Codigo")]
        public string CodigoTransportadora { get; set; }

        [Map("Transportadora.TipoTransportadora")]
        public string TipoTransportadora { get; set; }

        [Map("TransportadoraRedespacho.Codigo")]
        public string CodigoTransportadoraRedespacho { get; set; }

        public string TipoFrete { get; set; }

        /// <summary>
        /// Essa propriedade não está em uso pelo cliente, ela foi proposital criada apenas para que o Swagger não acuse erro de serialização. 
        /// Ao remover essa propriedade, somente ela, o Swagger apenas irá lançar a exceção de serialização.
        /// </summary>
        [SwaggerExclude /* Swagger não consegue serializar coisas que não tem o nosso :( */]
        [Map("Transportadora.ClassificacaoFrete")]
        public string ClassificacaoFrete { get; set; }

        /// <summary>
        /// Essa propriedade não está em uso pelo cliente, ela foi proposital criada apenas para que o Swagger não acuse erro de serialização. 
        /// Ao remover essa propriedade, somente ela, o Swagger apenas irá lançar a exceção de serialização.
        /// </summary>
        [SwaggerExclude]
        [Map("Transportadora.ValorCustoFrete")]
        public double ValorCustoFrete { get; set; }

        /// <summary>
        /// Essa propriedade não está em uso pelo cliente, ela foi proposital criada apenas para que o Swagger não acuse erro de serialização. 
        /// Ao remover essa propriedade, somente ela, o Swagger apenas irá lançar a exceção de serialização.
        /// </summary>
        [SwaggerExclude]
        [Map("Transportadora.HabilitaEdicaoCustoFrete")]
        public bool HabilitaEdicaoCustoFrete { get; set; }

        /// <summary>
        /// Essa propriedade não está em uso pelo cliente, ela foi proposital criada apenas para que o Swagger não acuse erro de serialização. 
        /// Ao remover essa propriedade, somente ela, o Swagger apenas irá lançar a exceção de serialização.
        /// </summary>
        [SwaggerExclude]
        [Map("Transportadora.CustoFretePendente")]
        public bool CustoFretePendente { get; set; }
    }
}
