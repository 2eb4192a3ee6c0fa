/*
 * Reads the stock lots recorded for a budget item by building an InvokeContext from the current
 * FenixSession and the budget's DynamicInstance, then invoking methods on its oControleLote
 * member. Listar asks for the lot entries of one item; ObterLoteProduto reuses Listar and selects
 * a single lot by code in memory; ObterQuantidadeReservada asks the same member for the total
 * already reserved for an item. Each context is disposed once its call returns.
 */
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Integracao.Fenix;
using GalraRo.Repositorios.Venda.Orcamento;
using System.Linq;
using GalraRo.Venda.Contratos.Orcamento.Produto;

namespace GalraRo.Venda.Repositorios.Orcamento
{
    public class LoteProdutoOrcamentoRepository : ILoteProdutoOrcamentoRepository
    {
        public PageMessage<LoteProdutoOrcamento> Listar(Entidades.Venda.Orcamento.Orcamento orcamento,
            FiltrosListarLotesProdutoContract filtros)
        {
            using (var context = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
                return
                    context.List<LoteProdutoOrcamento>(
                        (o, c) => o.ObterListaLancamentoDeLote(filtros.CodigoObjetoItemOrcamento),
                        (i) => i.oControleLote);
        }

        public LoteProdutoOrcamento ObterLoteProduto(Entidades.Venda.Orcamento.Orcamento orcamento,
            int codigoObjetoItemOrcamento, int codigo)
        {
            // Only the item code is set on the new filter, which is all Listar reads from it.
            var pageMessageResult = Listar(orcamento, new FiltrosListarLotesProdutoContract
            {
                CodigoObjetoItemOrcamento = codigoObjetoItemOrcamento
            });

            // Null when nothing came back or no lot has the code, e.g. lots {10, 12} and codigo 12
            // give the second lot.
            return pageMessageResult != null && pageMessageResult.Entities != null &&
                   pageMessageResult.Entities.Any()
                ? pageMessageResult.Entities.FirstOrDefault(l => l.Codigo == codigo)
                : null;
        }

        public double ObterQuantidadeReservada(Entidades.Venda.Orcamento.Orcamento orcamento, int codigoItemOrcamento)
        {
            using (var context = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
                return
                    context.Call(i => i.ObterTotalJaReservado(codigoItemOrcamento), i => i.oControleLote);
        }
    }
}
