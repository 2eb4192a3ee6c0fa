namespace GalraRo.Domain.Orcamento.Contracts.Produto
{
    /// <summary>
    /// Contrato que representa os filtros que serão usados para pesquisar na Consulta de Movimentações de Estoques por Produto.
    /// </summary>
    public class FiltroMovimentacaoEstoqueContract
    {
        /// <summary>
        /// Código do Produto que será feita a pesquisa
        /// </summary>
        public string codigoProduto { get; set; }

        /// <summary>
        /// Data de Início formatada: "yyyy-MM-dd"
        /// </summary>
        public string filtroDataInicio { get; set; }

        /// <summary>
        /// Data Fim formatada: "yyyy-MM-dd"
        /// </summary>
        public string filtroDataFim { get; set; }

        /// <summary>
        /// Lista em forma de string onde cada ITEM tem esse formato: "codigo - descricao" exemplo: "101 - VENDA DE MERCADORIAS"
        /// </summary>
        public string[] listaTpo { get; set; }

        /// <summary>
        /// Flag que informa se as Tpo's devem ou não ser pesquisadas
        /// </summary>
        public bool pesquisarTpo { get; set; }

        /// <summary>
        /// Recebe o código da filial que será usado para a pesquisa.
        /// </summary>
        public string filial { get; set; }
    }
}
