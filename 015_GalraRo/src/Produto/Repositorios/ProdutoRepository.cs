/*
 * Reads and updates product data in two ways: NHibernate queries and raw SQL over the Session that
 * RepositoryBase supplies, and calls to remote classes opened with InvokeContext on
 * FenixSession.GetCurrent(), using the class-name constants below. A remote lookup passes a lambda
 * that sets filter fields on the remote object and then calls its query method, with paging taken
 * from the caller's TamanhoPagina and NumeroPagina. Each context sits in a using block, so it is
 * disposed before the result is returned. Lists that take no input are wrapped in
 * ApplicationCache.Cachear. ObterProdutosIntegracaoWMS runs a paged product query, then more
 * queries that add EAN codes and class names to that page.
 */
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts.Produto;
using GalraRo.Domain.Orcamento.Entities.FENIX.Produto;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Produto;
using GalraRo.Entidades.Produto.Estoque;
using GalraRo.Integracao.Fenix;
using GalraRo.Produto.Contratos;
using GalraRo.Produto.Contratos.Estoque;
using GalraRo.Produto.Repositorios.Queries;
using GalraRo.Repositorios.Produto;
using GalraRo.Spring.Data.NHibernate;
using GalraRo.Venda.Contratos.Orcamento.Produto;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;
using System;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Web.Cache;

namespace GalraRo.Produto.Repositorios
{
    /// <summary>
    /// Repository for the Produto entity. The Session it inherits is used by every NHibernate and
    /// SQL method in this class, and the InvokeContext methods go to the remote side instead.
    /// </summary>
    public class ProdutoRepository : RepositoryBase<Entidades.Produto.Produto>, IProdutoRepository
    {
        /// <summary>
        /// Remote class names passed to InvokeContext. A method opens one of these classes and then
        /// queries it, so the text has to match the remote class name as it stands.
        /// </summary>
        private const string ConsultarProdutosClasse = "CtrClassConsultaProdutos";
        private const string ConsultarEstoqueClasse = "CtrClassConsultaEstoque";
        private const string ConsultarAgregadosClasse = "CtrClassConsultaAgregados";
        private const string ConsultarSimilaresClasse = "CtrClassConsultaSimilares";
        private const string ConsultarReservasProdutoClasse = "CtrClassConsultaReserva";
        private const string ConsultarClasseProdutoClasse = "CtrClassPesquisarClasseProduto";
        private const string ConsultarPedidoClienteClasse = "CtrClassConsultaOrcamentosPendentes";
        private const string ConsultarEstoqueDepositoClasse = "CtrClassConsultaEstoqueDepositos";
        private const string ConsultarSistemaTintometricoClasse = "ctrClassConsultarSistemaTintometrico";
        private const string ConsultarDisponibilidadeClasse = "ctrClassConsultaDisponibilidade";
        private const string ConsultarTextoTecnicoClasse = "CtrClassConsultaTextoTecnico";
        private const string ConsultarProdutosForaEstoqueClasse = "ctrClassConsultaServico";
        private const string ProdutoTintaClasse = "ProdutoTinta";
        private const string ConsultarTributacaoProdutoClasse = "ConsultaTributacaoProduto";

        /// <summary>
        /// Pages the aggregates of pesquisa.Codigo through the remote aggregates class. The
        /// PageMessage from ctx.List is returned unchanged, without any mapping to a contract.
        /// </summary>
        public PageMessage<ProdutoAgregado> ConsultarAgregados(FiltrosListarProdutosContract pesquisa)
        {
            using (var ctx = new InvokeContext(FenixSession.GetCurrent(), ConsultarAgregadosClasse))
            {
                var p = ctx.List<ProdutoAgregado>((o, c) => o.ConsultaAgregados(pesquisa.Codigo), pesquisa.TamanhoPagina, pesquisa.NumeroPagina);
                return p;
            }
        }

        /// <summary>
        /// Fills in and returns the same filtros object it receives, so the caller's instance is
        /// changed. Legenda receives the auxiliary color column legend, and CoresProduto receives
        /// one page of colors that match the manufacturer code and description.
        /// </summary>
        public PesquisarCorContract ConsultarCores(PesquisarCorContract filtros)
        {
            using (var ctx = new InvokeContext(FenixSession.GetCurrent(), ProdutoTintaClasse))
            {
                // The product code is set on the remote object first, so that the legend read and
                // the color search that follow both run against that product.
                ctx.Call(i => i.DefinirValor(filtros.CodigoProduto));
                filtros.Legenda = ctx.Read(i => i.ObterLegendaColunaAuxililarCor());

                var p = ctx.List<CorProduto>((o, c) => o.ConsultarCor(filtros.CodigoCorFabricante, filtros.DescricaoCor), filtros.TamanhoPagina, filtros.NumeroPagina);

                // When List returns null, CoresProduto is set to null rather than to an empty
                // page.
                filtros.CoresProduto = p?.Transform<PageMessage<CorProdutoContract>>();
                return filtros;
            }
        }

        /// <summary>
        /// Looks up a color by its code through NHibernate. It returns null when no row matches,
        /// and SingleOrDefault throws when more than one row matches.
        /// </summary>
        public CorProduto ConsultarCor(string codcor)
        {
            return Session
                .QueryOver<CorProduto>()
                .Where(x => x.Codigo == codcor)
                .SingleOrDefault();
        }

