using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Fornecedor;
using GalraRo.Fornecedor.Contratos;
using System.Collections.Generic;

namespace GalraRo.Repositorios.Fornecedor
{
    /// <summary>
    /// Marked FenixWrapperDependent. The entity type is fully qualified because Fornecedor is also
    /// a namespace.
    /// </summary>
    [ObjectMap("FornecedorRepository")]
    [FenixWrapperDependent]
    public interface IFornecedorRepository : IRepositoryBase<Entidades.Fornecedor.Fornecedor>
    {
        /// <summary>
        /// Verifica se oid do fornecedor informado existe na base de dados
        /// </summary>
        /// <param name="oidFornecedor">Oid do fornecedor a ser pesquisado</param>
        /// <returns>True se oid existir, False se não existir</returns>
        bool VerificarFornecedorExiste(int oidFornecedor);

        /// <summary>
        /// Obtém os pedidos de fornecedor de acordo os filtros
        /// </summary>
        /// <param name="pesquisa">Parâmetros de pesquisa de pedidos de fornecedor</param>
        /// <returns>Retorna os pedidos de fornecedor paginado</returns>
        PageMessage<PedidoFornecedor> ConsultarPedidoFornecedor(PesquisaPedidoFornecedorContract pesquisa);

        /// <summary>
        /// Método que busca todos fornecedores de ordem de compra
        /// </summary>
        /// <param name="pesquisa">Parâmetros</param>
        /// <returns>Retorna uma coleção de fornecedores ordem de compra</returns>
        PageMessage<Entidades.Fornecedor.Fornecedor> PesquisarFornecedor(PesquisaFornecedorContract pesquisa);
        /// <summary>
        /// The list is limited by the authenticated user's id, as with branches for purchase
        /// orders.
        /// </summary>
        IEnumerable<Entidades.Fornecedor.Fornecedor> ObterFornecedoresParaOrdemDeCompra(int usuarioId);

        /// <summary>
        /// Obtém fornecedores para antecipa
        /// </summary>
        /// <param name="identificadorFornecedor">CPF/CNPJ do fornecedor</param>
        /// <param name="dataInicial">Data inicial da alteração</param>
        /// <param name="dataFinal">Data iinal da alteração</param>
        /// <param name="oidFornecedor">Oid do fornecedor</param>
        /// <param name="pagina">Página atual</param>
        /// <param name="tamanhoPagina">Quantidade de registros por página</param>
        /// <returns>Fornecedores para antecipa</returns>
        PageMessage<Entidades.Fornecedor.Fornecedor> ObterFornecedoresParaIntegracaoAntecipa(string identificadorFornecedor, System.DateTime? dataInicial, System.DateTime? dataFinal, int oidFornecedor, int pagina, int tamanhoPagina);
    }
}
