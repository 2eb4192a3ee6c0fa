/*
 * Builds a per-filial stock view of an item's product, limited to the authorised filiais. It loads
 * the authorised codes and the product, then transforms the product into a ProdutoFiliaisContract.
 * Authorised filiais with no stock entry get zero rows, the rows are sorted by code, and the
 * Orcamento's filial is moved to the front. Rows for unauthorised filiais are then dropped, and
 * the requested, available and difference quantities are filled in. When no product matches,
 * ProdutoFiliais is null inside a successful result.
 */
using GalraRo.Application.Orcamento.CasosDeUso.Pedido.ObterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoUseCase;
using GalraRo.Core;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Produto.Contratos;
using GalraRo.Produto.Contratos.Estoque;
using NHibernate;
using NHibernate.Criterion;
using System;
using System.Linq;
using GalraRo.Entidades.Produto;

namespace GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.ObterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoUseCase
{
    public class ObterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento
           : IObterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento
    {
        public ResultadoOperacao<ObterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoOutput> Executar(ObterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoInput input,
            IObterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento obterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento, ISession session)
        {
            // The query is deferred and runs only when called inside the try, so a lookup failure
            // becomes an ErroDesconhecido result; SingleOrDefault yields null when no product has
            // the code.
            Func<Entidades.Produto.Produto> getProduto = () => session.QueryOver<Entidades.Produto.Produto>().Where(p => p.Codigo == input.ItemOrcamento.Produto.Codigo).SingleOrDefault();

            try
            {
                // This is called with an empty input and the same session, and the returned
                // Filiais codes drive both the padding and the filtering below.
                var filiaisExibir = obterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento
                    .Executar(new ObterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoInput(), session)
                    .ResultadoSeguro(true, true).Filiais;
                var produto = getProduto();
                // A missing product leaves produtoFiliais null, which skips both blocks below.
                var produtoFiliais = produto == null ? null : produto.Transform<ProdutoFiliaisContract>();
                // The item's FilialRetirada wins; otherwise the Orcamento's own filial is the one
                // that receives the requested quantity.
                var codigoFilialExibir = input.ItemOrcamento.FilialRetirada != null ? input.ItemOrcamento.FilialRetirada.Codigo : input.FilialOrcamento;

                if (produtoFiliais != null)
                {
                    foreach (var filialExibir in filiaisExibir)
                    {
                        // The zero row makes every authorised filial appear even when it has no
                        // stock data.
                        if (!produtoFiliais.Estoques.Any(e => e.CodigoFilial == filialExibir))
                        {
                            produtoFiliais.Estoques.Add(new EstoqueFilialBasicoContract()
                            {
                                CodigoFilial = filialExibir,
                                Quantidade = 0,
                                QuantidadeReservada = 0,
                                QuantidadePedida = 0,
                                QuantidadeDisponivel = 0,
                                QuantidadeDiferenca = 0,
                                QuantidadePedidoFornecedor = 0
                            });
                        }
                    }

                    // Sorting by code gives a base order before the Orcamento's filial is moved to
                    // the top.
                    var orderedEstoques = produtoFiliais.Estoques.OrderBy(e => e.CodigoFilial);
                    produtoFiliais.Estoques = orderedEstoques.ToList();
                }

                if (produtoFiliais != null)
                {
                    // Walking backwards while moving a match to index 0, e.g. codes [A, B, C] with
                    // FilialOrcamento B become [B, A, C].
                    for (var i = produtoFiliais.Estoques.Count - 1; i >= 0; i--)
                    {
                        if (produtoFiliais.Estoques[i].CodigoFilial == input.FilialOrcamento)
                        {
                            var backup = produtoFiliais.Estoques[i];
                            produtoFiliais.Estoques.RemoveAt(i);
                            produtoFiliais.Estoques.Insert(0, backup);
                        }
                    }

                    // This also walks backwards, so RemoveAt leaves the rows not yet visited at
                    // the same indices.
                    for (var i = produtoFiliais.Estoques.Count - 1; i >= 0; i--)
                    {
                        // Matching uses exact equality, so a row is kept only when its code equals
                        // an authorised code. Rows that match nothing are removed.
                        if (filiaisExibir.Any(f => f == produtoFiliais.Estoques[i].CodigoFilial))
                        {
                            // Only the row for codigoFilialExibir gets the item quantity; every
                            // other row shows 0.
                            produtoFiliais.Estoques[i].QuantidadePedida = produtoFiliais.Estoques[i].CodigoFilial == codigoFilialExibir ? input.ItemOrcamento.Quantidade : 0;
                            // Available stock is Quantidade minus QuantidadeReservada, rounded to
                            // 3 decimals, e.g. 10 - 2.5 = 7.5.
                            produtoFiliais.Estoques[i].QuantidadeDisponivel = Math.Round(produtoFiliais.Estoques[i].Quantidade - produtoFiliais.Estoques[i].QuantidadeReservada, 3);
                            // The difference is null when nothing is requested and equals the full
                            // request when availability is negative. Otherwise it is requested
                            // minus available, e.g. 5 - 7.5 = -2.5, while 5 requested with -1
                            // available gives 5.
                            produtoFiliais.Estoques[i].QuantidadeDiferenca = produtoFiliais.Estoques[i].QuantidadePedida == 0 ? (double?)null : (produtoFiliais.Estoques[i].QuantidadeDisponivel < 0 ? produtoFiliais.Estoques[i].QuantidadePedida : Math.Round(produtoFiliais.Estoques[i].QuantidadePedida - produtoFiliais.Estoques[i].QuantidadeDisponivel, 3));
                        }
                        else
                        {
                            produtoFiliais.Estoques.RemoveAt(i);
                        }
                    }
                }

                // produtoFiliais is still null here when no product matched the code.
                return ResultadoOperacao<ObterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoOutput>
                    .Sucesso(new ObterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoOutput() { ProdutoFiliais = produtoFiliais });
            }
            catch (Exception ex)
            {
                return ResultadoOperacao<ObterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoOutput>.ErroDesconhecido(ex);
            }
        }
    }
}
