/*
 * Adds an out-of-stock product to a quote by driving the quote's dynamic instance through an
 * invoke context, then rebuilds a typed item from the values read back. Validation stops at the
 * first user message or accumulated context error, and the quote totals are refreshed before the
 * returned item is built.
 */
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Entidades.Venda.Orcamento;

using System;







using GalraRo.Core;

using GalraRo.Core.Exceptions;

using FenixSession = GalraRo.Integracao.Fenix.FenixSession;

using FenixContext = GalraRo.Integracao.Fenix.FenixContext;

using InvokeContext = GalraRo.Integracao.Fenix.InvokeContext;

using GalraRo.Produto.Contratos;

namespace GalraRo.Venda.Regras.Orcamento
{
    public partial class OrcamentoRules : IOrcamentoRules
    {
        public ItemOrcamento AdicionarProdutoForaEstoque(Entidades.Venda.Orcamento.Orcamento orcamento, ProdutoForaEstoqueContract produto)
        {
            // The context ties the current session to the quote's dynamic instance; its lambdas
            // address that instance unless a second lambda picks another target.
            using (InvokeContext context = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                dynamic item = new object();
                var listaItens = context.Read(i => i.oItens);
                // The new item is created on the quote's item list.
                item = context.Call(i => i.Adicionar(), i => listaItens);

                // A failed product assignment throws only when it left a user message; a silent
                // failure continues and is caught by the error check below.
                if (!context.Call(i => i.DefinirProduto(produto.Codigo), i => item) && context.HasUserMessage)
                    throw new DomainLayerException(context.GetUserMessage());

                context.Call(i => i.DefinirNovaDescricao(produto.Descricao), i => item.oProduto);

                // Zero or negative quantity or price leaves the item's own value in place.
                if (produto.Quantidade > 0)
                    context.Call(i => i.nQuantidade = produto.Quantidade, i => item);

                if (produto.PrecoUnitario > 0)
                    context.Call(i => i.nPreco = produto.PrecoUnitario, i => item);

                // Collects any errors raised by the calls above, including the description change.
                if (context.HasErrors)
                    throw new Exception(context.GetErrors());

                AtualizarTotaisOrcamento(orcamento);

                // Fenix Atributos
                var oItemOrcamento = new ItemOrcamento(orcamento, item)
                {
                    CodigoProduto = context.Read(i => i.oProduto.ObterIdProduto(), i => item),
                    DescricaoProduto = context.Read(i => i.oProduto.ObterDescricaoProduto(), i => item),
                    Quantidade = context.Read(i => i.nQuantidade, i => item),
                    DespesasInclusas = context.Read(i => i.lRatearOutrasDespesas, i => item),
                    QuantidadeEstoque = context.Read(i => i.nQtdeDisponivel, i => item),
                    Lote = "Não disponível",
                    PrecoProduto = context.Read(i => i.nPreco, i => item),
                    ValorTotal = context.Read(i => i.ObterValorTotal(), i => item),
                };
                    
                // Delivery type is set after construction through its setter, not in the
                // initializer.
                oItemOrcamento.SetTipoEntrega(context.Read(i => i.cTipoEntrega, i => item));  
                return oItemOrcamento;
            }
        }
    }
}
