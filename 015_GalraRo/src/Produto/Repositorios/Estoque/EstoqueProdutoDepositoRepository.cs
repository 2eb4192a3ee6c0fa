/*
 * Reads and adjusts the stock record for one product in one warehouse of one branch. Obter only
 * reads the record. AtualizarQuantidade locks the row, creates it if it is missing, adds a signed
 * amount and writes the result back at once.
 */
using System.Linq;
using GalraRo.Core.Logging;
using GalraRo.Entidades.Produto.Estoque;
using GalraRo.Repositorios.Produto.Estoque;
using GalraRo.Spring.Data.NHibernate;

using Spring.Transaction.Interceptor;
using System.Data;

namespace GalraRo.Produto.Repositorios.Estoque
{
	public class EstoqueProdutoDepositoRepository : RepositoryBase<EstoqueProdutoDeposito>, IEstoqueProdutoDepositoRepository
	{
		/// <summary>
		/// ReadUncommitted lets the lookup see rows that other transactions have not yet committed,
		/// and it does not wait for their locks. The lookup returns null when nothing matches.
		/// </summary>
		[Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
		public EstoqueProdutoDeposito Obter(string codigoProduto, string codigoDeposito, string codigoFilial)
		{
            return Session.QueryOver<EstoqueProdutoDeposito>()
                .Where(q => q.Produto.Codigo == codigoProduto &&
                    q.CodigoFilial == codigoFilial &&
                    q.CodigoDeposito == codigoDeposito)
                .SingleOrDefault();
        }

        /// <summary>
        /// Serializable isolation keeps the read, the increment and the write as one unit.
        /// quantidadeSomar may be negative, so the same call both adds and removes stock.
        /// </summary>
        [Transaction(IsolationLevel.Serializable)]
		public void AtualizarQuantidade(string codigoProduto, string codigoDeposito, string codigoFilial, double quantidadeSomar)
        {
            LogHelper.Performance<EstoqueProdutoDepositoRepository>($"Ficha 404951 - AtualizarQuantidade INICIO  codigoProduto= {codigoProduto} - codigoDeposito={codigoDeposito} - codigoFilial={codigoFilial} - quantidadeSomar={quantidadeSomar}", true);
            // The read takes an update lock in a serializable transaction, so concurrent calls
            // for the same product, warehouse and branch wait for each other until commit.
            var estoque = Session.QueryOver<EstoqueProdutoDeposito>()
                .Where(q => q.Produto.Codigo == codigoProduto &&
                    q.CodigoFilial == codigoFilial &&
                    q.CodigoDeposito == codigoDeposito)
                .Lock().Upgrade
                .SingleOrDefault();
            LogHelper.Performance<EstoqueProdutoDepositoRepository>($"Ficha 404951 - AtualizarQuantidade achoi estoque={estoque != null}", true);
            if (estoque == null)
            {
                LogHelper.Performance<EstoqueProdutoDepositoRepository>($"Ficha 404951 - AtualizarQuantidade Gerando Novo Registor", true);
                // When no row exists for the key, a new record is built with the product loaded by
                // its code, and the delta below is applied to the record's starting quantities.
                estoque = new EstoqueProdutoDeposito()
                {
                    Produto = Entidades.Produto.Produto.Repository.Obter(codigoProduto, true)
                        ,
                    CodigoDeposito = codigoDeposito,
                    CodigoFilial = codigoFilial
                };
            }
            LogHelper.Performance<EstoqueProdutoDepositoRepository>($"Ficha 404951 - AtualizarQuantidade estoque.Quantidade={estoque.Quantidade}", true);
            estoque.Quantidade += quantidadeSomar;
            LogHelper.Performance<EstoqueProdutoDepositoRepository>($"Ficha 404951 - AtualizarQuantidade APOS estoque.Quantidade={estoque.Quantidade}", true);
            // The strategic stock moves by the same delta as the quantity. For example, Quantidade
            // 10 and EstoqueEstrategico 4 with quantidadeSomar -3 become 7 and 1.
            estoque.EstoqueEstrategico += quantidadeSomar;
            estoque.SaveOrUpdate();
            // Flushing sends the insert or update while the row lock is still held, before the Id
            // is logged.
            estoque.Flush();
            LogHelper.Performance<EstoqueProdutoDepositoRepository>($"Ficha 404951 - AtualizarQuantidade FIM - ID={estoque.Id}", true);
        }
    }
}