        /// <summary>
        /// The remote availability query runs inside the lambda given to ApplicationCache.Cachear,
        /// so the call is made only when the cache has to supply the value. The list does not
        /// depend on any input.
        /// </summary>
        public IList<Disponibilidade> ConsultarDisponibilidade()
        {
            return ApplicationCache.Cachear(() =>
            {
                using (var ctx = new InvokeContext(FenixSession.GetCurrent(), ConsultarDisponibilidadeClasse))
                {
                    return ctx.Execute<List<Disponibilidade>>((i, c) => i.Consultar());
                }
            });
        }

        /// <summary>
        /// Queries stock page by page through the remote stock class, with filters copied from
        /// pesquisa onto the remote object before Consultar runs.
        /// </summary>
        public PageMessage<Entidades.Produto.Estoque.Estoque> ConsultarEstoque(FiltrosConsultarEstoqueContract pesquisa)
        {
            using (var ctx = new InvokeContext(FenixSession.GetCurrent(), ConsultarEstoqueClasse))
            {
                var p = ctx.List<Entidades.Produto.Estoque.Estoque>((o, c) =>
                {
                    // The branch filter and the all-branches flag are always set. Product code and
                    // internal code are set only when they are not empty, so the remote defaults
                    // stay in place otherwise. For example, Codigo null and CodigoInterno "X" set
                    // only the branch, "X" and the flag.
                    o.cFiltroCodigoFilial = pesquisa.CodigoFilial;
                    if (!string.IsNullOrEmpty(pesquisa.Codigo))
                        o.cFiltroCodigoProduto = pesquisa.Codigo;
                    if (!string.IsNullOrEmpty(pesquisa.CodigoInterno))
                        o.cFiltroCodigoInternoProduto = pesquisa.CodigoInterno;
                    o.lRetornaTodasAsFiliais = pesquisa.RetornaTodasAsFiliais;
                    return o.Consultar();
                }, pesquisa.TamanhoPagina, pesquisa.NumeroPagina);
                return p;
            }
        }

        /// <summary>
        /// Returns the deposit stock of one product in one branch as a single number. When the list
        /// is null or empty the result is 0, so "no row" cannot be told apart from a stock of zero.
        /// </summary>
        public Double ConsultarEstoqueDeposito(String codigoProduto, String codigoFilial)
        {
            using (var c = new InvokeContext(FenixSession.GetCurrent(), ConsultarEstoqueDepositoClasse))
            {
                // Execute takes no paging arguments, so the page size (100) and page 1 are set on
                // the context before the query runs.
                c.Context.DefinirTamanhoPagina(100);
                c.Call(i => i.nNumeroDaPagina = 1);

                var listaestoque = c.Execute<List<EstoqueDeposito>>((i, contexto) => i.ConsultaEstoque(codigoProduto, codigoFilial));

                // A conusulta quando execultada retornar algo é uma lista com apenas 1 item, sendo esse item o valor do estoque.
                return listaestoque != null ? listaestoque.Count > 0 ? listaestoque[0].Quantidade : 0 : 0;
            }
        }

        /// <summary>
        /// Pages the pending customer budgets that contain the given product in the given branch,
        /// through the remote budgets class.
        /// </summary>
        public PageMessage<PedidoCliente> ConsultarPedidoCliente(PesquisaPedidoClienteContract pesquisa)
        {
            using (var ctx = new InvokeContext(FenixSession.GetCurrent(), ConsultarPedidoClienteClasse))
            {
                var p = ctx.List<PedidoCliente>((o, c) => o.ConsultaOrcamentos(pesquisa.CodigoProduto, pesquisa.CodigoFilial), pesquisa.TamanhoPagina, pesquisa.NumeroPagina);
                return p;
            }
        }

        /// <summary>
        /// Pages the reservations of pesquisa.Codigo in pesquisa.CodigoFilial through the remote
        /// reservation class.
        /// </summary>
        public PageMessage<ReservaProduto> ConsultarReservasProduto(FiltrosListarProdutosContract pesquisa)
        {
            using (var ctx = new InvokeContext(FenixSession.GetCurrent(), ConsultarReservasProdutoClasse))
            {
                var p = ctx.List<ReservaProduto>((o, c) => o.ConsultaReserva(pesquisa.Codigo, pesquisa.CodigoFilial), pesquisa.TamanhoPagina, pesquisa.NumeroPagina);
                return p;
            }
        }

        /// <summary>
        /// Pages the similar products of pesquisa.Codigo through the remote similars class, with no
        /// mapping of the result.
        /// </summary>
        public PageMessage<ProdutoSimilar> ConsultarSimilares(FiltrosListarProdutosContract pesquisa)
        {
            using (var ctx = new InvokeContext(FenixSession.GetCurrent(), ConsultarSimilaresClasse))
            {
                var p = ctx.List<ProdutoSimilar>((o, c) => o.ConsultaSimilares(pesquisa.Codigo), pesquisa.TamanhoPagina, pesquisa.NumeroPagina);
                return p;
            }
        }

        /// <summary>
        /// Returns the cached list of tinting systems. The remote query type is fixed inside the
        /// cached lambda, so every caller gets the list for that one query type.
        /// </summary>
        public IList<SistemaTintometrico> ConsultarSistemaTintometrico()
        {
            return ApplicationCache.Cachear(() =>
            {
                using (var ctx = new InvokeContext(FenixSession.GetCurrent(), ConsultarSistemaTintometricoClasse))
                {
                    // cTipoConsulta has to be set before Consultar runs, because the remote object
                    // uses it to choose what to return.
                    ctx.Call(i => i.cTipoConsulta = "3");
                    return ctx.Execute<List<SistemaTintometrico>>((i, c) => i.Consultar());
                }
            });
        }

