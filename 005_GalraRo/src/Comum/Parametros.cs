/*
 * Parameter identifiers for budget and product-query features. They are numbered consecutively
 * from 0 to 29 with no gaps. The trailing comments pair several members with other identifiers.
 */
namespace GalraRo.Comum
{
    public enum Parametros
    {
        UTILIZA_SISTEMA_TINTOMETRICO = 0,//CSISTIN
        PRODUTO_EM_TRANSITO = 1,//dispproenttransito
        EXIBIR_QUANTIDADE_ESTOQUE_CONSULTA_PRODUTOS = 2,//dispexibqtdeEst
        EXIBIR_PRECO_COMISSAO_NA_CONSULTA_PRODUTOS = 3,//dispexibprcocom
        EXIBIR_QUANTIDADE_MINIMA_VENDA_CONSULTA_PRODUTOS = 4, //dispExibQtdeMinVenda
        ALTERAR_FILIAL_ORC = 5,//alterar_filial_orc
        /// <summary>
        /// From here through 16, and again at 26, members carry no trailing identifier.
        /// </summary>
        EXIBIR_OUTRAS_DESPESAS_ITENS_ORCAMENTO = 6,
        AMBIENTE_ORCAMENTO = 7,
        NOVO_CLIENTE_ORCAMENTO = 8,
        CHAVE_MOVIMENTACAO = 9,
        EXIBIR_PERCENTUAL_DESCONTO_ACUMULADO_ORCAMENTO = 10,
        DESCONTO_ACUMULADO = 11,
        DEFINIR_PREVISAO_ENTREGA_POR_ITEM = 12,
        ACRESCIMO_FINANCEIRO_VENDA_PRAZO = 13,
        VENDA_COM_ENTREGA_POSTERIOR = 14,
        VENDA_COM_ENTREGA_POSTERIOR_POR_ITEM = 15,
        TRATAR_VENDAS_SOB_ENCOMENDA = 16,
        PROD_SEM_EST = 17, //Constantes.Parametros.PROD_SEM_EST
        EMPRESA_UTILIZA_PLANO_DE_PAGAMENTO = 18, //Constantes.Parametros.EMPRESA_UTILIZA_PLANO_DE_PAGAMENTO
        EXIBIR_ESTOQUE_OUTRAS_FILIAIS = 19,//dispexibqtdeestofilouutrascolunas
        APURAR_ST_ORCAMENTO = 20,// apurarSTOrc
        APURA_IPI_VENDA = 21,//apuraipivd
        BLOQUEAR_EDICAO_VALOR_IPI_ORCAMENTO = 22,//BlqEdiValorIpiOrc
        PADRAO_INCLUSAO_DE_EMAIL_DE_CLIENTE = 23,//PadraOinclusaoemaildecliente
        PADRAO_INCLUSAO_DE_TELEFONE_DE_CLIENTE = 24,//PadraOinclusaotelefonedecliente
        PERMITE_INFORMAR_LINHA_PEDIDO_COMPRA_ORCAMENTO = 25,//edicaolinhapedorc=S
        PERMITE_INCLUIR_DESCRICAO_TEMP_PRODUTO_ORCAMENTO = 26,
        UTILIZAR_ENDERECO_FATURAMENTO_ORC = 27, //uteenddefatorc
        UTILIZA_TRATAMENTO_COMISSAO_POR_INDICACAO = 28, //utilratamentocomindicle
        /// <summary>
        /// This is the last member. A new member added after it without a value would get 30,
        /// because an implicit member takes the previous value plus one.
        /// </summary>
        PERMITE_DESATIVAR_REGIME_ESPECIAL_ITEM_PEDIDO = 29 //ormbotadesativaregespitem
    }
}
