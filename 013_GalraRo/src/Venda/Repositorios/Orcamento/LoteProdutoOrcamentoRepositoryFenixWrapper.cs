/*
 * Meets the same lot contract as the direct repository, but calls remote methods by name through
 * an InvokeContext2 for the current user and targets the budget's DynamicInstanceClass. Listar
 * fetches the item's lot entries from "ObterListaLancamentoDeLote" on "oControleLote";
 * ObterLoteProduto filters that list by code; ObterQuantidadeReservada reads
 * "ObterTotalJaReservado" as a double.
 */
using System.Linq;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Venda.Contratos.Orcamento.Produto;
using GalraRo.Integracao.Fenix;

namespace GalraRo.Venda.Repositorios.Orcamento
{
    public class LoteProdutoOrcamentoRepositoryFenixWrapper : ILoteProdutoOrcamentoRepository
    {
        public PageMessage<LoteProdutoOrcamento> Listar(Entidades.Venda.Orcamento.Orcamento orcamento,
            FiltrosListarLotesProdutoContract filtros)
        {
            using (var context = InvokeContext2.GetForCurrentUser())
                return
                    context.CallInstanceMethodGetPageMessage<LoteProdutoOrcamento>(orcamento.DynamicInstanceClass,
                        "ObterListaLancamentoDeLote", new object[] { filtros.CodigoObjetoItemOrcamento },
                        "oControleLote", 0, 0, true, true, false)._();
        }

        public LoteProdutoOrcamento ObterLoteProduto(Entidades.Venda.Orcamento.Orcamento orcamento,
            int codigoObjetoItemOrcamento, int codigo)
        {
            var pageMessageResult = Listar(orcamento, new FiltrosListarLotesProdutoContract
            {
                CodigoObjetoItemOrcamento = codigoObjetoItemOrcamento
            });

            // Returns null if the list is missing or empty or no lot matches; with lots {4, 9} and
            // codigo 9 the second lot is returned.
            return pageMessageResult != null && pageMessageResult.Entities != null &&
                   pageMessageResult.Entities.Any()
                ? pageMessageResult.Entities.FirstOrDefault(l => l.Codigo == codigo)
                : null;
        }

        public double ObterQuantidadeReservada(Entidades.Venda.Orcamento.Orcamento orcamento, int codigoItemOrcamento)
        {
            using (var context = InvokeContext2.GetForCurrentUser())
                return context.CallInstanceMethod<double>(orcamento.DynamicInstanceClass,
                    "ObterTotalJaReservado", new object[] { codigoItemOrcamento },
                    "oControleLote")._();
        }
    }
}
