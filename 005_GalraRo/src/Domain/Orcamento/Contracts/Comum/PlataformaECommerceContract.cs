using System.Collections.Generic;
using Newtonsoft.Json;

namespace GalraRo.Domain.Orcamento.Contracts.Comum
{
    /// <summary>
    /// Contrato da entidade <see cref="PlataformaECommerce"/>
    /// </summary>
    public class PlataformaECommerceContract
    {
        /// <summary>
        /// Backing fields for the two filial codes. They are read and written only through the
        /// matching public properties below.
        /// </summary>
        [JsonIgnore]
        private string _codigoFilialRetirada;
        [JsonIgnore]
        private string _codigoFilialTransferencia;

        /// <summary>
        /// Oid da Plataforma.
        /// </summary>
        public int Oid { get; set; }

        /// <summary>
        /// Integração de produtos habilitados da plataforma.
        /// </summary>
        public bool IntegraProdutos { get; set; }

        /// <summary>
        /// Chave de pesquisa para existência do produto no Integrador.
        /// </summary>
        public string ChaveReferenciaProduto { get; set; }

        /// <summary>
        /// Identifica se cancela o pedido da plataforma na confirmação do pagamento.
        /// </summary>
        public bool CancelaPedidoIntegrador { get; set; }

        /// <summary>
        /// Oid do Segmento do Cliente Padrão.
        /// </summary>
        public int OidSegmentoCliente { get; set; }

        /// <summary>
        /// Indica se a plataforma está desativado
        /// </summary>
        public bool Desativado { get; set; }

        /// <summary>
        /// Id da Filial
        /// </summary>
        public int OidFilial { get; set; }

        /// <summary>
        /// Oid do Tipo de Operação padrão.
        /// </summary>
        public int OidTpO { get; set; }

        /// <summary>
        /// Oid da classificação do cliente.
        /// </summary>
        public int OidClassificacaoCliente { get; set; }

        /// <summary>
        /// Código do vendedor.
        /// </summary>
        public string CodigoVendedor { get; set; }

        /// <summary>
        /// Regra para Atualização do Catálogo.
        /// </summary>
        public int RegraAtualizacaoPreco { get; set; }

        /// <summary>
        /// Oid da Área de Venda que esta plataforma será inserida.
        /// </summary>
        public int OidAreaDeVenda { get; set; }

        /// <summary>
        /// Regra de Confirmação de Entrega.
        /// </summary>
        public int RegraConfirmacaoEntrega { get; set; }

        /// <summary>
        /// Oid da Filial de Retirada.
        /// </summary>
        public int OidFilialRetirada { get; set; }

        /// <summary>
        /// Oid da Filial de Transferência.
        /// </summary>
        public int OidFilialTransferencia { get; set; }

        /// <summary>
        /// Tipo de Faturamento.
        /// </summary>
        public int TipoFaturamento { get; set; }

        /// <summary>
        /// Codigo da Filial Retirada.
        /// </summary>
        public string CodigoFilialRetirada
        {
            // Reads and writes the same field as the setter below. The getter returns an empty
            // string, never null, when nothing has been set or null was assigned.
            get => _codigoFilialTransferencia ?? string.Empty;
            set => _codigoFilialTransferencia = value;
        }

        /// <summary>
        /// Codigo da Filial Transferencia.
        /// </summary>
        public string CodigoFilialTransferencia
        {
            // Reads and writes the same field as the setter below. The getter returns an empty
            // string, never null, when nothing has been set or null was assigned.
            get => this._codigoFilialRetirada ?? string.Empty;
            set => this._codigoFilialRetirada = value;
        }

        /// <summary>
        /// Mercados do eCommerces.
        /// </summary>
        public IList<MercadoECommerceContract> MercadosECommerce { get; set; }
    }
}