        /// <summary>
        /// Uses the database lookup ListarImagens(string), not the remote one. It returns true when
        /// at least one image row exists for the code and false when the list is null or empty.
        /// </summary>
        public bool ExisteImagem(String codigoProduto)
        {
            var lista = ListarImagens(codigoProduto);
            return lista != null && lista.Any();
        }

        /// <summary>
        /// Builds the cached class list from PesquisarClasses, passing NumeroPagina 0 and
        /// TamanhoPagina 1. It returns the page's Entities as a list, or null when the page or its
        /// Entities is null.
        /// </summary>
        public IList<Classe> ListarClasses()
        {
            return ApplicationCache.Cachear(() =>
            {
                var pesquisa = PesquisarClasses(new PesquisaPadraoContract() { NumeroPagina = 0, TamanhoPagina = 1 });
                return pesquisa?.Entities?.ToList();
            });
        }

        /// <summary>
        /// Loads every StatusProduto row, with no filter and no caching.
        /// </summary>
        public IList<StatusProduto> ListarStatusProdutos()
        {
            return Session.QueryOver<StatusProduto>().List();
        }

        /// <summary>
        /// Chooses where images come from based on the product. produto must not be null, because
        /// its DynamicInstance is read before anything else.
        /// </summary>
        public IList<ImagemProduto> ListarImagens(Entidades.Produto.Produto produto, string codigoProduto)
        {
            // With no DynamicInstance the method falls back to the database query on
            // codigoProduto. In that case the produto argument is used only for this check.
            if (produto.DynamicInstance == null)
            {
                return this.ListarImagens(codigoProduto);
            }
            else
            {
                // The context is opened on the product's own dynamic instance instead of a
                // class-name constant, so the image links come from that remote object.
                using (var c = new InvokeContext(FenixSession.GetCurrent(), produto.DynamicInstance))
                {
                    var p = c.List<ImagemProduto>((o, x) => o.ObterListaLinkImagem(), false);
                    return p?.Entities?.ToList();
                }
            }
        }

