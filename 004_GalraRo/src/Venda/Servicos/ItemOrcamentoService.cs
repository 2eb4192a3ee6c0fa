/*
 * Builds the item list shown for a sales budget, together with summary figures. These are total
 * weight, distinct product count, a markup total for one budget type, and a flag that hides the
 * option to pick up at another location.
 */
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Venda.Contratos.Orcamento.ItemOrcamento;
using System.Linq;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;
using System.ServiceModel;
using Spring.Transaction;
using Spring.Transaction.Interceptor;
using comercial = GalraRo.Entidades.Financeiro;

namespace GalraRo.Venda.Servicos
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall,
                   AddressFilterMode = AddressFilterMode.Any)]
    public class ItemOrcamentoService : IItemOrcamentoService
    {
         public ListarItensOrcamentoContract ListarItensOrcamento(string identificadorOrcamento)
        {
            var orcamento = Orcamento.Obter(identificadorOrcamento);
            var itensOrcamento = orcamento.ListarItens();
            double markupTotal = 0;
            // Markup is queried only for Borracharia budgets; for any other type MarkupTotal stays
            // 0. This query runs before the empty-list check below.
            if (orcamento.TipoOrcamento == TiposOrcamento.Borracharia)
                markupTotal = GalraRo.Spring.Data.DomainBase<Orcamento, IOrcamentoRepository, GalraRo.Regras.Venda.Orcamento.IOrcamentoRules>.Repository.ObterTotalMarkupRealPorUltimaPesquisaPreco(orcamento, false);

            // A null or empty item list ends the call with RegisterNotFoundException, not with an
            // empty contract.
            if (itensOrcamento == null || !itensOrcamento.Any())
                throw new RegisterNotFoundException();

            // QuantidadeItens counts distinct CodigoProduto values, so items with codes 10, 10 and
            // 20 give 2. OcultarRetiradaOutroLocal is true only for OutrasSaidas budgets whose
            // parameter is anything other than "S".
            return new ListarItensOrcamentoContract
            {
                Itens = itensOrcamento.TransformList<Contratos.Orcamento.ItemOrcamento.ItemOrcamentoModalContract>(),
                PesoTotal = itensOrcamento.Sum(i => i.Peso),
                MarkupTotal = markupTotal,
                QuantidadeItens = itensOrcamento.GroupBy(i => i.CodigoProduto).Count(),
                OcultarRetiradaOutroLocal = orcamento.TipoOrcamento == TiposOrcamento.OutrasSaidas &&
                                            Parametro.Obter("ORCAMENTO_OUTRAS_SAIDAS_RETIRADA_OUTRO_LOCAL") != "S"
            };
        }
    }
}
