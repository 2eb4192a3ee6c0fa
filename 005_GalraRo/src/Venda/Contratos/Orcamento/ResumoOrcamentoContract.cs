namespace GalraRo.Venda.Contratos.Orcamento
{
    using System;

    using GalraRo.Cliente.Contratos;
    using GalraRo.Comum;
    using GalraRo.Core;
    using GalraRo.Core.Reflection;

    public class ResumoOrcamentoContract : ContractBase
    {
        /// <summary>
        /// Cpf/Cnpf do cliente informado.
        /// </summary>
        [Map("Cliente.CpfCnpj")]
        public string CpfCnpjCliente { get; set; }

        /// <summary>
        /// Data marcada para entrega.
        /// </summary>
        public DateTime? DataMarcadaEntrega { get; set; }

        /// <summary>
        /// Data prevista para entrega.
        /// </summary>
        public DateTime? DataPrevisaoEntrega { get; set; }

        /// <summary>
        /// Data de validade do orçamento/pedido.
        /// </summary>
        public DateTime? DataValidade { get; set; }

        /// <summary>
        /// Descrição do plano de pagamento.
        /// </summary>
        [Map("Parcelamento.DescricaoPlanoPagamento")]
        public string DescricaoPlanoPagamento { get; set; }

        /// <summary>
        /// Descrição do tipo do documento.
        /// </summary>
        [Map("TipoDocumento.Descricao")]
        public string DescricaoTipoDocumento { get; set; }

        /// <summary>
        /// Descrição do turno de entrega.
        /// </summary>
        public string DescricaoTurnoEntrega { get; set; }

        /// <summary>
        /// Dias de carência do plano de pagamento.
        /// </summary>
        [Map("Parcelamento.DiasCarencia")]
        public int DiasCarenciaPlanoPagamento { get; set; }

        /// <summary>
        /// Indica se orçamento é com entrega posterior.
        /// </summary>
        public bool EntregaPosterior { get; set; }

        /// <summary>
        /// Finalidade da venda (mercado).
        /// </summary>
        public string FinalidadeVenda { get; set; }

        /// <summary>
        /// Nome da area de venda (Responsável).
        /// </summary>
        public string NomeAreaVenda { get; set; }

        /// <summary>
        /// Nome do cliente que fez o orçamento/pedido.
        /// </summary>
        [Map("Cliente.Nome", DefaultValue = "CONSUMIDOR FINAL")]
        public string NomeCliente { get; set; }

        /// <summary>
        /// Nome (Descrição) cadastrada ao definir o documento de entrada no parcelamento.
        /// </summary>
        [Map("Parcelamento.NomeDocumentoEntrada")]
        public string NomeDocumentoEntrada { get; set; }

        /// <summary>
        /// Nome do documento utilizado ao definir o plano de pagamento.
        /// </summary>
        [Map("Parcelamento.DocumentoPlanoPagamento.Nome")]
        public string NomeDocumentoPlanoPagamento { get; set; }

        /// <summary>
        /// Forma de pagamento (idenfificador +  nome da forma de pagamento).
        /// </summary>
        [Map("FormaPagamento.Nome")]
        public string NomeFormaPagamento { get; set; }

        /// <summary>
        /// Pedido de compra informado pelo cliente.
        /// </summary>
        public string PedidoCompraCliente { get; set; }

        /// <summary>
        /// Indica se o plano de pagamento ao qual o orçamento está interligado possui entrada.
        /// </summary>
        [Map("Parcelamento.ComEntrada")]
        public bool PlanoPagamentoComEntrada { get; set; }

        /// <summary>
        /// Quantidade de parcelas do plano de pagamento.
        /// </summary>
        [Map("Parcelamento.QuantidadeParcelas")]
        public int QuantidadeParcelasPlanoPagamento { get; set; }

        /// <summary>
        /// Indica se é necessário informar finalidade da venda (Mercado).
        /// </summary>
        public bool RequisitarFinalidadeVenda { get; set; }

        /// <summary>
        /// Código da situação da venda.
        /// </summary>
        public SituacaoVenda? Situacao { get; set; }

        /// <summary>
        /// Código do TpO selecionado.
        /// </summary>
        [Map("TPO.Oid")]
        public int TipoOperacao { get; set; }

        /// <summary>
        /// Informa para o front se o campo para selecionar o TPO deve ser obrigatório.
        /// </summary>
        public bool TipoOperacaoObrigatorio { get; set; }

        /// <summary>
        /// Despesas inclusas no orçamento/pedido.
        /// </summary>
        public double ValorDespesasInclusas { get; set; }

        /// <summary>
        /// Valor de entrada.
        /// </summary>
        [Map("Parcelamento.ValorEntrada")]
        public double ValorEntrada { get; set; }

        /// <summary>
        /// Valor total do orçamento/pedido.
        /// </summary>
        public double ValorTotal { get; set; }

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

        #region Percentuais e Valores de Desconto

        /// <summary>
        /// Percentual de desconto sobre mercadorias nacionais.
        /// </summary>
        public double PercentualDescontoSobreMercadoriasNacionais { get; set; }

        /// <summary>
        /// Percentual de desconto sobre mercadorias importadas.
        /// </summary>
        public double PercentualDescontoSobreMercadoriasImportadas { get; set; }

        /// <summary>
        /// Valor de desconto sobre mercadorias nacionais.
        /// </summary>
        public double ValorDescontoSobreMercadoriasNacionais { get; set; }

        /// <summary>
        /// Valor de desconto sobre mercadorias importadas.
        /// </summary>
        public double ValorDescontoSobreMercadoriasImportadas { get; set; }

        /// <summary>
        /// Tipo de tratamento de desconto do cliente.
        /// </summary>
        public short TipoTratamentoDesconto { get; set; }

        #endregion

        /// <summary>
        /// Observação que irá compor a Nota Fiscal
        /// </summary>
        public string ObservacaoNF { get; set; }

        /// <summary>
        /// Observação do Orcamento
        /// </summary>
        public string ObservacaoOrcamento { get; set; }

        /// <summary>
        /// Informa se usar texto da observação da NF digitado no pedido.
        /// </summary>
        public bool UsarObservacaoTextoLivreNF { get; set; }

        /// <summary>
        /// Código gerado para a identificação do DAV.
        /// </summary>
        public string CodigoDAV { get; set; }

        /// <summary>
        /// Indica se o orçamento está sendo alterado em outra transação.
        /// </summary>
        public bool SomenteLeitura { get; set; }

        /// <summary>
        /// Tipo do orçamento.
        /// </summary>
        public TiposOrcamento TipoOrcamento { get; set; }

        /// <summary>
        /// Código da FilialRevenda - usada para solicitação de transferencia.
        /// </summary>
        public string FilialDestinoCodigo { get; set; }

        /// <summary>
        /// FilialRevenda - usada para solicitação de transferencia.
        /// </summary>
        public ClienteContract FilialDestino { get; set; }

        /// <summary>
        /// Filial onde será faturado o orçamento, obrigatorio para filial criadora (Base / Revenda).
        /// </summary>
        [Map("Filial.Descricao")]
        public string FilialVendaDescricao { get; set; }
    }
}