        /// <summary>
        /// Read-uncommitted, read-only transaction. ReadOnly() on the query also keeps NHibernate
        /// from dirty-checking the loaded images.
        /// </summary>
        [global::Spring.Transaction.Interceptor.Transaction(System.Data.IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public IList<ImagemProduto> ListarImagens(String codigoProduto)
        {
            return Session.QueryOver<ImagemProduto>()
                .Where(q => q.Produto.Codigo == codigoProduto)
                .ReadOnly()
                .List<ImagemProduto>();
        }

        /// <summary>
        /// Lists every alternative reference of a product, matched through the Produto.Codigo
        /// association.
        /// </summary>
        public IList<OutrasReferencias> ListarOutrasReferencias(string codigoProduto)
        {
            return Session.QueryOver<OutrasReferencias>()
                .Where(q => q.Produto.Codigo == codigoProduto)
                .List<OutrasReferencias>();
        }

        /// <summary>
        /// Returns the code of a different product that already uses the reference, or null when
        /// none does. For example, if reference "ABC" belongs to products 00010 and 00020, a call
        /// with 00010 returns "00020". Take(1) keeps SingleOrDefault from failing when several
        /// other products share the reference.
        /// </summary>
        public string ConsultarJaExisteOutraReferencia(string referencia, string codigoProduto)
        {
            OutrasReferencias outrasReferenciasAlias = null;

            var outrasReferencias = Session.QueryOver<OutrasReferencias>(() => outrasReferenciasAlias)
                        .Where(() => outrasReferenciasAlias.Referencia == referencia)
                        .And(() => outrasReferenciasAlias.Produto.Codigo != codigoProduto)
                        .Select(Projections.Property(() => outrasReferenciasAlias.Produto.Codigo))
                        .Take(1)
                        .SingleOrDefault<string>();
            return outrasReferencias;
        }

        /// <summary>
        /// Pages products through ListarProdutosQuery. Codes shorter than five characters are first
        /// padded with leading zeros, for example "12" becomes "00012". Empty codes and codes of
        /// five or more characters are left as they are. The padding is written back into the
        /// caller's filtros.
        /// </summary>
        public virtual PageMessage<Entidades.Produto.Produto> Listar(FiltrosListarProdutosContract filtros, Type tipoDestino = null)
        {
            if (filtros.Codigo != null
                && filtros.Codigo.Length > 0
                && filtros.Codigo.Length < 5)
                filtros.Codigo = filtros.Codigo.PadLeft(5, '0');

            var query = new ListarProdutosQuery(this.Session, filtros, tipoDestino);
            PageMessage<Entidades.Produto.Produto> pagenum = query.Page();
            return pagenum;
        }

        public PageMessage<ProdutoForaEstoque> ListarProdutosForaEstoque(PesquisaProdutosForaEstoqueContract filtros)
        {
            // The remote service class takes code and description filters and a sort flag before
            // Consultar runs.
            using (var ctx = new InvokeContext(FenixSession.GetCurrent(), ConsultarProdutosForaEstoqueClasse))
            {
                var produtos = ctx.List<ProdutoForaEstoque>((o, c) =>
                {
                    o.cFiltroCodigo = filtros.Codigo;
                    o.cFiltroDescricao = filtros.Descricao;
                    // Only the exact value "DESCRICAO" sorts by description. Any other value,
                    // including null, sorts by code.
                    o.lOrdenarPeloCodigo = filtros.Ordem == "DESCRICAO" ? false : true;
                    return o.Consultar();
                }, filtros.TamanhoPagina, filtros.NumeroPagina);

                return produtos;
            }
        }

        /// <summary>
        /// Loads one product by code. It is read-only by default, so changes to it are not flushed.
        /// Pass somenteLeitura false to get an entity that the session tracks for updates.
        /// SingleOrDefault returns null when the code does not exist.
        /// </summary>
        public Entidades.Produto.Produto Obter(string codigo, bool somenteLeitura = true)
        {
            var consulta = this.Session.QueryOver<Entidades.Produto.Produto>().Where(p => p.Codigo == codigo);
            if (somenteLeitura)
                consulta.ReadOnly();
            return consulta.SingleOrDefault();
        }

        /// <summary>
        /// The product loaded here is not marked read-only, so the session tracks it.
        /// SingleOrDefault throws when two products share the reference.
        /// </summary>
        public Entidades.Produto.Produto ObterPorReferencia(string referencia)
        {
            var produto = Session
                .QueryOver<Entidades.Produto.Produto>()
                .Where(p => p.Referencia == referencia)
                .SingleOrDefault();
            return produto;
        }

        /// <summary>
        /// The remote Pesquisar takes no filter arguments, so only the paging values in pesquisa
        /// affect the result.
        /// </summary>
        public PageMessage<Classe> PesquisarClasses(PesquisaPadraoContract pesquisa)
        {
            using (var ctx = new InvokeContext(FenixSession.GetCurrent(), ConsultarClasseProdutoClasse))
            {
                var p = ctx.List<Classe>((o, c) => o.Pesquisar(), pesquisa.TamanhoPagina, pesquisa.NumeroPagina);
                return p;
            }
        }

        /// <summary>
        /// Writes the last-purchase quantity, date and ICMS value, and optionally the purchase
        /// price, straight into PRODUTOCAD with SQL. dataUltimaCompra must have a value, because
        /// .Value is read to bind it.
        /// </summary>
        [global::Spring.Transaction.Interceptor.Transaction(System.Data.IsolationLevel.ReadUncommitted)]
        public void AtualizarCamposCompra(string codigoProduto, double quantidadeUltimaCompra,
            DateTime? dataUltimaCompra, double icmUltimaCompra, double precoCompra)
        {
            var retorno = Session.CreateSQLQuery(
                "Update PRODUTOCAD Set qtultcomp = :quantidadeUltimaCompra, dtultcomp = :dataUltimaCompra, icmultcomp = :icmUltimaCompra\r\n                 WHERE CODPRO =:codigoProduto")
                .SetString("codigoProduto", codigoProduto)
                .SetDouble("quantidadeUltimaCompra", quantidadeUltimaCompra)
                .SetDateTime("dataUltimaCompra", dataUltimaCompra.Value)
                .SetDouble("icmUltimaCompra", icmUltimaCompra)
                .UniqueResult();

            // The price is written only when it is positive, so a zero or negative precoCompra
            // keeps the stored price.
            if (precoCompra > 0)
            {
                retorno = Session.CreateSQLQuery(
                    "Update PRODUTOCAD Set PRECOCOMP = :PrecoCompra WHERE CODPRO =:codigoProduto")
                    .SetString("codigoProduto", codigoProduto)
                    .SetDouble("PrecoCompra", precoCompra)
                    .UniqueResult();
            }

            // Flush sends any entity changes the session is holding before the transaction from
            // the attribute ends.
            Session.Flush();
        }

        /// <summary>
        /// Returns two values through out parameters. nomeComprador_RET is the buyer's name, or
        /// null when no buyer row matches. localFisico_RET holds every trimmed location class for
        /// the product in that branch.
        /// </summary>
        public void ObterCompradorLocalFisico(string codigoProduto,
            string codigoComprador, string codigoFilial,
            out string nomeComprador_RET, out string localFisico_RET)
        {
            nomeComprador_RET = Session.CreateSQLQuery("SELECT NOME FROM COMPRADCAD (NOLOCK) WHERE CODCOMP =:CodigoComprador")
                .SetString("CodigoComprador", codigoComprador)
                .UniqueResult<string>();

            var retorno = Session.CreateSQLQuery("SELECT rtrim(CLASLOC) FROM PRODUTOLOCALFILIAL (NOLOCK) " +
                "WHERE CODPRO = :CodigoProduto AND FILIAL = :CodigoFilial")
                .SetString("CodigoProduto", codigoProduto)
                .SetString("CodigoFilial", codigoFilial)
                .List<string>();

            // Locations are joined with ", ", so "A1" and "B2" become "A1, B2". No rows give an
            // empty string.
            localFisico_RET = string.Join(", ", retorno.ToArray());
        }

        /// <summary>
        /// Returns the highest product code, or null when there are no products. MAX runs on the
        /// string column, so the order is string order: "00100" beats "00099" when the lengths are
        /// equal, but "9" would beat "10".
        /// </summary>
        public string PesquisarUltimoCodigo()
        {
            Entidades.Produto.Produto produtoAlias = null;
            var maxCodigo = Session.QueryOver<Entidades.Produto.Produto>(() => produtoAlias)
                .Select(Projections.Max(() => produtoAlias.Codigo))
                .SingleOrDefault<string>();

            return maxCodigo;
        }

        /// <summary>
        /// Checks by product code only. It passes an empty reference with usarReferencia false, so
        /// the CODPRO branch is always the one taken.
        /// </summary>
        [global::Spring.Transaction.Interceptor.Transaction(System.Data.IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public bool ValidarProdutoExiste(string codigoProduto)
        {
            return ValidarProdutoExiste(codigoProduto, string.Empty, false);
        }

        /// <summary>
        /// Returns true when a PRODUTOCAD row matches, and false when both inputs are empty, in
        /// which case no query runs.
        /// </summary>
        public bool ValidarProdutoExiste(string codigoProduto, string referenciaProduto, bool usarReferencia)
        {
            bool retorno = false;

            string query = string.Empty;
            // The reference is searched in CODINTERNO only when usarReferencia is true and the
            // reference is not empty. Otherwise the code is searched in CODPRO, so ("00010", "",
            // true) checks CODPRO for "00010".
            if (usarReferencia && !string.IsNullOrEmpty(referenciaProduto))
            {
                query = "SELECT 1 FROM PRODUTOCAD P (NOLOCK) WHERE P.CODINTERNO = :produto";
            }
            else if (!string.IsNullOrEmpty(codigoProduto))
            {
                query = "SELECT 1 FROM PRODUTOCAD P (NOLOCK) WHERE P.CODPRO = :produto";
            }

            if (!string.IsNullOrEmpty(query))
            {
                retorno = Session.CreateSQLQuery(query)
                        .SetString("produto", usarReferencia && !string.IsNullOrEmpty(referenciaProduto) ? referenciaProduto : codigoProduto)
                        .UniqueResult<int>() == 1;
            }
            return retorno;
        }

        /// <summary>
        /// Fetches one taxation result through the remote taxation class. The product and branch
        /// filters are always set. The TPO and client filters are set only when they are greater
        /// than zero, so 0 leaves the remote default.
        /// </summary>
        public TributacaoProdutoContract ConsultarTributacao(FiltrosTributacaoProdutoContract filtros)
        {
            using (var ctx = new InvokeContext(FenixSession.GetCurrent(), ConsultarTributacaoProdutoClasse))
            {
                var tributacao = ctx.Execute<TributacaoProdutoContract>((o, c) =>
                {
                    o.cFiltroCodigoProduto = filtros.CodigoProduto;
                    o.nFiltroCodigoFilial = filtros.CodigoFilial;
                    if (filtros.CodigoTPO > 0)
                        o.nFiltroCodigoTPO = filtros.CodigoTPO;
                    if (filtros.CodigoCliente > 0)
                        o.nFiltroCodigoCliente = filtros.CodigoCliente;
                    return o.Consultar();
                });

                return tributacao;
            }
        }

        /// <summary>
        /// Returns true when at least one FORMADEPAGAR_PRODUTO row links the product, the payment
        /// form and the fixed OIDPAPEL value in the SQL.
        /// </summary>
        public Boolean ProdutoIsentoTaxaPadrao(int oidFormaDePagamento, string codigoProduto)
        {
            var qtd = Session.CreateSQLQuery("SELECT 1 FROM FORMADEPAGAR_PRODUTO (NOLOCK) WHERE CODPRO = :codigoProduto AND OIDFORMADEPAGAMENTO = :oidFormaDePagamento AND OIDPAPEL = 39578")
                             .SetString("codigoProduto", codigoProduto)
                             .SetInt32("oidFormaDePagamento", oidFormaDePagamento).List();

            return qtd.Count > 0;
        }

        /// <summary>
        /// Lists stock movements as one SQL UNION of outgoing invoice items and incoming invoice
        /// items. Optional filter fragments are appended to each half, and AliasToBean maps each
        /// row to MovimentacaoEstoqueContract.
        /// </summary>
        public IList<MovimentacaoEstoqueContract> ConsultarMovimentacoesEstoque(FiltroMovimentacaoEstoqueContract filtro)
        {
            // valida se as datas vieram sem nenhum valor
            if (filtro.filtroDataInicio == null || filtro.filtroDataFim == null)
            { return new List<MovimentacaoEstoqueContract>(); }

            string tpo = String.Empty;

            // The TPO fragment for both halves uses the same :listaTpo name, so one
            // SetParameterList call binds both.
            if (filtro.pesquisarTpo && filtro.listaTpo != null && filtro.listaTpo.Length > 0)
            {
                tpo += @"AND NFE.TPO IN (:listaTpo)";
            }

            string tpo2 = string.Empty;

            if (filtro.pesquisarTpo && filtro.listaTpo != null && filtro.listaTpo.Length > 0)
            {
                tpo2 += @"AND NFS.TPO IN (:listaTpo)";
            }

            string WrcodigoProduto = String.Empty;
            string WrcodigoProdutoSaida = String.Empty;

            // The code is trimmed and parsed as a double, then written into the SQL as a literal,
            // so " 00123 " becomes "AND ITS.CODPRO = 123". Non-numeric text throws
            // FormatException. WrcodigoProduto filters the outgoing ITS items and
            // WrcodigoProdutoSaida filters the incoming ITE items.
            if (!string.IsNullOrEmpty(filtro.codigoProduto))
            {
                var codigoProduto = double.Parse(filtro.codigoProduto.Trim().ToString());
                WrcodigoProduto += string.Format(" AND ITS.CODPRO = {0}", codigoProduto);
                WrcodigoProdutoSaida += string.Format(" AND ITE.CODPRO = {0}", codigoProduto);
            }

            string FrEntrada = String.Empty;

            // Both branch fragments use :filial, which is bound once after the query is built.
            if (!string.IsNullOrEmpty(filtro.filial))
            {
                FrEntrada += @" AND NFE.FILIAL = :filial";
            }

            string frSaida = String.Empty;
            if (!string.IsNullOrEmpty(filtro.filial))
            {
                frSaida += @" AND NFS.FILIAL = :filial";
            }

            string frDataSaida = String.Empty;
            string frDataEntrada = String.Empty;
            // Empty date strings get past the null check above but skip this block, so such a call
            // runs with no date filter at all.
            if (!string.IsNullOrEmpty(filtro.filtroDataInicio) && !string.IsNullOrEmpty(filtro.filtroDataFim))
            {
                var formato = "yyyy/MM/dd HH:mm:ss";

                DateTime dataInicial;
                // Both dates must match "yyyy/MM/dd HH:mm:ss" exactly. The start must not be
                // before the year 1900, and the end must not be before the start. Any failure
                // throws DomainLayerException.
                if (!DateTime.TryParseExact(filtro.filtroDataInicio, formato, null, System.Globalization.DateTimeStyles.None, out dataInicial))
                    throw new Core.Exceptions.DomainLayerException("Data Inicial Inválida!");

                if (dataInicial < new DateTime(1900, 1, 1))
                    throw new Core.Exceptions.DomainLayerException("Data Inicial Inválida!");

                DateTime dataFinal;
                if (!DateTime.TryParseExact(filtro.filtroDataFim, formato, null, System.Globalization.DateTimeStyles.None, out dataFinal))
                    throw new Core.Exceptions.DomainLayerException("Data Final Inválida!");

                if (dataFinal < dataInicial)
                    throw new Core.Exceptions.DomainLayerException("Data Final Inválida!");

                // Only the date part of each value is written, so any time of day in either one is
                // dropped. Outgoing invoices are filtered on emission date DTEMIS, and incoming
                // ones on arrival date DTCHEG.
                frDataSaida += @" AND NFS.DTEMIS >= '" + dataInicial.ToString("yyyy-MM-dd") + @"'";
                frDataSaida += @" AND NFS.DTEMIS <= '" + dataFinal.ToString("yyyy-MM-dd") + @"'";

                frDataEntrada += @" AND NFE.DTCHEG >= '" + dataInicial.ToString("yyyy-MM-dd") + @"'";
                frDataEntrada += @" AND NFE.DTCHEG <= '" + dataFinal.ToString("yyyy-MM-dd") + @"'";
            }

            // Both halves keep only rows with Atualiz 1, no cancel date and Est 1 or 3. ClieFor
            // holds the customer or supplier name, or origin and destination branch codes when
            // FilTransf is not empty. Incoming ValUnit is the price plus per-unit IPI,
            // substitution tax and anticipated tax (0 when missing), minus per-unit discount. For
            // example, Preco 10, Quant 2, ValorIPI 4, Valsubstri 2 and ValDesc 2 give 10+2+1+0-1 =
            // 12. UNION drops duplicate rows.
            var query = @"-- movimentação saida
                                SELECT NFS.Filial, NFS.Dtemis DataNF, NFS.NumNota NF, IIF(NFS.filtransf='',I.Nome,
                                'Filial Origem: ' + (SELECT SIGLA 
                                FROM PROVINCIA P, CIDADE C, ENDERECO E, classificacao cl, FILIALCAD f 
                                where e.rcidade = c.oid and c.rprovincia = p.oid and e.ritem = f.oid and f.FILIAL = NFS.filial and (cl.ritem = e.oid and cl.rcategoria = 1068 ))
                                 + ' - ' + 
                                 'Filial Destino: ' + (SELECT SIGLA 
                                FROM PROVINCIA P, CIDADE C, ENDERECO E, classificacao cl, FILIALCAD f 
                                where e.rcidade = c.oid and c.rprovincia = p.oid and e.ritem = f.oid and f.FILIAL = NFS.filtransf and (cl.ritem = e.oid and cl.rcategoria = 1068 ))) ClieFor,
                                  ITS.Quant Qtde,
                                  ITS.Preco ValUnit, 
                                  T.Nome TPO, NFS.Tpo CodTpo,        NFS.FilTransf  
                                FROM NFSaidacad NFS, ITNFSaicad ITS, Item I, TPO_R T  
                                WHERE NFS.Atualiz = 1 AND NFS.DtCancel IS NULL AND NFS.Est IN ('1','3')
                                " + (string.IsNullOrEmpty(frDataSaida) ? "" : frDataSaida) + @" AND NFS.CodClie = I.OID " + (string.IsNullOrEmpty(frSaida) ? "" : frSaida) + @"
                                AND         ITS.NUMORD = NFS.NUMORD " + (string.IsNullOrEmpty(WrcodigoProduto) ? "" : WrcodigoProduto) + @" AND NFS.TPO = T.HierarquiaNumero
                                " + (string.IsNullOrEmpty(tpo2) ? "" : tpo2) + @"
                                union   
                                -- movimentação entrada
                                SELECT NFE.Filial, NFE.DtCheg DataNF, NFE.NumNota NF,  IIF(NFE.filtransf='',I.Nome,
                                'Filial Origem: ' + (SELECT SIGLA 
                                FROM PROVINCIA P, CIDADE C, ENDERECO E, classificacao cl, FILIALCAD f 
                                where e.rcidade = c.oid and c.rprovincia = p.oid and e.ritem = f.oid and f.FILIAL = NFE.filial and (cl.ritem = e.oid and cl.rcategoria = 1068 ))
                                 + ' - ' + 
                                 'Filial Destino: ' + (SELECT SIGLA 
                                FROM PROVINCIA P, CIDADE C, ENDERECO E, classificacao cl, FILIALCAD f 
                                where e.rcidade = c.oid and c.rprovincia = p.oid and e.ritem = f.oid and f.FILIAL = NFE.filtransf and (cl.ritem = e.oid and cl.rcategoria = 1068 ))) ClieFor, 
                                ITE.Quant Qtde,  
                                (ITE.Preco + (ITE.ValorIPI/ITE.Quant)+(ITE.Valsubstri/ITE.Quant) +   ISNULL(((select valtribantecipada from itnfentcomplemento where numord = ite.numord and item = ite.item)/ite.quant),0) -   (ITE.ValDesc/ITE.Quant)) ValUnit,
                                T.Nome TPO, NFE.TPO CodTPO, NFE.FilTransf    
                                FROM NFEntracad NFE, ITNFEntcad ITE, Item I, TPO_R T    
                                WHERE NFE.Atualiz = 1 AND NFE.DTCancel IS NULL AND NFE.Est IN ('1','3')       
                                  " + (string.IsNullOrEmpty(frDataEntrada) ? "" : frDataEntrada) + @" AND NFE.CodFor = I.OID " + (string.IsNullOrEmpty(FrEntrada) ? "" : FrEntrada) + @"
                                 AND ITE.NUMORD = NFE.NUMORD " + (string.IsNullOrEmpty(WrcodigoProdutoSaida) ? "" : WrcodigoProdutoSaida) + @" AND NFE.TPO = T.HierarquiaNumero
                                " + (string.IsNullOrEmpty(tpo) ? "" : tpo);

            IQuery retorno = Session.CreateSQLQuery(query);

            // The filial parameter is bound only when the branch fragments were added, so a query
            // without :filial gets no parameter.
            if (!string.IsNullOrEmpty(FrEntrada))
                retorno.SetString("filial", filtro.filial);

            if (!string.IsNullOrEmpty(tpo))
                retorno.SetParameterList("listaTpo", filtro.listaTpo);

            // AliasToBean matches column aliases such as DataNF, NF, ClieFor, Qtde and ValUnit to
            // properties of MovimentacaoEstoqueContract with the same names.
            retorno.SetResultTransformer(Transformers.AliasToBean(typeof(MovimentacaoEstoqueContract)));
            var ret = retorno.List<MovimentacaoEstoqueContract>();

            // When the query returns no rows, a new empty List is returned in place of the
            // NHibernate result.
            if (ret.Count == 0)
            {
                return new List<MovimentacaoEstoqueContract>();
            }

            return ret;
        }

        /// <summary>
        /// Returns the product's EAN-like codes. The internal code comes first with ORDEM 0,
        /// followed by each reference ordered by its ID. A code is kept only when dbo.valida_ean
        /// returns 1. UNION ALL keeps duplicates, so a reference equal to the internal code appears
        /// twice.
        /// </summary>
        public IList<string> ObterListaCodigoEanProduto(string codigoProduto)
        {
            var retorno = Session.CreateSQLQuery(@"SELECT T1.CODINTERNO 
            FROM (SELECT P.CODINTERNO, 0 AS ORDEM FROM PRODUTOCAD P (NOLOCK) WHERE P.CODPRO = :CodigoProduto AND dbo.valida_ean(P.CODINTERNO) = 1 
                UNION ALL 
                SELECT R.REFERENCIA, R.ID AS ORDEM FROM PRODREFCAD R (NOLOCK) WHERE R.CODPRO = :CodigoProduto AND dbo.valida_ean(R.REFERENCIA) = 1) AS T1 
            ORDER BY T1.ORDEM")
                .SetString("CodigoProduto", codigoProduto)
                .List<string>();
            return retorno;
        }

        /// <summary>
        /// Pages the products sent to the WMS integration. It then adds their EAN references and
        /// the names of their group and subgroup classes, taken from prefixes of the class code.
        /// </summary>
        public PageMessage<ProdutoIntegracaoWMSContract> ObterProdutosIntegracaoWMS(DateTime? atualizadoPartirDe, DateTime? atualizadoAte, int[] disponibilidade, string estuturaClasseProduto, int tamanhoPagina, int numeroPagina)
        {
            Entidades.Produto.Produto produtoAlias = null;
            Classe classe1Alias = null;
            Pessoa pessoaAlias = null;
            OutrasReferencias outrasRefAlias = null;

            // estuturaClasseProduto must not be null. The group is the first segment. The subgroup
            // is the first two segments joined, but only when there are more than two segments. So
            // "01.02.03" gives "01" and "0102", while "01.02" gives "01" for both.
            var estruturaClasse = estuturaClasseProduto.Split('.');
            var grupo = estruturaClasse[0];
            var subgrupo = estruturaClasse.Count() > 2 ? $"{estruturaClasse[0]}{estruturaClasse[1]}" : estruturaClasse[0];

            // JoinAlias makes inner joins, so products without a supplier or class are left out.
            var queryClasses = Session.QueryOver<Entidades.Produto.Produto>(() => produtoAlias)
                .JoinAlias(() => produtoAlias.Fornecedor, () => pessoaAlias)
                .JoinAlias(() => produtoAlias.Classe, () => classe1Alias);

            if (atualizadoPartirDe.HasValue)
                queryClasses.Where(() => produtoAlias.DataUltimaAlteracaoCadastro >= atualizadoPartirDe);

            if (atualizadoAte.HasValue)
                queryClasses.Where(() => produtoAlias.DataUltimaAlteracaoCadastro <= atualizadoAte);

            // The availability filter applies when the array is not empty and is not a single
            // value of 7 or less. {3} adds no filter, while {9} and {3,5} filter with IsIn.
            if (disponibilidade?.Count() > 0 && (disponibilidade.Count() != 1 || disponibilidade[0] > 7))
                queryClasses.Where(() => produtoAlias.Disponibilidade.IsIn(disponibilidade));

            // Only products with at least one alternative reference whose EAN is not null and not
            // blank after trimming are returned.
            queryClasses.WithSubquery.WhereExists(QueryOver.Of<OutrasReferencias>(() => outrasRefAlias)
                .Where(() => outrasRefAlias.Produto.Codigo == produtoAlias.Codigo)
                .Where(Restrictions.Not(Restrictions.IsNull("outrasRefAlias.CodigoBarraEAN")))
                .Where(Restrictions.Not(Restrictions.Eq(Projections.SqlFunction("trim", NHibernateUtil.String, Projections.Property(() => outrasRefAlias.CodigoBarraEAN)), "")))
                .Select(Projections.Property(() => outrasRefAlias.Produto.Codigo)));

            // Ordering by code gives each page number the same set of products from call to call.
            queryClasses.OrderBy(() => produtoAlias.Codigo).Asc();

            var produtos = queryClasses.Page(new PageMessage()
            {
                ActualPage = numeroPagina,
                PageSize = tamanhoPagina
            });

            var result = produtos?.Transform<PageMessage<ProdutoIntegracaoWMSContract>>();

            // result is read without a null check, so the Page call is expected to return a page.
            if (result.Entities.HasItems())
            {
                // A second query loads the non-blank EAN references for the codes on this page
                // only. Each product then receives the Referencia values of its own references.
                var codigosProduto = result.Entities.Select(x => x.CodigoProduto).ToArray();

                var codEansProduto = Session.QueryOver<OutrasReferencias>()
                    .WhereRestrictionOn(x => x.Produto.Codigo).IsIn(codigosProduto)
                    .Where(Restrictions.Not(Restrictions.IsNull("CodigoBarraEAN")))
                    .Where(Restrictions.Not(Restrictions.Eq(Projections.SqlFunction("trim", NHibernateUtil.String, Projections.Property<OutrasReferencias>(x => x.CodigoBarraEAN)), "")))
                    .List();

                var codEansList = new System.Collections.Generic.List<OutrasReferenciasContract>();

                foreach (var c in codEansProduto)
                {
                    codEansList.Add(c.Transform<OutrasReferenciasContract>());
                }

                foreach (var produto in result.Entities)
                {
                    produto.CodigoDeBarraEAN = codEansList.Where(x => x.CodigoProduto == produto.CodigoProduto).Select(x => x.Referencia).ToList();
                }

                // For each distinct class code, the prefixes of subgroup length and group length
                // are collected once each. Class "010203", with group "01" and subgroup "0102",
                // adds "0102" and "01".
                var codClasses = produtos.Entities.Select(x => x.Classe.Codigo).Distinct().ToList();

                var codClasesToFind = new System.Collections.Generic.List<string>();

                foreach (var codCla in codClasses)
                {
                    if (!codClasesToFind.Contains(codCla.Substring(0, subgrupo.Length)))
                        codClasesToFind.Add(codCla.Substring(0, subgrupo.Length));

                    if (!codClasesToFind.Contains(codCla.Substring(0, grupo.Length)))
                        codClasesToFind.Add(codCla.Substring(0, grupo.Length));
                }

                // A single query loads every class whose code is one of the collected prefixes,
                // instead of one query per product.
                var classesPromocao = Session.QueryOver<Classe>()
                    .WhereRestrictionOn(x => x.Codigo).IsIn(codClasesToFind.ToArray())
                    .List();

                // Each entity is matched to its contract by product code. Stored class codes are
                // trimmed before they are compared with the prefixes, and a name stays null when
                // no class matches.
                foreach (var produto in produtos.Entities)
                {
                    var prod = result.Entities.First(x => x.CodigoProduto == produto.Codigo);
                    prod.NomeClasseProdutoGrupo = classesPromocao.Where(x => x.Codigo.Trim() == produto.Classe.Codigo.Substring(0, grupo.Length)).Select(x => x.Descricao).FirstOrDefault();
                    prod.NomeClasseProdutoSubGrupo = classesPromocao.Where(x => x.Codigo.Trim() == produto.Classe.Codigo.Substring(0, subgrupo.Length)).Select(x => x.Descricao).FirstOrDefault();
                }
            }

            return result;
        }
    }
}
