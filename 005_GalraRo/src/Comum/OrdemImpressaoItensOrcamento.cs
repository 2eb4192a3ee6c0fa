/*
 * Orderings available for printing budget items, such as by insertion, product code, supplier
 * code, description or physical location.
 */
namespace GalraRo.Comum
{
    public enum OrdemImpressaoItensOrcamento
    {
        InclusaoItem = 29445,
        CodigoProduto = 29446,
        CodigoFornecedor = 29447,
        Descricao = 29448,
        LocalFisico = 29449,
        FilialRetirada = 30716,
        CargaItem = 38970,
        OrdemItem = 39174
    }
}
