/*
 * Reads and updates exit invoice items held in ITNFSAICAD through the NHibernate Session from
 * RepositoryBase. Most reads are native SQL mapped by AliasToBean onto contract classes. Some
 * queries format integer values straight into the SQL text, while string values go through named
 * parameters. A separate helper turns an ICriteria into the SQL text NHibernate would run for it,
 * by casting to NHibernate's implementation classes.
 */
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Fiscal.NotaFiscal.Saida;
using GalraRo.Entidades.Fiscal.NotaFiscal.Saida;
using GalraRo.Fiscal.Contratos;
using GalraRo.Fiscal.Contratos.NotaFiscal;
using GalraRo.Fiscal.Contratos.NotaFiscal.Saida;
using GalraRo.Spring.Data.NHibernate;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Core.Logging;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Impl;
using NHibernate.Loader.Criteria;
using NHibernate.Transform;
using Spring.Transaction.Interceptor;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Repositories.Fiscal
{
    public class ItemNotaFiscalSaidaRepository : RepositoryBase<ItemNotaFiscalSaida>, IItemNotaFiscalSaidaRepository
    {
        /// <summary>
        /// Gives one row per product in filtros.CodigosProdutos that the client bought: the line
        /// with the highest ID among the client's invoices with ATUALIZ=1, FLAGEMIT=1 and no cancel
        /// date. Stock available at CodigoFilial is QUANT minus QTDERESERV, and it is null when
        /// that branch has no ITEMFILEST row. Products the client never bought are absent. Rows are
        /// sorted by newest emission date, then by order number.
        /// </summary>
        public IList<UltimaCompraContract> UltimasComprasProduto(FiltrosUltimaCompraContract filtros)
        {
            //Primeiro pega a UL de cada material para evitar erro de result range na list
            var query = @"SELECT I.Filial as CodigoFilial, I.CodPro as CodigoProduto,I.NUMNOTA as Numero, I.Serie, I.DTEMIS as DataEmissao, I.Unidade as UnidadeMedida,I.QUANT as Quantidade, I.Preco,
                (SELECT estoque.QUANT-estoque.QTDERESERV DISPONIVEL FROM ITEMFILEST estoque  (NOLOCK) WHERE estoque.FILIAL=:CodigoFilial and estoque.CODPRO = I.CODPRO) as QuantidadeEstoque
            FROM (SELECT MAX(I1.ID) AS ID_MAX
	                    FROM ITNFSAICAD I1  (NOLOCK) 
		                    JOIN NFSAIDACAD N  (NOLOCK)  on I1.NUMORD=N.NUMORD 
	                    WHERE N.ATUALIZ=1 and N.DTCANCEL IS NULL AND N.FLAGEMIT=1 AND N.CODCLIE=:CodigoCliente AND I1.CODPRO IN (:CodigosProdutos)
	                    GROUP BY I1.CODPRO ) AS RESULT
            JOIN ITNFSAICAD I  (NOLOCK) ON I.ID = RESULT.ID_MAX
            WHERE I.CODPRO IN (:CodigosProdutos)  
            ORDER BY I.DTEMIS DESC, I.NUMORD DESC";


            // SetParameterList expands the code list into both IN clauses; the cliente and filial
            // filters are bound separately.
            var ultimasCompras = Session.CreateSQLQuery(query)
                 .SetParameterList("CodigosProdutos", filtros.CodigosProdutos)
                 .SetInt32("CodigoCliente", filtros.CodigoCliente)
                 .SetString("CodigoFilial", filtros.CodigoFilial)
                 .SetResultTransformer(Transformers.AliasToBean(typeof(UltimaCompraContract)));

            var lista = ultimasCompras.List<UltimaCompraContract>();
            return lista;
        }

        /// <summary>
        /// Returns null when no item has the given id.
        /// </summary>
        public ItemNotaFiscalSaida ObterPorId(int id)
        {
            ItemNotaFiscalSaida itemNotaSaida = null;

            var teste = this.Session.QueryOver(() => itemNotaSaida)
                                      .Where(p => p.Id == id)
                                      .SingleOrDefault();

            return teste;
        }

        /// <summary>
        /// Lists every line of invoice numeroOrdem as integration contracts, or an empty list when
        /// the invoice has none.
        /// </summary>
        public IList<ItemNotaFiscalIntegracaoContract> ObterItensNotaFiscalSaidaIntegracaoRoteirizacao(int numeroOrdem)
        {
            var query = @"SELECT CodPro CodigoProduto, ID IdItem, ItemPedido ItemPedido, Quant Quantidade
                      FROM ITNFSaiCad  (NOLOCK) 
                      WHERE NumOrd = :numeroOrdem";

            var itens = Session.CreateSQLQuery(query)
                .SetInt32("numeroOrdem", numeroOrdem)
                .SetResultTransformer(Transformers.AliasToBean(typeof(ItemNotaFiscalIntegracaoContract)))
                .List<ItemNotaFiscalIntegracaoContract>();

            return itens;
        }

        /// <summary>
        /// Returns codigoProduto when invoice numord has a line for it, and null otherwise. When
        /// itemPedido is null the item filter is left out; for example, itemPedido 3 appends " AND
        /// itempedido = 3". DISTINCT collapses several matching lines into one row, so UniqueResult
        /// still gets a single value.
        /// </summary>
        public string ObterPorCodigoProdutoItemPedido(int numord, string codigoProduto, int? itemPedido)
        {
            var query = string.Format(@" SELECT DISTINCT CodPro
                       FROM ITNFSaiCad  (NOLOCK) 
                       WHERE NumOrd = {0} 
                       AND CodPro = :codigoProduto 
                       {1}
                     ", numord, (itemPedido != null ? " AND itempedido = " + itemPedido : string.Empty));

            var retorno = Session.CreateSQLQuery(query)
                .SetString("codigoProduto", codigoProduto)
                .UniqueResult<string>();
            return retorno;
        }

        /// <summary>
        /// Sums Quant over the lines of invoice numOrd that match both the product and the order
        /// item; the numbers are formatted into the SQL text and the product code is bound.
        /// </summary>
        public decimal ObterQuantidadeItemNaNota(int numOrd, string codPro, int itemPedido)
        {
            // SUM returns NULL when no line matches, which UniqueResult<decimal> gives back as 0.
            var query = string.Format(@"SELECT SUM(Quant)
                       FROM ITNFSaiCad  (NOLOCK) 
                       WHERE NumOrd = {0} 
                       AND CodPro = :codPro 
                       AND itempedido = {1}", numOrd, itemPedido);

            var quantidade = Session.CreateSQLQuery(query)
                .SetString("codPro", codPro)
                .UniqueResult<decimal>();

            return quantidade;
        }

        /// <summary>
        /// Writes atualizaEstoque into ATUAITEM of the ITNFSAICAD row whose ID equals idItemNota.
        /// It returns true whether or not a row changed, and it logs the elapsed seconds.
        /// </summary>
        [Transaction(System.Data.IsolationLevel.ReadUncommitted)]
        public bool AtualizarCampoAtualizaEstoque(int idItemNota, int atualizaEstoque)
        {
            var update = System.Diagnostics.Stopwatch.StartNew();
            var atualizar = Session.CreateSQLQuery("Update ItNFSaiCad Set ATUAITEM = :atualizaEstoque where ID =:idItemNota")
                 .SetInt32("idItemNota", idItemNota)
                 .SetInt32("atualizaEstoque", atualizaEstoque)
                 .UniqueResult();


            LogHelper.Performance<ItemNotaFiscalSaidaRepository>($"MANUT-559 ==> Metodo AtualizarCampoAtualizaEstoque idItemNotaSaida={idItemNota} - tempo={update.Elapsed.TotalSeconds}", true);

            return true;
        }

        /// <summary>
        /// Returns the codigo_gnre of each invoice line's product class, ordered by item, inside a
        /// read-only transaction. The inner joins drop lines whose product or class is missing, and
        /// a class without a code gives a null entry.
        /// </summary>
        [Transaction(ReadOnly = true)]
        public IList<int?> ObterCodigoProdutoNotaGNRE(int numOrd)
        {
            var query = string.Format(@"select c.codigo_gnre from ITNFSAICAD it, PRODUTOCAD p, CLASSIFCAD c where 
                            it.codpro = p.codpro
                            and p.clasprod = c.clasprod
                            and it.numord = {0}
                            order by it.ITEM asc", numOrd);

            var result = Session.CreateSQLQuery(query).List<int?>();
            return result;
        }

        /// <summary>
        /// Builds, without running it, the SQL that the criteria would execute. The casts only work
        /// with NHibernate's default CriteriaImpl, SessionImpl and SessionFactoryImpl; any other
        /// implementation throws InvalidCastException. Only the first implementor of the entity is
        /// used, and an entity name with no implementors makes the [0] index throw.
        /// </summary>
        public string GetGeneratedSql(ICriteria criteria)
        {
            var criteriaImpl = (CriteriaImpl)criteria;

            // Get the session and session factory implementations
            var sessionImpl = (SessionImpl)criteriaImpl.Session;
            var factoryImpl = (SessionFactoryImpl)sessionImpl.SessionFactory;

            // find the matching persister
            var implementors = factoryImpl.GetImplementors(criteriaImpl.EntityOrClassName);

            // Initialize the CriteriaLoader with required properties
            var loader = new CriteriaLoader(
                (NHibernate.Persister.Entity.IOuterJoinLoadable)(
                    factoryImpl.GetEntityPersister(implementors[0])),
                factoryImpl,
                criteriaImpl,
                implementors[0],
                sessionImpl.EnabledFilters);

            // The CriteriaLoader built above has already composed the statement; the text of its
            // SqlString is returned.
            return loader.SqlString.ToString();
        }
    }
}
