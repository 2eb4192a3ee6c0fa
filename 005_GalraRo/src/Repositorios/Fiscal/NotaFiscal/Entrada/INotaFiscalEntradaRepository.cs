using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Fiscal.NotaFiscal.Entrada;
using GalraRo.Entidades.Fiscal.NotaFiscal.Saida;
using GalraRo.Fiscal.Contratos.NotaFiscal;
using GalraRo.Fiscal.Contratos.NotaFiscal.Entrada;
using System.Collections.Generic;
using GalraRo.Integracao.Contratos;
using GalraRo.Data.Pagging;

namespace GalraRo.Repositorios.Fiscal.NotaFiscal.Entrada
{
    /// <summary>
    /// This contract handles entry invoices: returns, checking lists, integration and
    /// purchase-order links.
    /// </summary>
    [ObjectMap("NotaFiscalEntradaRepository")]
    public interface INotaFiscalEntradaRepository : IRepositoryBase<NotaFiscalEntrada>
    {
        /// <summary>
        /// Metodo responsável por listar as notas de remessa de devolução do pedido informado.
        /// </summary>
        /// <param name="numeroPedido">Número do pedido a ser pesquisado.</param>
        /// <returns>Listagem com os dados da remessa de devolução do pedido informado</returns>
        IList<NotaFiscalDevolucaoPedidoContract> ListarNotaFiscalDevolucaoPedido(int numeroPedido);

        /// <summary>
        /// Lista notas de entrada de remessa refentes a devolução
        /// </summary>
        /// <remarks>
        /// Precisa ser tela, pois o hibernate tem problemas em carregar o havings
        /// </remarks>
        /// <param name="numeroPedido">Número do pedido</param>
        /// <returns>Listagem de notas de entrada</returns>
        IList<NotaFiscalEntrada> ListarNotasDevolucaoPedido(int numeroPedido);

        /// <summary>
        /// Responsável por validar se uma nota foi totalmente conferida
        /// </summary>
        bool VerificarNotaTotalmenteConferida(int numeroOrdemNota);

        /// <summary>
        /// Atualiza o número da lista de conferência de uma nota
        /// </summary>
        /// <param name="numeroOrdemNota">Número da ordem da nota de entrada</param>
        /// <param name="numeroListaConferencia">Número da lista de conferência</param>
        void AtualizarNumeroListaConferencia(int numeroOrdemNota, int numeroListaConferencia);
        /// <summary>
        /// The note is identified by its order number (numeroOrdemNota).
        /// </summary>
        void GravarComoConfirmada(int numeroOrdemNota);
        /// <summary>
        /// Takes the entry note code and returns an exit note, the return note found through the
        /// first item.
        /// </summary>
        NotaFiscalSaida ObterNotaDevolucaoPrimeiroItem(int codigoNotaFiscalEntrada);
        /// <summary>
        /// Integration notes come paged. Paging and filters travel in the filter contract.
        /// </summary>
        PageMessage<NotaFiscalEntradaIntegracaoContract> ListarNotaComIntegracao(FiltroNotaFiscalEntradaIntegracaoContract filtros);
        /// <summary>
        /// Fills related sales orders into the given notes. The bool reports the outcome.
        /// </summary>
        bool PreencherPedidosVendaRelacionadosNotaIntegracao(IList<NotaFiscalEntradaIntegracaoContract> notas);
        /// <summary>
        /// Accepts several order numbers at once, so links for many notes are fetched in one call.
        /// </summary>
        IList<ItemNotaEntradaOrdemCompraContract> ObterRelacionamentosNotaOrdemCompra(int[] numordNota);
        /// <summary>
        /// The note comes with its items, keyed by order number.
        /// </summary>
        NotaFiscalEntradaComItensContract ObterDadosNota(int numeroOrdemNota);
    }
}
