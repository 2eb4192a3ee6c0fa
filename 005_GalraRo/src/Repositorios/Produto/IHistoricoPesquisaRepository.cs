using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Produto;
using System.Collections.Generic;

namespace GalraRo.Repositorios.Produto
{
    /// <summary>
    /// Reposotório de acesso de dados da tabela de histórico de pesquisa de categorias.
    /// </summary>
    [ObjectMap("HistoricoPesquisaRepository")]
    public interface IHistoricoPesquisaRepository : IRepositoryBase<HistoricoPesquisa>
    {
        /// <summary>
        /// Metodo responsável por atualizar a pesquisa de produto no histórico de pesquisa.
        /// </summary>
        void AtualizaPesquisaProduto(int oidUsuario, int tipoPesquisa, int? oidCliente, string codVendedor, int idFiltro);

        /// <summary>
        /// Metodo responsável por listar o histórico de pesquisa do usuário e outros dados da pesquisa.
        /// </summary>
        IList<HistoricoPesquisa> Listar(int oidUsuario, int tipoPesquisa, int? oidCliente, string codVendedor);

        /// <summary>
        /// Metodo responsável por gravar a pesquisa do usuário.
        /// </summary>
        void GravarPesquisa(int oidUsuario, int tipoPesquisa, int? oidCliente, string codVendedor, string filtro);

        /// <summary>
        /// Metodo responsável por obter os dados da pesquisa do usuário na entidade de pesquisa.
        /// </summary>
        HistoricoPesquisa Obter(int oidUsuario, int tipoPesquisa, int? oidClient, string codVendedor, string filtro);
    }
}
