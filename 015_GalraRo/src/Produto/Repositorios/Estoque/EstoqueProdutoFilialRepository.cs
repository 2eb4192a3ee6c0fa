/*
 * Reads and changes per-branch product stock rows (the itemfilest table) through an NHibernate
 * session, mixing mapped QueryOver queries with hand-written SQL. Read methods run in read-only,
 * read-uncommitted transactions and their SQL uses NOLOCK hints, so they can see uncommitted data.
 * Write methods either run UPDATE/INSERT statements or change a loaded entity, then flush the
 * session at once so later SQL in the same session sees the change. AtualizarQuantidadeReservada
 * loads its row through Obter before changing it. Two paged reads return PageMessage results: one
 * through NHibernate paging and a DeepTransformer, the other through a ROW_NUMBER query that also
 * carries the total row count.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using GalraRo.Comum;
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Core.Logging;
using GalraRo.Data.NHibernate.Transform;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts.Produto.Estoque;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Produto;
using GalraRo.Entidades.Produto.Estoque;
using GalraRo.Integracao.Contratos;
using GalraRo.Repositorios.Produto.Estoque;
using GalraRo.Spring.Data.NHibernate;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;
using Spring.Transaction.Interceptor;

namespace GalraRo.Produto.Repositorios.Estoque
{
    /// <summary>
    /// Repository for EstoqueProdutoFilial, one stock record per product and branch, built on
    /// RepositoryBase's Session.
    /// </summary>
    public class EstoqueProdutoFilialRepository : RepositoryBase<EstoqueProdutoFilial>, IEstoqueProdutoFilialRepository
    {
        /// <summary>
        /// Finds the stock record for a product code and branch code; SingleOrDefault gives null
        /// when nothing matches.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public EstoqueProdutoFilial Obter(string codigoProduto, string codigoFilial)
        {
            return Session.QueryOver<EstoqueProdutoFilial>()
                .Where(q => q.Produto.Codigo == codigoProduto)
                .Where(q => q.CodigoFilial == codigoFilial)
                .SingleOrDefault();
        }

        /// <summary>
        /// Same filter and result as Obter, written with an explicit QueryOver alias instead of the
        /// lambda parameter.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public EstoqueProdutoFilial ObterPorCodigoProdutoEhFilial(string codigoProduto, string codigoFilial)
        {
            // Alias variable only names the root entity inside the expressions; it is never
            // assigned a loaded object.
            EstoqueProdutoFilial estoqueProdutoFilial = null;
            return Session.QueryOver<EstoqueProdutoFilial>(() => estoqueProdutoFilial)
              .Where(() => estoqueProdutoFilial.Produto.Codigo == codigoProduto)
              .Where(() => estoqueProdutoFilial.CodigoFilial == codigoFilial)
              .SingleOrDefault();
        }

        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public decimal ObterEstoqueIntegracao(string codigoProduto, string codigoFilial, string codigoDeposito)
        {
            // Branch quantity minus the summed quantities held in the given deposit for the same
            // branch and product, with NULLs read as 0; e.g. I.QUANT 50 with deposit rows of 10
            // and 5 gives 35, and with no deposit rows it stays 50.
            return Session.CreateSQLQuery(@"SELECT ISNULL(I.QUANT,0)-ISNULL((SELECT SUM(ISNULL(D.QUANT,0)) FROM ITEMDEPEST D  (NOLOCK) WHERE D.FILIAL = I.FILIAL AND d.deposito = :codigoDeposito AND D.CODPRO = I.CODPRO),0) QUANT
                                   FROM ITEMFILEST I  (NOLOCK) 
                                   WHERE I.FILIAL = :codigoFilial AND I.CODPRO = :codigoProduto")
                .SetString("codigoProduto", codigoProduto)
                .SetString("codigoFilial", codigoFilial)
                .SetString("codigoDeposito", codigoDeposito)
                .UniqueResult<decimal>();
        }

        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public bool VerificaProdutoControlaLote(string codigoProduto)
        {
            // CONTROLEVALIDADE is restricted to 1, so MIN yields 1 when any branch row of the
            // product has it set, and SQL NULL when none does.
            var controlaLote = Session.CreateSQLQuery(@"SELECT MIN(CONTROLEVALIDADE) FROM ITEMFILEST  (NOLOCK) WHERE CODPRO = :codigoProduto AND CONTROLEVALIDADE = 1")
                .SetString("codigoProduto", codigoProduto)
                .UniqueResult<decimal>();

            // Only a value of exactly 1 counts as lot control.
            return controlaLote == 1;
        }

        /// <summary>
        /// Builds a flat projection of stock, branch and product columns, filters it, and pages it
        /// into EstoqueProdutoFilial objects rebuilt from the projected paths.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public PageMessage<EstoqueProdutoFilial> ConsultarProdutoFilialEstoqueIntegracao(FiltroProdutoEstoqueIntegracaoContract filtros)
        {

            EstoqueProdutoFilial estoqueFilialAlias = null;
            // Never assigned; it only appears inside WithAlias expressions so the projected values
            // are named after EstoqueProdutoFilial properties.
            EstoqueProdutoFilial estoqueFilial = null;
            Entidades.Produto.Produto produtoAlias = null;
            Entidades.Empresa.Filial filialAlias = null;
            Entidades.Produto.Classe classeAlias = null;
            Entidades.Comum.UnidadeMedida unidade1Alias = null;
            Entidades.Comum.UnidadeMedida unidade2Alias = null;
            Entidades.Comum.UnidadeMedida unidade3Alias = null;
            Entidades.Comum.UnidadeMedida unidade4Alias = null;
            Entidades.Comum.Pessoa pessoaAlias = null;
            Entidades.Comum.Aditivo aditivoAlias = null;
            Entidades.Comum.DadoAdicional dadoAdicionalAlias = null;
            Entidades.Comum.Categoria categoriaAlias = null;
            Entidades.Comum.Categoria disponibilidadeAlias = null;


            // Inner joins from branch through person, aditivos and additional data to its category
            // keep only branches having an additional data of category GrupoEstoque; product
            // lookups such as class, units and availability are left joins, so a missing one
            // yields a null code instead of dropping the row.
            var query = Session.QueryOver(() => estoqueFilialAlias)
                .JoinAlias(() => estoqueFilialAlias.Filial, () => filialAlias)
                .JoinAlias(() => filialAlias.Pessoa, () => pessoaAlias)
                .JoinAlias(() => pessoaAlias.Aditivos, () => aditivoAlias)
               .JoinAlias(() => aditivoAlias.DadoAdicional, () => dadoAdicionalAlias)
               .JoinAlias(() => dadoAdicionalAlias.Tipo, () => categoriaAlias)
               .JoinAlias(() => estoqueFilialAlias.Produto, () => produtoAlias)
               .Left.JoinAlias(() => produtoAlias.Classe, () => classeAlias)
               .Left.JoinAlias(() => produtoAlias.UnidadeMedida1, () => unidade1Alias)
               .Left.JoinAlias(() => produtoAlias.UnidadeMedida2, () => unidade2Alias)
               .Left.JoinAlias(() => produtoAlias.UnidadeMedida3, () => unidade3Alias)
               .Left.JoinAlias(() => produtoAlias.UnidadeMedida4, () => unidade4Alias)
               .Left.JoinAlias(() => produtoAlias.Disponibilidade, () => disponibilidadeAlias)
               .SelectList(list => list
                   .Select(() => estoqueFilialAlias.QuantidadeEstoqueMinimo).WithAlias(() => estoqueFilial.QuantidadeEstoqueMinimo)
                   .Select(() => estoqueFilialAlias.QuantidadeMinimaVenda).WithAlias(() => estoqueFilial.QuantidadeMinimaVenda)
                   .Select(() => estoqueFilialAlias.CodigoFilial).WithAlias(() => estoqueFilial.CodigoFilial)
                   .Select(Projections.Property(() => filialAlias.Oid)).As("Filial.Oid")
                   .Select(Projections.Property(() => filialAlias.Codigo)).As("Filial.Codigo")
                   .Select(Projections.Property(() => produtoAlias.Codigo)).As("Produto.Codigo")
                   .Select(Projections.Property(() => produtoAlias.Descricao)).As("Produto.Descricao")
                   .Select(Projections.Property(() => produtoAlias.DescricaoLonga)).As("Produto.DescricaoLonga")
                   .Select(Projections.Property(() => produtoAlias.Referencia)).As("Produto.Referencia")
                    .Select(Projections.Property(() => produtoAlias.PesoLiquido)).As("Produto.PesoLiquido")
                    .Select(Projections.Property(() => produtoAlias.PesoBruto)).As("Produto.PesoBruto")
                   .Select(Projections.Property(() => produtoAlias.Status)).As("Produto.Status")
                   .Select(Projections.Property(() => produtoAlias.QuantidadeMinimaVenda)).As("Produto.QuantidadeMinimaVenda")
                   .Select(Projections.Property(() => produtoAlias.FatorConversao)).As("Produto.FatorConversao")
                   .Select(Projections.Property(() => produtoAlias.FatorConversaoUnidade3)).As("Produto.FatorConversaoUnidade3")
                   .Select(Projections.Property(() => produtoAlias.FatorConversaoUnidade4)).As("Produto.FatorConversaoUnidade4")
                   .Select(Projections.Property(() => classeAlias.Codigo)).As("Produto.Classe.Codigo")
                   .Select(Projections.Property(() => unidade1Alias.Codigo)).As("Produto.UnidadeMedida1.Codigo")
                   .Select(Projections.Property(() => unidade2Alias.Codigo)).As("Produto.UnidadeMedida2.Codigo")
                    .Select(Projections.Property(() => unidade3Alias.Codigo)).As("Produto.UnidadeMedida3.Codigo")
                    .Select(Projections.Property(() => unidade4Alias.Codigo)).As("Produto.UnidadeMedida4.Codigo")

               ).WhereRestrictionOn(() => categoriaAlias.Codigo).IsIn(new TipoDadoAdicional[] { TipoDadoAdicional.GrupoEstoque })
               .Where(() => produtoAlias.ConfereProduto == true);

            // The branch filter is applied only when OidFilial is greater than 7; 0 or any smaller
            // value leaves every branch in the result.
            if (filtros.OidFilial > 7)
                query.Where(() => filialAlias.Oid == filtros.OidFilial);

            // Strictly later than the given moment; a null date adds no date filter.
            if (filtros.AtualizadoAPartirDe != null)
                query.Where(() => produtoAlias.DataUltimaAlteracaoCadastro > filtros.AtualizadoAPartirDe);

            // A null or empty availability list adds no restriction; otherwise the product's
            // availability code must be one of the listed values.
            if (filtros.Disponibilidades != null && filtros.Disponibilidades.Count > 0)
                query.WhereRestrictionOn(() => disponibilidadeAlias.Codigo).IsIn(filtros.Disponibilidades.ToList());

            // Ordering by product code gives the pages a fixed sequence, so consecutive page
            // numbers do not overlap or skip rows.
            query = query.OrderBy(() => produtoAlias.Codigo)
                    .Asc;
            // The dotted alias names set the nested path under which each projected value is
            // handed to DeepTransformer.
            query.TransformUsing(new DeepTransformer(typeof(EstoqueProdutoFilial)));

                // Page number and size come straight from the filter contract.
                var teste = query.Page
                <EstoqueProdutoFilial>(new PageMessage()
            {
                ActualPage = filtros.NumeroPagina,
                PageSize = filtros.TamanhoPagina
            });
            return teste;
        }


        /// <summary>
        /// Builds one SQL statement listing e-commerce SKU stock per warehouse, applies optional
        /// platform and product filters, and returns one page together with the total row count.
        /// </summary>
        public PageMessage<EstoqueECommerceContract> ObterEstoqueECommerce(int oidPlataforma, int idProdutoIntegrador, int idProdutoErp, string codigoProdutoIntegrador, string codigoProdutoErp, int tamanhoPagina, int numeroPagina, bool considerarDataUltimaAtualizacaoEstoque = true)
        {
            // When true, only SKUs whose latest stock change is after the last send date
            // (EE.DATAENVIO) are listed, and a SKU never sent has NULL there, so it is compared
            // with 01/01/1900 and any update qualifies; when false, "1 = 1" keeps the WHERE valid
            // before the following AND.
            string where;
            if (considerarDataUltimaAtualizacaoEstoque)
                where = "V.DATAULTIMAATUALIZACAOESTOQUE > ISNULL(EE.DATAENVIO, CONVERT(DATETIME,'01/01/1900',103)) ";
            else
                where = "1 = 1 ";

            // Subquery V sums, per warehouse and SKU, QUANT minus reserved minus showroom quantity
            // across all branches linked to the warehouse, e.g. branches with 10-2-1 and 5-0-0
            // give 12 available and 2 reserved. With oidPlataforma 0 or less the test becomes
            // A.RPLATAFORMA = A.RPLATAFORMA, which matches every platform. Integer filters are
            // written into the text; string filters become parameters. The CTE numbers rows by
            // CODPRO and the outer select keeps rows (size*page - size + 1) to size*page, e.g.
            // size 20, page 3 gives rows 41 to 60, each carrying the COUNT of all rows as
            // TotalRecords.
            var query = Session.CreateSQLQuery(
            @"WITH paginacao AS (SELECT ROW_NUMBER() OVER ( ORDER BY S.CODPRO ) as 'RowNumber',
                PE.rplataforma OidPlataforma, A.ID IdArmazemErp, P.DESCR DescricaoProdutoErp, A.Codigo CodigoArmazemIntegrador, S.CodPro CodigoProdutoErp, PE.ID IdProdutoErp,
                RTRIM(LTRIM(S.Referencia)) CodigoProdutoIntegrador, (CASE WHEN S.PRODUTOSEMVARIACAO = 1 THEN PE.CODIGO ELSE S.CODIGO END) IdProdutoIntegrador, 
                PE.CODIGO  IdProdutoPrincipalIntegrador, (CASE WHEN S.PRODUTOSEMVARIACAO = 1 THEN PE.NOME ELSE S.NOME END) Nome, RTRIM(LTRIM(P.CodInterno)) CodigoInternoErp,  
                V.QUANT QuantidadeDisponivelErp, V.QuantidadeReservadaErp,
                S.EstoqueInfinito, S.MultiplicadorUnidade VendaMinima, A.PercentualEstoque PercentualEstoque, S.PRODUTOSEMVARIACAO ProdutoSemVariacao,
                EE.Quantidade UltimaQuantidadeDisponivelIntegrada, GetDate() DataHoraConsulta
            FROM (SELECT AF.RARMAZEM, S.ID, ISNULL(SUM(E.QUANT - E.QTDERESERV - ISNULL(E.QUANTMOSTRUARIO,0) ), 0) QUANT,
	                    SUM(E.QTDERESERV) QuantidadeReservadaErp, MAX(E.DATAULTIMAATUALIZACAOESTOQUE) DATAULTIMAATUALIZACAOESTOQUE
	            FROM ARMAZEM_ECOMMERCE A (NOLOCK)
	                JOIN ARMAZEM_FILIAL_ECOMMERCE AF (NOLOCK) ON AF.RARMAZEM = A.ID 
	                JOIN SKU_PRODUTO_ECOMMERCE S (NOLOCK) ON S.RPLATAFORMA = A.RPLATAFORMA 
	                JOIN FILIALCAD F (NOLOCK) ON F.OID = AF.RFILIAL 
	                JOIN ITEMFILEST E (NOLOCK) ON E.CODPRO = S.CODPRO AND E.FILIAL = F.FILIAL 
	                JOIN COMPLEMENTOPRODUTO C (NOLOCK) ON C.CODPRO = E.CODPRO
	            WHERE
	                A.RPLATAFORMA = " + (oidPlataforma > 0 ? oidPlataforma.ToString() : "A.RPLATAFORMA \n") + @"AND A.DESATIVADO = 0 
	            GROUP BY AF.RARMAZEM, S.ID) V
                JOIN SKU_PRODUTO_ECOMMERCE S (NOLOCK) ON S.ID = V.ID 
                JOIN ARMAZEM_ECOMMERCE A (NOLOCK) ON A.ID = V.RARMAZEM 
                JOIN PRODUTOCAD P (NOLOCK) ON P.CODPRO = S.CODPRO
                JOIN PRODUTO_ECOMMERCE PE (NOLOCK) ON PE.ID = S.RPRODUTOECOMMERCE 
                LEFT JOIN ESTOQUE_ARMAZEM_ECOMMERCE EE (NOLOCK) ON EE.RARMAZEM = V.RARMAZEM AND EE.CODPRO = S.CODPRO
            WHERE " + where + @"AND (PE.CODIGO > 0) 
                AND (S.DESATIVADO = 0 OR (S.PRODUTOSEMVARIACAO = 1 AND PE.DESATIVADO = 0))" +
                (idProdutoIntegrador > 0 ? "\n AND PE.CODIGO = " + idProdutoIntegrador.ToString() : "") +
                (idProdutoErp > 0 ? "\n AND PE.ID = " + idProdutoErp.ToString() : "") +
                (!String.IsNullOrEmpty(codigoProdutoErp) ? "\n AND S.CODPRO = :codigoProdutoErp" : "") +
                (!String.IsNullOrEmpty(codigoProdutoIntegrador) ? "\n AND RTRIM(LTRIM(PE.Referencia)) = :codigoProdutoIntegrador" : "")
                + ") SELECT(SELECT COUNT(1) FROM Paginacao) TotalRecords,* FROM Paginacao WHERE RowNumber BETWEEN((:tamanhoPagina * :numeroPagina)-:tamanhoPagina + 1) AND(:tamanhoPagina * :numeroPagina)  ORDER BY RowNumber "
                ).SetInt64("numeroPagina", numeroPagina)
                    .SetInt64("tamanhoPagina", tamanhoPagina);

            // Each string parameter is bound only when its clause was appended above, so the
            // bindings and the appended clauses have to stay in step.
            if (!String.IsNullOrEmpty(codigoProdutoErp))
                query.SetAnsiString("codigoProdutoErp", codigoProdutoErp);

            if (!String.IsNullOrEmpty(codigoProdutoIntegrador))
                query.SetAnsiString("codigoProdutoIntegrador", codigoProdutoIntegrador);

            // DeepTransformer maps each result column onto the EstoqueECommerceContract member of
            // the same name.
            query.SetResultTransformer(new DeepTransformer(typeof(EstoqueECommerceContract)));
            IList<EstoqueECommerceContract> data = query.List<EstoqueECommerceContract>();

            // Every row carries the same total, so the first row supplies it; an empty page leaves
            // the total at 0.
            int temRegistro = 0;
            if (data.HasItems())
            {
                temRegistro = (int)data[0].TotalRecords;
            }

            // The first argument is the 1-based index of the page's first record (size 20, page 3
            // gives 41); the current page is reported as 0 when nothing was found.
            var future_ = new PageMessage<EstoqueECommerceContract>(tamanhoPagina * (numeroPagina - 1) + 1, tamanhoPagina, temRegistro, data, temRegistro == 0 ? 0 : numeroPagina);
            return future_;
        }

        /// <summary>
        /// Writes the last receipt and purchase figures of one product in one branch; quantities
        /// are always written, other columns only when a usable value is given.
        /// </summary>
        public void AtualizarDadosUltimaCompra(
            string codProduto,
            string codFilial,
            double quantidadeUltimoRecebimento,
            DateTime? dataUltimoRecebimento,
            double quantidadeUltimaCompra,
            DateTime? dataUltimaCompra,
            double valorIcmsUltimaCompra,
            double precoCompra)
        {
            Stopwatch swPerformance = Stopwatch.StartNew();
            var sql = @"update itemfilest set 
                qtultrec = :quantidadeUltimoRecebimento, qtultcomp = :quantidadeUltimaCompra ";

            // Dates are written only when present and later than DateTime.MinValue; otherwise the
            // column keeps its stored value.
            if (dataUltimoRecebimento != null && dataUltimoRecebimento > DateTime.MinValue)
                sql += ", dtultrec = :dataUltimoRecebimento";

            if (dataUltimaCompra != null && dataUltimaCompra > DateTime.MinValue)
                sql += ", dtultcomp = :dataUltimaCompra";

            // A zero or negative ICMS value or purchase price leaves the existing column untouched
            // instead of overwriting it.
            if (valorIcmsUltimaCompra > 0)
                sql += ", icmultcomp = :valorIcmsUltimaCompra";

            if (precoCompra > 0)
                sql += ", precocomp  = :precoCompra";

            sql += " WHERE CODPRO = :codProduto AND filial = :codFilial";

            var query = Session.CreateSQLQuery(sql)
                 .SetAnsiString("codProduto", codProduto)
                 .SetAnsiString("codFilial", codFilial)
                 .SetDouble("quantidadeUltimoRecebimento", quantidadeUltimoRecebimento)
                 .SetDouble("quantidadeUltimaCompra", quantidadeUltimaCompra);

            // These conditions repeat the ones that built the SQL text above, so a parameter is
            // bound only when its placeholder exists; changing one set means changing the other.
            if (dataUltimoRecebimento != null && dataUltimoRecebimento > DateTime.MinValue)
                query.SetDateTime("dataUltimoRecebimento", dataUltimoRecebimento.Value);

            if (dataUltimaCompra != null && dataUltimaCompra > DateTime.MinValue)
                query.SetDateTime("dataUltimaCompra", dataUltimaCompra.Value);

            if (valorIcmsUltimaCompra > 0)
                query.SetDouble("valorIcmsUltimaCompra", valorIcmsUltimaCompra);

            if (precoCompra > 0)
                query.SetDouble("precoCompra", precoCompra);

            // Updates every row with the given product and branch; when none exists nothing is
            // written and no row is created.
            query.ExecuteUpdate();
            Session.Flush();
            // Logs the elapsed seconds of the whole update.
            LogHelper.Performance<EstoqueProdutoFilialRepository>($"MANUT-559 ==> Metodo AtualizarDadosUltimaCompra FIM gravacao - tempo={swPerformance.Elapsed.TotalSeconds}", true);
        }

        /// <summary>
        /// Makes sure the product and branch row exists, then adds the given quantities to the
        /// stored ones instead of replacing them.
        /// </summary>
        public void AtualizarEstoque(string codigoFilial, string codigoProduto, bool emTransito, double quantidade, double quantidadeReservada)
        {
            // The query returns 1 only when a row exists for the product and branch.
            var existe = Session.CreateSQLQuery(@"SELECT 1 from itemfilest (NOLOCK) where  CODPRO =:codProduto AND filial = :codFilial")
                .SetAnsiString("codProduto", codigoProduto)
                .SetAnsiString("codFilial", codigoFilial)
                .UniqueResult<int>() == 1;

            if (!existe)
            {
                // Creates the row with just its key columns so the relative update below has a row
                // to change.
                Session.CreateSQLQuery("insert into itemfilest (codpro, filial) values (:codProduto, :codFilial)")
                    .SetAnsiString("codProduto", codigoProduto)
                    .SetAnsiString("codFilial", codigoFilial)
                    .ExecuteUpdate();
                // Flushed before the update so the new row is written ahead of it.
                Session.Flush();
            }

            // Values are added to the current ones, so negative arguments lower stock: quant 10
            // with quantidade -3 becomes 7.
            var sql = "update itemfilest set quant=quant+:quantidade, qtdereserv=qtdereserv+:quantidadeReservada ";

            // For goods in transit the same quantity leaves the in-transit column as it enters
            // stock: 5 received with 8 in transit gives quant +5 and QTDETRANSITO 3.
            if (emTransito)
                sql += ", QTDETRANSITO = QTDETRANSITO-:quantidade ";
            sql += " where  CODPRO =:codProduto AND filial = :codFilial";

            Session.CreateSQLQuery(sql)
                .SetAnsiString("codProduto", codigoProduto)
                .SetAnsiString("codFilial", codigoFilial)
                .SetDouble("quantidade", quantidade)
                .SetDouble("quantidadeReservada", quantidadeReservada)
                .ExecuteUpdate();
            // Flushes the session right after the update.
            Session.Flush();
        }

        /// <summary>
        /// Adds quantidadeSomar to the reserved quantity of the stock row found by Obter; when no
        /// row exists nothing is changed and only the log lines are written.
        /// </summary>
        public void AtualizarQuantidadeReservada(string codigoProduto, string codigoFilial, double quantidadeSomar)
        {
            // Logs the inputs, then whether a row was found and the reserved quantity before and
            // after the change.
            LogHelper.Performance<EstoqueProdutoFilialRepository>($"Ficha 404951 - AtualizarQuantidadeReservada  INICIO codigoProduto= {codigoProduto} - codigoFilial={codigoFilial} - quantidadeSomar={quantidadeSomar}", true);
            var estoque = Obter(codigoProduto, codigoFilial);
            LogHelper.Performance<EstoqueProdutoFilialRepository>($"Ficha 404951 - AtualizarQuantidadeReservada  Achou ={estoque != null}", true);

            if (estoque != null)
            {
                LogHelper.Performance<EstoqueProdutoFilialRepository>($"Ficha 404951 - AtualizarQuantidadeReservada   estoque.QuantidadeReservada Antes ={estoque.QuantidadeReservada}", true);
                // A negative quantidadeSomar lowers the reservation, e.g. 12 reserved plus -4
                // gives 8.
                estoque.QuantidadeReservada += quantidadeSomar;
                // Persists the changed entity and flushes it immediately rather than waiting for
                // the transaction end.
                estoque.SaveOrUpdate();
                estoque.Flush();
                LogHelper.Performance<EstoqueProdutoFilialRepository>($"Ficha 404951 - AtualizarQuantidadeReservada   estoque.QuantidadeReservada Apos ={estoque.QuantidadeReservada} - ID = {estoque}", true);
            }
            LogHelper.Performance<EstoqueProdutoFilialRepository>("Ficha 404951 - AtualizarQuantidadeReservada  FIM", true);
        }
        /// <summary>
        /// True when at least one stock record for this product in this branch has Controlelote
        /// set; unlike VerificaProdutoControlaLote, it looks at one branch and at the mapped
        /// Controlelote flag.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public bool ProdutoTemControleDeLote(string codigoProduto, string codigoFilial)
        {
            return Session.QueryOver<EstoqueProdutoFilial>().Where(q => q.Produto.Codigo == codigoProduto &&
                                                                         q.CodigoFilial == codigoFilial &&
                                                                         q.Controlelote == true).RowCount() > 0;
        }
    }
}
