/*
 * Reads budget data through Integracao.Fenix.InvokeContext objects opened on the current
 * FenixSession over the budget's DynamicInstance. Each method creates and disposes its own
 * context. One builds a payment-plan document from the installment data; the other fetches one
 * budget item's order data and adds product details.
 */
using System;
using System.Linq;

namespace GalraRo.Venda.Repositorios.Orcamento
{
    public partial class OrcamentoRepository : Integracao.Fenix.RepositoryBase, GalraRo.Repositorios.Venda.Orcamento.IOrcamentoRepository
    {
        /// <summary>
        /// Codigo comes from the document type's OID cast to int, and Nome comes from its name,
        /// both read through the same context.
        /// </summary>
        public Domain.Orcamento.Entities.FENIX.Financeiro.Parcelamento.DocumentoPlanoPagamento ObterDocumentoPlanoPagamento(Entidades.Venda.Orcamento.Orcamento orcamento)
        {
            using (var contexto = new Integracao.Fenix.InvokeContext(Integracao.Fenix.FenixSession.GetCurrent(true), orcamento.DynamicInstance, true))
            {
                var documentoPlanoPagamento = new Domain.Orcamento.Entities.FENIX.Financeiro.Parcelamento.DocumentoPlanoPagamento
                {
                    Codigo = (int)contexto.Read(i => i.oParcelamento.oControlePlanodePagamento.oTipoDeDocumento.ObterOID()),

                    Nome = (string)contexto.Read(i => i.oParcelamento.oControlePlanodePagamento.oTipoDeDocumento.ObterNome()),
                };

                return documentoPlanoPagamento;
            }
        }

        public Venda.Contratos.Orcamento.Produto.DadosEncomendaProdutoContract ObterEncomendaItemOrcamento(Entidades.Venda.Orcamento.Orcamento orcamento, Entidades.Venda.Orcamento.ItemOrcamento itemOrcamento)
        {
            using (var contexto = new Integracao.Fenix.InvokeContext(Integracao.Fenix.FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                dynamic entidade = new object();
                // Reads the element at itemOrcamento.Index from the oItens collection, so Index
                // must be the item's position in that collection.
                entidade = contexto.Read(i => i.Obter(itemOrcamento.Index), i => i.oItens);

                // Execute runs ObterDadosParaEncomenda on the read entity and returns its result
                // as a list of order-data contracts.
                Func<dynamic, Integracao.Fenix.FenixContext, string> extensao = (o, c) => o.ObterDadosParaEncomenda();

                System.Collections.Generic.List<Contratos.Orcamento.Produto.DadosEncomendaProdutoContract> encomendaItemOrcamentos = contexto.Execute<System.Collections.Generic.List<Contratos.Orcamento.Produto.DadosEncomendaProdutoContract>>(extensao, entidade, false, false);

                // A null or empty list gives null, so First is never called on no data.
                if (encomendaItemOrcamentos == null || !encomendaItemOrcamentos.Any()) return null;

                var encomendaItemOrcamento = encomendaItemOrcamentos.First();

                // Code 123 and description "Cadeira" give "123 - Cadeira".
                encomendaItemOrcamento.Produto = itemOrcamento.Produto.CodigoProduto + " - " + itemOrcamento.Produto.Descricao;
                encomendaItemOrcamento.TipoVendaSobEncomenda = itemOrcamento.TipoVendaSobEncomenda;

                return encomendaItemOrcamentos.First();
            }
        }
    }
}
