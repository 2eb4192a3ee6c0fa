using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Financeiro;
using GalraRo.Financeiro.Comum.Contratos.AutorizacaoContasPagar;
using GalraRo.Financeiro.Contratos;

namespace GalraRo.Repositorios.Financeiro
{
    /// <summary>
    /// This contract covers the approval flow for purchase notes, with signatures ("vistos") and
    /// approvals counted against minimum quantities.
    /// </summary>
    [ObjectMap("AutorizacaoNotaDeCompraRepository")]
    public interface IAutorizacaoNotaDeCompraRepository : IRepositoryBase<AutorizacaoNotaDeCompra>
    {
        /// <summary>
        /// Valida se existem registros na tabela alçada
        /// </summary>
        /// <returns>true - existem registros na tabela de alçada</returns>
        /// <returns>false - não existem registros na tabela de alçada</returns>
        bool ValidarTabelaAlcada();

        /// <summary>
        /// This check returns a bool and takes no filter, so the answer applies to the whole
        /// installation, not to one document.
        /// </summary>
        bool ValidarTrabalhaComOrdemDeCompra();

        /// <summary>
        /// Executa o visto na proc 
        /// </summary>
        /// <param name="oidDocOrigemPagar">id do Doc Origem Pagar</param>
        /// <param name="quantVistosNecessarios">Quantidade minima de vistos</param>
        /// <param name="quantAprovacaoNecessarios">Quantidade minima de aprovações</param>
        bool RegistarVistoAutorizacao(int oidDocOrigemPagar,
                                      int quantVistosNecessarios, int quantAprovacaoNecessarios);

        /// <summary>
        /// Results come paged in a PageMessage. Paging and filter criteria both travel in the
        /// filter contract.
        /// </summary>
        PageMessage<AutorizacaoNotaDeCompraContract> ObterListaNotaCompraNaoAprovada(AutorizacaoNotaCompraFiltroContract filtro);

        /// <summary>
        /// This method takes no parameters, so it always returns the same supplier scope regardless
        /// of any caller filter.
        /// </summary>
        PageMessage<FornecedorContract> ObterListaFornecedoresNotaCompraNaoAprovada();

        /// <summary>
        /// The duplicates are listed per source payable document (oidDocOrigemPagar), not per
        /// payable.
        /// </summary>
        PageMessage<ContaPagar> ListarDuplicatas(int oidDocOrigemPagar);
    }
}
