namespace GalraRo.Venda.Contratos.Orcamento
{
    using GalraRo.Core;

    /// <summary>
    /// Calculated totals for a quotation. Discounts are split into national and imported goods,
    /// each with its own percentage and value, alongside an overall percentage, value and
    /// accumulated figure. ValorDescontoIcms is nullable, so a null means no ICMS discount was
    /// computed, which differs from zero. ValorTotalSolicitado and ValorTotalPendente report
    /// requested and pending amounts next to the full total. TipoDocumentoBloqueadoParaCliente
    /// flags that the client may not use the chosen document type, which the caller should check
    /// before accepting these totals. TipoTratamentoDesconto is a short code carried as is.
    /// </summary>
    public class TotaisOrcamentoContract : ContractBase
    {
        /// <summary>
        /// Indica se o cliente está bloqueado para o Tipo Documento.
        /// </summary>
        public bool TipoDocumentoBloqueadoParaCliente { get; set; }

        /// <summary>
        /// Descreve o desconto total.
        /// </summary>
        public double DescontoAcumulado { get; set; }

        /// <summary>
        /// Descreve o percentual de desconto.
        /// </summary>
        public double PercentualDesconto { get; set; }

        /// <summary>
        /// Percentual de desconto sobre mercadorias nacionais.
        /// </summary>
        public double PercentualDescontoSobreMercadoriasNacionais { get; set; }

        /// <summary>
        /// Percentual de desconto sobre mercadorias importadas.
        /// </summary>
        public double PercentualDescontoSobreMercadoriasImportadas { get; set; }

        /// <summary>
        /// Tipo de tratamento de desconto do cliente.
        /// </summary>
        public short TipoTratamentoDesconto { get; set; }

        /// <summary>
        /// Descreve o percentual de desconto acumulado.
        /// </summary>
        public double PercentualDescontoAcumulado { get; set; }

        /// <summary>
        /// Descreve o percentual de seguro de entrega.
        /// </summary>
        public double PercentualSeguroEntrega { get; set; }

        /// <summary>
        /// Descreve o sub total.
        /// </summary>
        public double SubTotal { get; set; }

        /// <summary>
        /// Descreve o valor de acrescimo financeiro.
        /// </summary>
        public double ValorAcrescimoFinanceiro { get; set; }

        /// <summary>
        /// Descreve o valor de desconto.
        /// </summary>
        public double ValorDesconto { get; set; }

        /// <summary>
        /// Valor de desconto sobre mercadorias nacionais.
        /// </summary>
        public double ValorDescontoSobreMercadoriasNacionais { get; set; }

        /// <summary>
        /// Valor de desconto sobre mercadorias importadas.
        /// </summary>
        public double ValorDescontoSobreMercadoriasImportadas { get; set; }

        /// <summary>
        /// Descreve o valor de despesas inclusas.
        /// </summary>
        public double ValorDespesasInclusas { get; set; }

        /// <summary>
        /// Descreve o valor de frete.
        /// </summary>
        public double ValorFrete { get; set; }

        /// <summary>
        /// Descreve o valor de Ipi.
        /// </summary>
        public double ValorIPI { get; set; }

        /// <summary>
        /// Descreve o valor de seguro de entrega.
        /// </summary>
        public double ValorSeguroEntrega { get; set; }

        /// <summary>
        /// Descreve o valor de substituicao.
        /// </summary>
        public double ValorSubstituicao { get; set; }

        /// <summary>
        /// Descreve o valor total.
        /// </summary>
        public double ValorTotal { get; set; }

        /// <summary>
        /// Descreve o valor total solicitado.
        /// </summary>
        public double ValorTotalSolicitado { get; set; }

        /// <summary>
        /// Descreve o valor total pendente.
        /// </summary>
        public double ValorTotalPendente { get; set; }

        /// <summary>
        /// Descreve o valor de desconto de icms.
        /// </summary>
        public double? ValorDescontoIcms { get; set; }

        /// <summary>
        /// Valor total das mercadorias.
        /// </summary>
        public double ValorTotalMercadorias { get; set; }

        /// <summary>
        /// Valor total de mercadorias nacionais sem acumular o % de desconto do cliente com o estado.
        /// </summary>
        public double ValorTotalMercadoriasNacionais { get; set; }

        /// <summary>
        /// Valor total de mercadorias importadas.
        /// </summary>
        public double ValorTotalMercadoriasImportadas { get; set; }
    }
}
