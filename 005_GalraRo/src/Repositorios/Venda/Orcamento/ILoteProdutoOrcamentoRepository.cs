/*
 * Declares a repository contract for product lots inside an Orcamento. It provides a paged,
 * filtered listing, a single lot located by item-object code and lot code, and the reserved
 * quantity of one item as a double.
 */
using GalraRo.Core;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Venda.Contratos.Orcamento.Produto;

namespace GalraRo.Repositorios.Venda.Orcamento
{
    [ObjectMap("LoteProdutoOrcamentoRepository")]
    [FenixWrapperDependent]
    public interface ILoteProdutoOrcamentoRepository
    {
        PageMessage<LoteProdutoOrcamento> Listar(Entidades.Venda.Orcamento.Orcamento orcamento, FiltrosListarLotesProdutoContract filtros);

        LoteProdutoOrcamento ObterLoteProduto(Entidades.Venda.Orcamento.Orcamento orcamento, int codigoObjetoItemOrcamento, int codigo);

        double ObterQuantidadeReservada(Entidades.Venda.Orcamento.Orcamento orcamento, int codigoItemOrcamento);
    }
}
