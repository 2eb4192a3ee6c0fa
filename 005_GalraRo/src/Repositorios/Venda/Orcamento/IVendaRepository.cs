/*
 * Extends IRepositoryBase for Venda with three operations keyed by order number on ContaReceber
 * values. They are a decimal total filtered by two optional nullable enums, a bool check about
 * deducting cancelled items, and an abatement taking the amount, the CrPrevisto total and an
 * exclusion flag.
 */
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Venda;

namespace GalraRo.Repositorios.Venda.Orcamento
{
    [ObjectMap("VendaRepository")]
    public interface IVendaRepository : IRepositoryBase<Entidades.Venda.Venda>
    {
        decimal ObterTotalContaReceberPeloNumeroPedido(int numeroPedido,
                                                      SituacaoPrevisao? situacaoPrevisao,
                                                      CodigosSituacaoDocumentoFinanceiro? situacao);

        bool ValidarPrecisaDeduzirItemCanceladoDoContaReceberPrevisto(int numeroPedido);

        void AbaterCreditoCancelamentoDocumentoPrevisto(int numeroPedido, decimal valorAbater, double totalCrPrevisto, bool excluirCrPrevisto);
    }
}
