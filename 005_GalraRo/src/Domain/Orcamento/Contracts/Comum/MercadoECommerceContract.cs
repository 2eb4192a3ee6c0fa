namespace GalraRo.Domain.Orcamento.Contracts.Comum
{
    using Newtonsoft.Json;

    /// <summary>
    /// Contrato da entidade <see cref="MercadoECommerce"/>
    /// </summary>
    public class MercadoECommerceContract
    {
        /// <summary>
        /// Backing fields for the two filial codes. Each is read and written only through the
        /// matching public property further down.
        /// </summary>
        [JsonIgnore]
        private string _codigoFilialRetirada;
        [JsonIgnore]
        private string _codigoFilialTransferencia;

        /// <summary>
        /// Id do mercado
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Código do Mercado
        /// </summary>
        public string CodigoMercadoIntegrador { get; set; }

        /// <summary>
        /// Nome do mercado
        /// </summary>
        public string NomeMercadoIntegrador { get; set; }

        /// <summary>
        /// Parcela o frete pedido
        /// </summary>
        public bool ParcelarFrete { get; set; }

        /// <summary>
        /// Indica se o item está desativado
        /// </summary>
        public bool Desativado { get; set; }

        /// <summary>
        /// Oid Do Tipo de Operação Padrão
        /// </summary>
        public int OidTpO { get; set; }

        /// <summary>
        /// Oid da Filial
        /// </summary>
        public int OidFilial { get; set; }

        /// <summary>
        /// Oid da Classificação do Cliente Padrão
        /// </summary>
        public int OidClassificacaoCliente { get; set; }

        /// <summary>
        /// Oid do Segmento do Cliente Padrão
        /// </summary>
        public int OidSegmentoCliente { get; set; }

        /// <summary>
        /// Código do Vendedor
        /// </summary>
        public string CodigoVendedor { get; set; }

        /// <summary>
        /// Oid da Filial de Retirada
        /// </summary>
        public int OidFilialRetirada { get; set; }

        /// <summary>
        /// Oid da Filial de Transferência
        /// </summary>
        public int OidFilialTransferencia { get; set; }

        /// <summary>
        /// Tipo de Faturamento
        /// </summary>
        public int TipoFaturamento { get; set; }

        /// <summary>
        /// Oid do MarketPlace do Mercado eCommerce
        /// </summary>
        public int? OidMarketPlace { get; set; }

        /// <summary>
        /// Codigo da Filial Retirada
        /// </summary>
        public string CodigoFilialRetirada
        {
            // Reads and writes the same field as the setter below. The getter returns an empty
            // string, never null, while the field is unset or set to null.
            get => _codigoFilialTransferencia ?? string.Empty;
            set => _codigoFilialTransferencia = value;
        }

        /// <summary>
        /// Codigo da Filial Transferencia
        /// </summary>
        public string CodigoFilialTransferencia
        {
            // Reads and writes the same field as the setter below. The getter returns an empty
            // string, never null, while the field is unset or set to null.
            get => _codigoFilialRetirada ?? string.Empty;
            set => _codigoFilialRetirada = value;
        }

        /// <summary>
        /// Indica se deverá ser desconsiderado o desconto do pedido.
        /// </summary>
        public bool ImportarPedidoSemDesconto { get; set; }

        /// <summary>
        /// Defini qual método será utilizado para o calculo de comissão.
        /// </summary>
        public int MetodoComissao { get; set; }
    }
}
