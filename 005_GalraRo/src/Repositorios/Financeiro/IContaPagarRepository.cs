using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Financeiro;
using GalraRo.Financeiro.Contratos;
using GalraRo.Financeiro.Dominio.Entidades;
using System.Collections.Generic;

namespace GalraRo.Repositorios.Financeiro
{
    /// <summary>
    /// Besides the base repository, this contract exposes alert, purchase-note and advance-payment
    /// ("antecipa") queries for payables.
    /// </summary>
    [ObjectMap("ContaPagarRepository")]
    public interface IContaPagarRepository : IRepositoryBase<ContaPagar>
    {
        /// <summary>
        /// Obtem a conta a pagar pelo oid informado
        /// </summary>
        /// <param name="oidContaPagar">Oid da conta a pagar</param>
        /// <param name="somenteLeitura">Indica se é somente leitura, padrão valor true</param>
        /// <returns>Retorna a conta a pagar</returns>
        ContaPagar Obter(int oidContaPagar, bool somenteLeitura = true);
        /// <summary>
        /// This method takes no filter, so the caller gets every note currently selected for
        /// alerts.
        /// </summary>
        IList<NotaFiscalAlerta> ConsultarNotaEnvioAlerta();
        /// <summary>
        /// The key here is the entry note's order number (numeroOrdemNota), not the payable oid.
        /// </summary>
        IList<ContaPagar> ObterContaPagarAssociadoNotaFiscalEntrada(int numeroOrdemNota);
        /// <summary>
        /// pagina and tamanhoPagina drive the paging of the result. The date pair bounds the change
        /// date of the invoices.
        /// </summary>
        PageMessage<InvoiceCapaAntecipaContract> ListarInvoicesAntecipa(int idComprador, System.DateTime dataInicialAlteracao, System.DateTime dataFinalAlteracao, string cpfCnpjFornecedor, int idFornecedor, int idDocumentoOrigemPagar, int pagina, int tamanhoPagina);
        /// <summary>
        /// The input is the oid of the consolidated payable. The result describes the payable
        /// created by the advance.
        /// </summary>
        InvoicePagamentoAntecipaContract ObterContaPagarCriadoAntecipacao(int oidContaPagarConsolidada);
    }
}
