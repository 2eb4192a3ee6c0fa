/*
 * Lists products for a sales quote through the InvokeContext2 Fenix API instead of a dynamic call.
 * Listar pads short codes, loads the quote named in the filter (kept in instance fields and reused
 * for the same identifier) to set the sales area, calls the base listing with ProdutoOrcamento as
 * default type, then attaches the quote and fills empty long descriptions. Lot-controlled products
 * come from calling ObterListaProdutosComLote by name on the quote's instance class. The stock
 * check runs raw SQL on the session.
 */
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Integracao.Fenix;
using GalraRo.Repositorios.Venda.Orcamento;
using System.Linq;
using GalraRo.Produto.Repositorios;
using GalraRo.Entidades.Produto.Lote;
using GalraRo.Produto.Contratos;
using GalraRo.Entidades.Produto;
using NHibernate;

namespace GalraRo.Venda.Repositorios.Orcamento
{

    public class ProdutoOrcamentoRepositoryFenixWrapper : ProdutoRepository, IProdutoOrcamentoRepository
    {
        #region Variáveis de Instancia

        /// <summary>
        /// Cached quote and the identifier it was loaded with; updated together so they never
        /// disagree.
        /// </summary>
        private Entidades.Venda.Orcamento.Orcamento _Orcamento;
        private string _IdentificadorOrcamento;

        #endregion

        #region Métodos Privados

        /// <summary>
        /// Loads only when nothing is cached or the identifier changed; a reused quote ignores the
        /// totalizar value of the current call.
        /// </summary>
        private Entidades.Venda.Orcamento.Orcamento _ObterOrcamentoPeloIdentificador(string identificadorOrcamento, bool totalizar)
        {
            if (_Orcamento == null || _IdentificadorOrcamento != identificadorOrcamento)
            {
                _IdentificadorOrcamento = identificadorOrcamento;
                _Orcamento = Entidades.Venda.Orcamento.Orcamento.Obter(identificadorOrcamento, totalizar);
            }

            return _Orcamento;
        }

        #endregion

        #region IProdutoRepository Members

        /// <summary>
        /// Lista os produtos pertencentes a um orçamento com controle de lote
        /// </summary>
        /// <param name="orcamento">Orçamento</param>
        /// <param name="filtros">Filtros do Serviço</param>
        /// <returns>Lista de ProdutoControleLote</returns>
        public PageMessage<ProdutoControleLote> ListarProdutosControleLote(Entidades.Venda.Orcamento.Orcamento orcamento, FiltrosListarProdutosControleLoteContract filtros)
        {
            // The context is obtained for the current user and disposed when the page has been
            // returned.
            using (InvokeContext2 ctx = InvokeContext2.GetForCurrentUser())
            {
                // The method is named as a string with no arguments, so a rename on the Fenix side
                // breaks it only at runtime; page size and number come from filtros.
                return ctx.CallInstanceMethodGetPageMessage<ProdutoControleLote>(orcamento.DynamicInstanceClass, "ObterListaProdutosComLote", null, null, filtros.TamanhoPagina, filtros.NumeroPagina, true, true, false, true, true, true)._(true, true);
            }
        }

        /// <summary>
        /// Codes of one to four characters are zero-padded to five, for example "42" becomes
        /// "00042"; null, empty or longer codes stay as given.
        /// </summary>
        public override PageMessage<Entidades.Produto.Produto> Listar(FiltrosListarProdutosContract pesquisa, System.Type tipoDestino = null)
        {
            // Identifica se o usuário digitou o codigo do produto
            if (pesquisa.Codigo != null && pesquisa.Codigo.Length > 0 && pesquisa.Codigo.Length < 5)
                pesquisa.Codigo = pesquisa.Codigo.PadLeft(5, '0');

            Entidades.Venda.Orcamento.Orcamento orcamento = null;
            if (!string.IsNullOrEmpty(pesquisa.IdentificadorOrcamento))
            {
                orcamento = _ObterOrcamentoPeloIdentificador(pesquisa.IdentificadorOrcamento, false);
                // Overwrites the caller's sales area on the same filter object, so the base
                // listing is limited to the quote's area.
                pesquisa.AreaVenda = orcamento.AreaVenda;
            }

            // Later casts expect ProdutoOrcamento; another target type makes them null and those
            // items are skipped.
            PageMessage<Entidades.Produto.Produto> retorno = base.Listar(pesquisa, tipoDestino ?? typeof(ProdutoOrcamento));

            // A null page or empty entity list is returned unchanged.
            if (retorno?.Entities != null && retorno.Entities.Any())
            {
                foreach (Entidades.Produto.Produto produto in retorno.Entities)
                {
                    ProdutoOrcamento item = produto as ProdutoOrcamento;
                    if (item == null)
                        continue;

                    // The quote is attached only when the filter named one.
                    if (orcamento != null)
                        item.Orcamento = orcamento;

                    // Null, blank or whitespace-only values fall back to the short description.
                    if (string.IsNullOrWhiteSpace(item.DescricaoLonga))
                    {
                        // For example an empty DescricaoLonga becomes the value of Descricao.
                        item.DescricaoLonga = item.Descricao ;
                    }

                }
            }

            return retorno;
        }

        /// <summary>
        /// True only when a stock row for the product and branch has QUANT = 0; a missing row
        /// returns false.
        /// </summary>
        public bool ProdutoSemEstoqueDisponivel(string codigoProduto, string codigoFilial)
        {
            return Session
                  .CreateSQLQuery("SELECT 1 FROM ITEMFILEST (NOLOCK) WHERE CODPRO = :codigoProduto AND FILIAL = :codigoFilial AND QUANT = 0")
                  .SetString("codigoProduto", codigoProduto)
                  .SetString("codigoFilial", codigoFilial)
                  .List().Count > 0;
        }

        #endregion
    }
}
