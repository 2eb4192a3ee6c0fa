/*
 * Reads and updates product data through two routes: NHibernate queries on the inherited Session,
 * and remote Fenix components reached through InvokeContext2. Each Fenix call follows the same
 * path. It opens a context for the current user, creates a component instance from one of the
 * class-name constants, sets any filter properties on that handle, and then invokes a method. That
 * method returns either a PageMessage or a JSON string that is deserialized into entities. Filter
 * properties must be set on the handle before the query method runs. Each `using` disposes the
 * context when the method returns, so no handle is reused between calls.
 */
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Core.Logging;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts.Produto;
using GalraRo.Domain.Orcamento.Entities.FENIX.Produto;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Produto;
using GalraRo.Entidades.Produto.Estoque;
using GalraRo.Infrastructure.CC.Core;
using GalraRo.Infrastructure.CC.Core.FunctionalUtils;
using GalraRo.Produto.Repositorios.Queries;
using GalraRo.Integracao.Fenix;
using GalraRo.Produto.Contratos;
using GalraRo.Produto.Contratos.Estoque;
using GalraRo.Repositorios.Produto;
using GalraRo.Spring.Data.NHibernate;
using GalraRo.Venda.Contratos.Orcamento.Produto;
using GalraRo.Web.Cache;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;
using Spring.Transaction.Interceptor;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using IsolationLevel = System.Data.IsolationLevel;

namespace GalraRo.Produto.Repositorios
{
    /// <summary>
    /// Implements IProdutoRepository on top of RepositoryBase, whose Session serves every database
    /// query here. Listar is virtual, so a subclass can replace the product listing while keeping
    /// the rest.
    /// </summary>
    internal class ProdutoRepositoryFenixWrapper : RepositoryBase<Entidades.Produto.Produto>, IProdutoRepository
    {
        /// <summary>
        /// These are Fenix component class names passed to CreateSessionInstance; the string
        /// decides which remote component a new handle points at.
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
        /// Sends only pesquisa.Codigo as a positional argument to ConsultaAgregados; paging comes
        /// from TamanhoPagina and NumeroPagina, and other filter fields on the contract are
        /// ignored.
        /// </summary>
        public PageMessage<ProdutoAgregado> ConsultarAgregados(FiltrosListarProdutosContract pesquisa)
        {
            // A fresh context per call; it is disposed once the result is returned, so the
            // PageMessage must not depend on the handle afterwards.
            using (var ctx = Integracao.Fenix.InvokeContext2.GetForCurrentUser())
            {
                var handle = ctx.CreateSessionInstance(ConsultarAgregadosClasse);
                var result =
                    ctx.CallInstanceMethodGetPageMessage<ProdutoAgregado>(handle, "ConsultaAgregados", new object[] { pesquisa.Codigo },
                        null, pesquisa.TamanhoPagina, pesquisa.NumeroPagina);

                return result;
            }
        }

        /// <summary>
        /// SingleOrDefault yields null when no color has this code, and NHibernate throws if more
        /// than one row matches.
        /// </summary>
        public CorProduto ConsultarCor(string codcor)
        {
            var query = Session.QueryOver<CorProduto>()
                .Where(x => x.Codigo == codcor);

            var CorProdutoCompleta = query.SingleOrDefault();
            return CorProdutoCompleta;
        }

        /// <summary>
        /// Filters travel as properties on the component handle rather than as method arguments, so
        /// every SetProperty must precede the Consultar call below.
        /// </summary>
        public PageMessage<Entidades.Produto.Estoque.Estoque> ConsultarEstoque(FiltrosConsultarEstoqueContract pesquisa)
        {
            using (var ctx = Integracao.Fenix.InvokeContext2.GetForCurrentUser())
            {
                var handle = ctx.CreateSessionInstance(ConsultarEstoqueClasse);
                // The branch code is always sent, even when empty, unlike the two product filters
                // that follow.
                ctx.SetProperty(handle, "cFiltroCodigoFilial", pesquisa.CodigoFilial);
                // Empty or null product codes are not sent at all, leaving the component's own
                // default for that property in place.
                if (!string.IsNullOrEmpty(pesquisa.Codigo))
                {
                    ctx.SetProperty(handle, "cFiltroCodigoProduto", pesquisa.Codigo);
                }

                if (!string.IsNullOrEmpty(pesquisa.CodigoInterno))
                {
                    ctx.SetProperty(handle, "cFiltroCodigoInternoProduto", pesquisa.CodigoInterno);
                }

                // Always set, so the caller's flag decides every time whether all branches come
                // back or only the filtered one.
                ctx.SetProperty(handle, "lRetornaTodasAsFiliais", pesquisa.RetornaTodasAsFiliais);

                // No positional arguments; the component reads the properties set above, and the
                // page size and number drive paging.
                var result = ctx.CallInstanceMethodGetPageMessage<Entidades.Produto.Estoque.Estoque>(handle, "Consultar", null, null, pesquisa.TamanhoPagina, pesquisa.NumeroPagina);
                return result;
            }
        }

        /// <summary>
        /// Returns the quantity of the first stock entry the component reports for this product and
        /// branch, as a double.
        /// </summary>
        public double ConsultarEstoqueDeposito(string codigoProduto, string codigoFilial)
        {
            using (var ctx = InvokeContext2.GetForCurrentUser())
            {
                //*Chamada ao componente Fenix*//
                //Cria o objeto do componente
                Guid handle = ctx.CreateSessionInstance(ConsultarEstoqueDepositoClasse);
                //Chama o objeto do componente
                var r = ctx.CallInstanceMethod<string>(handle, "ConsultaEstoque"
                    , new object[] { codigoProduto, codigoFilial });

                //*Processa o resultado de retorno, fazendo o mapeamento//
                var mer = r?.ObterValor().Pipe(DeserializeJson.Deserialize<List<Entidades.Produto.Estoque.Estoque>>);

                // Traced cases: a reply listing quantities 5 and 3 returns 5. A null reply leaves
                // mer null, so `mer?.Count > 0` is false and the result is 0. An empty list also
                // gives 0.
                return mer?.Count>0 ? (double)mer[0].Quantidade : 0;
            }
        }

        /// <summary>
        /// Product code and branch code are the two positional arguments of ConsultaOrcamentos, in
        /// that order.
        /// </summary>
        public PageMessage<PedidoCliente> ConsultarPedidoCliente(PesquisaPedidoClienteContract pesquisa)
        {
            using (var ctx = Integracao.Fenix.InvokeContext2.GetForCurrentUser())
            {
                var handle = ctx.CreateSessionInstance(ConsultarPedidoClienteClasse);
                var result =
                    ctx.CallInstanceMethodGetPageMessage<PedidoCliente>(handle, "ConsultaOrcamentos",
                       new object[] { pesquisa.CodigoProduto, pesquisa.CodigoFilial }, null, pesquisa.TamanhoPagina, pesquisa.NumeroPagina);
                return result;
            }
        }

        /// <summary>
        /// Reuses FiltrosListarProdutosContract but reads only Codigo, CodigoFilial and the paging
        /// fields.
        /// </summary>
        public PageMessage<ReservaProduto> ConsultarReservasProduto(FiltrosListarProdutosContract pesquisa)
        {
            using (var ctx = Integracao.Fenix.InvokeContext2.GetForCurrentUser())
            {
                var handle = ctx.CreateSessionInstance(ConsultarReservasProdutoClasse);
                var result =
                    ctx.CallInstanceMethodGetPageMessage<ReservaProduto>(handle, "ConsultaReserva", new object[] { pesquisa.Codigo,
                      pesquisa.CodigoFilial }, null, pesquisa.TamanhoPagina, pesquisa.NumeroPagina);
                return result;
            }
        }

        /// <summary>
        /// Like ConsultarAgregados: one positional argument, the product code, plus paging.
        /// </summary>
        public PageMessage<ProdutoSimilar> ConsultarSimilares(FiltrosListarProdutosContract pesquisa)
        {
            using (var ctx = Integracao.Fenix.InvokeContext2.GetForCurrentUser())
            {
                var handle = ctx.CreateSessionInstance(ConsultarSimilaresClasse);
                var result =
                    ctx.CallInstanceMethodGetPageMessage<ProdutoSimilar>(handle, "ConsultaSimilares", new object[] { pesquisa.Codigo },
                        null, pesquisa.TamanhoPagina, pesquisa.NumeroPagina);
                return result;
            }
        }

        /// <summary>
        /// Uses the database overload of ListarImagens, not the Fenix one, so it reflects only rows
        /// in the ImagemProduto mapping.
        /// </summary>
        public bool ExisteImagem(string codigoProduto)
        {
            var imagens = ListarImagens(codigoProduto);

            // Null and empty lists both count as "no image".
            return imagens != null && imagens.Any();
        }

        /// <summary>
        /// The loader passed to ApplicationCache.Cachear asks PesquisarClasses for page 0 with size
        /// 1. The null-conditionals turn a missing result or missing Entities into a null list
        /// instead of an exception.
        /// </summary>
        public IList<Classe> ListarClasses()
        {
            return ApplicationCache.Cachear(() =>
                PesquisarClasses(new PesquisaPadraoContract {NumeroPagina = 0, TamanhoPagina = 1})?.Entities?.ToList()
            );
        }

        /// <summary>
        /// Loads every status row with no filter or ordering.
        /// </summary>
        public IList<StatusProduto> ListarStatusProdutos()
        {
            var query = Session.QueryOver<StatusProduto>();

            return query.List();
        }

        /// <summary>
        /// Chooses the source of images. When the product has no DynamicInstance, it falls back to
        /// the database query by code. Otherwise it calls ObterListaLinkImagem on that existing
        /// instance, without CreateSessionInstance. produto itself must not be null, because
        /// DynamicInstance is read first.
        /// </summary>
        public IList<ImagemProduto> ListarImagens(Entidades.Produto.Produto produto, string codigoProduto)
        {
            if (produto.DynamicInstance==null)
                return ListarImagens(codigoProduto);

            using (var ctx = Integracao.Fenix.InvokeContext2.GetForCurrentUser())
            {
                // Returns null when the component answers with no page or no Entities.
                var ret = ctx.CallInstanceMethodGetPageMessage<ImagemProduto>(produto.DynamicInstance, "ObterListaLinkImagem")?.Entities?.ToList();

                return ret;
            }

        }

        /// <summary>
        /// Runs in a read-uncommitted, read-only transaction. ReadOnly on the query keeps the
        /// loaded entities out of NHibernate dirty checking, so they are never written back.
        /// </summary>
        [TransactionAttribute(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public IList<ImagemProduto> ListarImagens(string codigoProduto)
        {
            var query = Session.QueryOver<ImagemProduto>().Where(q => q.Produto.Codigo == codigoProduto).ReadOnly();

            return query.List();
        }

        /// <summary>
        /// All alternative references of one product, matched through the Produto association's
        /// code.
        /// </summary>
        public IList<OutrasReferencias> ListarOutrasReferencias(string codigoProduto)
        {
            var query = Session.QueryOver<OutrasReferencias>().Where(q => q.Produto.Codigo == codigoProduto);

            return query.List();
        }

        /// <summary>
        /// Looks for another product already using the same reference. It returns that product's
        /// code, or null when only codigoProduto, or nobody, has it.
        /// </summary>
        public string ConsultarJaExisteOutraReferencia(string referencia, string codigoProduto)
        {
            OutrasReferencias outrasReferenciasAlias = null;

            var querys = Session.QueryOver<OutrasReferencias>(()=>outrasReferenciasAlias)
                .Where(() => outrasReferenciasAlias.Referencia == referencia)
                .Where(() => outrasReferenciasAlias.Produto.Codigo != codigoProduto)
                .Select(Projections.Property(() => outrasReferenciasAlias.Produto.Codigo));

            // Take(1) limits the result to one row, so SingleOrDefault does not throw when several
            // other products share the reference.
            return querys.Take(1).SingleOrDefault<string>();
        }

        /// <summary>
        /// Delegates filtering and paging to ListarProdutosQuery; tipoDestino is passed through
        /// unchanged.
        /// </summary>
        public virtual PageMessage<Entidades.Produto.Produto> Listar(FiltrosListarProdutosContract filtros,
            Type tipoDestino = null)
        {
            // Left-pads short codes to five digits, so "12" becomes "00012". Empty codes and codes
            // of five or more characters are left as given. The padding is written back into
            // filtros, so the caller sees the changed code.
            if (filtros.Codigo != null && filtros.Codigo.Length > 0 && filtros.Codigo.Length < 5)
                filtros.Codigo = filtros.Codigo.PadLeft(5, '0');    

            var queryProdutos = new ListarProdutosQuery(Session, filtros, tipoDestino);
            return queryProdutos.Page();
        }

        /// <summary>
        /// Lists products through the Fenix component named by ConsultarProdutosForaEstoqueClasse;
        /// all filters go in as handle properties before Consultar.
        /// </summary>
        public PageMessage<ProdutoForaEstoque> ListarProdutosForaEstoque(
            PesquisaProdutosForaEstoqueContract filtros)
        {
            using (var ctx = Integracao.Fenix.InvokeContext2.GetForCurrentUser())
            {
                var handle = ctx.CreateSessionInstance(ConsultarProdutosForaEstoqueClasse);

                // Code and description are set even when null or empty.
                ctx.SetProperty(handle, "cFiltroCodigo", filtros.Codigo);
                ctx.SetProperty(handle, "cFiltroDescricao", filtros.Descricao);
                // Orders by code unless Ordem is exactly "DESCRICAO". For example, null, "CODIGO"
                // or "descricao" all give true, that is, ordering by code.
                ctx.SetProperty(handle, "lOrdenarPeloCodigo", filtros.Ordem == "DESCRICAO" ? false : true);

                var result =
                    ctx.CallInstanceMethodGetPageMessage<ProdutoForaEstoque>(handle, "Consultar", null, null, filtros.TamanhoPagina, filtros.NumeroPagina);
                return result;
            }
        }

        /// <summary>
        /// By default the product is loaded read-only. Passing false returns a tracked entity,
        /// whose changes NHibernate writes on the next flush.
        /// </summary>
        public Entidades.Produto.Produto Obter(string codigo, bool somenteLeitura = true)
        {
            var query = Session.QueryOver<Entidades.Produto.Produto>()
                .Where(p => p.Codigo == codigo);

            if (somenteLeitura)
                query.ReadOnly();

            // Null when no product has the code; NHibernate throws if more than one does.
            return query.SingleOrDefault();
        }

        /// <summary>
        /// Not marked read-only, so the returned entity is tracked. SingleOrDefault throws if the
        /// reference is shared by several products.
        /// </summary>
        public Entidades.Produto.Produto ObterPorReferencia(string referencia)
        {
            var query = Session.QueryOver<Entidades.Produto.Produto>()
                .Where(p => p.Referencia == referencia);

            return query.SingleOrDefault();
        }

        /// <summary>
        /// No positional arguments; only the paging fields of the contract reach the component.
        /// </summary>
        public PageMessage<Classe> PesquisarClasses(PesquisaPadraoContract pesquisa)
        {
            using (var ctx = Integracao.Fenix.InvokeContext2.GetForCurrentUser())
            {
                var handle = ctx.CreateSessionInstance(ConsultarClasseProdutoClasse);
                var result = ctx.CallInstanceMethodGetPageMessage<Classe>(handle, "Pesquisar", null, null, pesquisa.TamanhoPagina,
                    pesquisa.NumeroPagina);
                return result;
            }
        }

        /// <summary>
        /// Runs two raw UPDATEs on PRODUTOCAD. dataUltimaCompra must have a value, since `.Value`
        /// throws InvalidOperationException on null.
        /// </summary>
        [TransactionAttribute(IsolationLevel.ReadUncommitted)]
        public void AtualizarCamposCompra(string codigoProduto, double quantidadeUltimaCompra,
            DateTime? dataUltimaCompra, double icmUltimaCompra, double precoCompra)
        {
            var resultUpdate = Session.CreateSQLQuery(
                @"Update PRODUTOCAD Set qtultcomp = :quantidadeUltimaCompra, dtultcomp = :dataUltimaCompra, icmultcomp = :icmUltimaCompra
                 WHERE CODPRO =:codigoProduto")
                .SetString("codigoProduto", codigoProduto)
                .SetDouble("quantidadeUltimaCompra", quantidadeUltimaCompra)
                .SetDateTime("dataUltimaCompra", dataUltimaCompra.Value)
                .SetDouble("icmUltimaCompra", icmUltimaCompra)
                .UniqueResult();

            // The purchase price is only overwritten when positive; zero or negative values leave
            // PRECOCOMP as it was.
            if (precoCompra > 0)
            {
                resultUpdate = Session.CreateSQLQuery(
                    @"Update PRODUTOCAD Set PRECOCOMP = :PrecoCompra WHERE CODPRO =:codigoProduto")
                    .SetString("codigoProduto", codigoProduto)                    
                    .SetDouble("PrecoCompra", precoCompra)
                    .UniqueResult();
            }

            // Flush writes any other pending entity changes in this session inside the same
            // transaction; the native UPDATEs above have already executed.
            Session.Flush();

        }

        /// <summary>
        /// Returns two values through out parameters: the buyer's name, or null when the buyer code
        /// has no row, and the product's physical locations in the branch.
        /// </summary>
        public void ObterCompradorLocalFisico(string codigoProduto, string codigoComprador, 
            string codigoFilial, out string nomeComprador_RET, out string localFisico_RET)
        {
            nomeComprador_RET = Session.CreateSQLQuery(
                @"SELECT NOME FROM COMPRADCAD (NOLOCK) WHERE CODCOMP =:CodigoComprador")
                .SetString("CodigoComprador", codigoComprador)
                .UniqueResult<string>();

            // There can be several location rows per product and branch. Each is right-trimmed in
            // SQL before joining.
            var localFisico = Session.CreateSQLQuery(
                @"SELECT rtrim(CLASLOC) FROM PRODUTOLOCALFILIAL (NOLOCK) WHERE CODPRO = :CodigoProduto AND FILIAL = :CodigoFilial")
                .SetString("CodigoProduto", codigoProduto)
                .SetString("CodigoFilial", codigoFilial)
                .List<string>();

            // Rows "A1" and "B2" give "A1, B2"; no rows give an empty string.
            localFisico_RET = string.Join(", ", localFisico.ToArray());
        }

        /// <summary>
        /// Takes MAX over the Codigo property through a projection; the result is null when there
        /// are no products.
        /// </summary>
        public string PesquisarUltimoCodigo()
        {
            Entidades.Produto.Produto produto = null;

            var max = Session.QueryOver<Entidades.Produto.Produto>(() => produto).Select(
                Projections.Max(() => produto.Codigo)).SingleOrDefault<string>();

            return max;
        }

        /// <summary>
        /// Checks by product code only: the reference is empty and usarReferencia is false.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public bool ValidarProdutoExiste(string codigoProduto)
        {
            return ValidarProdutoExiste(codigoProduto, string.Empty, false);
        }

        /// <summary>
        /// Chooses the lookup. If usarReferencia is set and the reference is non-empty, it matches
        /// CODINTERNO against the reference. Otherwise, if the code is non-empty, it matches
        /// CODPRO. If neither applies, it returns false without querying.
        /// </summary>
        public bool ValidarProdutoExiste(string codigoProduto, string referenciaProduto, bool usarReferencia)
        {
            bool existe = false;
            var Query = string.Empty;

            if (usarReferencia && !string.IsNullOrEmpty(referenciaProduto))
            {
                // Example: usarReferencia true and referenciaProduto "789" gives this query, bound
                // to "789", whatever codigoProduto holds.
                Query = "SELECT 1 FROM PRODUTOCAD P (NOLOCK) WHERE P.CODINTERNO = :produto";
            }
            else if (!string.IsNullOrEmpty(codigoProduto))
            {
                Query = "SELECT 1 FROM PRODUTOCAD P (NOLOCK) WHERE P.CODPRO = :produto";
            }

            if (!string.IsNullOrEmpty(Query))
            {
                // The bound value follows the query chosen above: the reference for the
                // internal-code lookup, otherwise the product code.
                existe = Session.CreateSQLQuery(Query)
                .SetString("produto", usarReferencia && !string.IsNullOrEmpty(referenciaProduto) ? referenciaProduto : codigoProduto)
                .UniqueResult<int>() == 1;
            }

            // Also false when the query finds no row.
            return existe;
        }

        /// <summary>
        /// Queries product taxation through the Fenix component and deserializes its JSON reply
        /// into a TributacaoProdutoContract.
        /// </summary>
        public TributacaoProdutoContract ConsultarTributacao(
            FiltrosTributacaoProdutoContract filtros)
        {
            using (var ctx = Integracao.Fenix.InvokeContext2.GetForCurrentUser())
            {
                var handle = ctx.CreateSessionInstance(ConsultarTributacaoProdutoClasse);
                //Set filtros
                ctx.SetProperty(handle, "cFiltroCodigoProduto", filtros.CodigoProduto);
                // Product and branch are always sent. The TPO and client filters below are only
                // sent when greater than zero, so 0 means "no filter" for them.
                ctx.SetProperty(handle, "nFiltroCodigoFilial", filtros.CodigoFilial);
                if(filtros.CodigoTPO> 0)
                    ctx.SetProperty(handle, "nFiltroCodigoTPO", filtros.CodigoTPO);
                if (filtros.CodigoCliente > 0)
                    ctx.SetProperty(handle, "nFiltroCodigoCliente", filtros.CodigoCliente);

                // The component returns a JSON string; ObterValor extracts it and Pipe hands it to
                // the deserializer.
                return ctx.CallInstanceMethod<string>(handle, "Consultar")
                    .ObterValor().Pipe(DeserializeJson.Deserialize<TributacaoProdutoContract>);
            }
        }

        /// <summary>
        /// True when at least one FORMADEPAGAR_PRODUTO row links this product and payment form
        /// under the fixed OIDPAPEL in the SQL.
        /// </summary>
        public bool ProdutoIsentoTaxaPadrao(int oidFormaDePagamento, string codigoProduto)
        {
            // The stopwatch times only the query, and the elapsed time is written as a debug
            // message after it.
            var stw = new Stopwatch();
            stw.Start();

            const string strQry = @"SELECT 1 FROM FORMADEPAGAR_PRODUTO (NOLOCK) WHERE CODPRO = :codigoProduto AND OIDFORMADEPAGAMENTO = :oidFormaDePagamento AND OIDPAPEL = 39578";//FIXO - NAO EXISTE NO CC.IDENTIDADE

            var isencao = Session.CreateSQLQuery(strQry)
                .SetString("codigoProduto", codigoProduto)
                .SetInt32("oidFormaDePagamento", oidFormaDePagamento)
                .List().Count > 0;

            stw.Stop();
            var oLogg = new LogMU("ProdutoIsentoTaxaPadrao");
            oLogg.Debug(stw.ElapsedMilliseconds.GetHumanReadableTime());
            return isencao;
        }

        /// <summary>
        /// Builds one SQL text that unions outbound invoices (NFSaidacad) with inbound ones
        /// (NFEntracad). Each optional filter is an SQL fragment that stays empty when its input is
        /// missing. A null start or end date returns an empty list before any SQL runs.
        /// </summary>
        public IList<MovimentacaoEstoqueContract> ConsultarMovimentacoesEstoque(FiltroMovimentacaoEstoqueContract filtro)
        {
            if (filtro.filtroDataInicio == null || filtro.filtroDataFim == null)
                return new List<MovimentacaoEstoqueContract>();

            var filtroTpo = string.Empty;
            // The TPO filter needs both pesquisarTpo and a non-empty list. The same parameter name
            // is used in both halves, so a single SetParameterList binds both.
            if (filtro.pesquisarTpo && filtro.listaTpo != null && filtro.listaTpo.Length > 0)
            {
                filtroTpo += "AND NFE.TPO IN (:listaTpo)";
            }

            var filtroTpoExp = string.Empty;
            if (filtro.pesquisarTpo && filtro.listaTpo != null && filtro.listaTpo.Length > 0)
            {
                filtroTpoExp += "AND NFS.TPO IN (:listaTpo)";
            }

            var filtroProduto = string.Empty;
            var filtroProdutoExp = string.Empty;
            if (!string.IsNullOrEmpty(filtro.codigoProduto))
            {
                // The product code is parsed as a number and written into the SQL text, not bound:
                // " 00123 " becomes "AND ITE.CODPRO = 123". Non-numeric text throws
                // FormatException.
                var itProduto = double.Parse(filtro.codigoProduto.Trim().ToString());
                filtroProduto += string.Format(" AND ITE.CODPRO = {0}", itProduto);
                filtroProdutoExp += string.Format(" AND ITS.CODPRO = {0}", itProduto);
            }

            var filtroFilial = string.Empty;
            // Branch filters use the bound :filial parameter in both halves.
            if (!string.IsNullOrEmpty(filtro.filial))
            {
                filtroFilial += " AND NFE.FILIAL = :filial";
            }

            var filtroFilialExp = string.Empty;
            if (!string.IsNullOrEmpty(filtro.filial))
            {
                filtroFilialExp += " AND NFS.FILIAL = :filial";
            }

            var filtroDataExp = string.Empty;
            var filtroDataBai = string.Empty;
            // Empty, non-null dates skip the date filter and return movements for any date.
            // Non-empty dates must match "yyyy/MM/dd HH:mm:ss" exactly.
            if (!string.IsNullOrEmpty(filtro.filtroDataInicio) &&
                !string.IsNullOrEmpty(filtro.filtroDataFim))
            {
                const string formato = "yyyy/MM/dd HH:mm:ss";
                DateTime dtInicial;
                if (!DateTime.TryParseExact(filtro.filtroDataInicio, formato, null, System.Globalization.DateTimeStyles.None, out dtInicial))
                    throw new DomainLayerException("Data Inicial Inválida!");

                // Start dates before 1900 are rejected. The end date must not be earlier than the
                // start date.
                if (dtInicial < new DateTime(1900, 1, 1))
                    throw new DomainLayerException("Data Inicial Inválida!");

                DateTime dtFinal;
                if (!DateTime.TryParseExact(filtro.filtroDataFim, formato, null, System.Globalization.DateTimeStyles.None, out dtFinal))
                    throw new DomainLayerException("Data Final Inválida!");

                if (dtFinal < dtInicial)
                    throw new DomainLayerException("Data Final Inválida!");

                // Only the date part reaches SQL, as 'yyyy-MM-dd'; the parsed time of day is
                // dropped. Outbound rows filter on issue date, inbound rows on arrival date.
                filtroDataExp += " AND NFS.DTEMIS >= '" + dtInicial.ToString("yyyy-MM-dd") + "'";
                filtroDataExp += " AND NFS.DTEMIS <= '" + dtFinal.ToString("yyyy-MM-dd") + "'";

                filtroDataBai += " AND NFE.DTCHEG >= '" + dtInicial.ToString("yyyy-MM-dd") + "'";
                filtroDataBai += " AND NFE.DTCHEG <= '" + dtFinal.ToString("yyyy-MM-dd") + "'";
            }

            //SIGLA das filiais origem e destino
            const string selectFilialOrigem = @"SELECT SIGLA 
                                FROM PROVINCIA P, CIDADE C, ENDERECO E, classificacao cl, FILIALCAD f 
                                where e.rcidade = c.oid and c.rprovincia = p.oid and e.ritem = f.oid and f.FILIAL = {0} and (cl.ritem = e.oid and cl.rcategoria = 1068 )";

            // Uses placeholder {1} where the origin query uses {0}. When string.Format fills both,
            // origin reads the row's branch column and destination its transfer-branch column.
            const string selectFilialDestino = @"SELECT SIGLA 
                                FROM PROVINCIA P, CIDADE C, ENDERECO E, classificacao cl, FILIALCAD f 
                                where e.rcidade = c.oid and c.rprovincia = p.oid and e.ritem = f.oid and f.FILIAL = {1} and (cl.ritem = e.oid and cl.rcategoria = 1068 )";

            // The combined text becomes part of the IIF expression in the SELECT. When the row's
            // filtransf is empty, ClieFor is the client or supplier name from Item. Otherwise it
            // reads "Filial Origem: X - Filial Destino: Y", using each branch's SIGLA.
            const string txtCaseFilialOrigemEDestino = @"'Filial Origem: ' + (" + selectFilialOrigem + @")
                                 + ' - ' + 
                                 'Filial Destino: ' + (" + selectFilialDestino + ")";

            // The inbound unit value adds per-unit IPI, tax substitution and anticipated tax (0
            // when no complement row), minus per-unit discount. For example, Preco 10, ValorIPI 4,
            // Quant 2, Valsubstri 0, ValDesc 2 gives 10 + 2 + 0 + 0 - 1 = 11. UNION, not UNION
            // ALL, drops identical rows across and within the halves.
            var strQry = @"-- movimentação saida
                                SELECT NFS.Filial, NFS.Dtemis DataNF, NFS.NumNota NF, IIF(NFS.filtransf='',I.Nome,
                                " + string.Format(txtCaseFilialOrigemEDestino, "NFS.filial", "NFS.filtransf") +
                                      @") ClieFor,
                                  ITS.Quant Qtde,
                                  ITS.Preco ValUnit, 
                                  T.Nome TPO, NFS.Tpo CodTpo,        NFS.FilTransf  
                                FROM NFSaidacad NFS, ITNFSaicad ITS, Item I, TPO_R T  
                                WHERE NFS.Atualiz = 1 AND NFS.DtCancel IS NULL AND NFS.Est IN ('1','3')
                                " + (string.IsNullOrEmpty(filtroDataExp) ? "" : filtroDataExp) + @" AND NFS.CodClie = I.OID " +
                                      (string.IsNullOrEmpty(filtroFilialExp) ? "" : filtroFilialExp) + @"
                                AND         ITS.NUMORD = NFS.NUMORD " +
                                      (string.IsNullOrEmpty(filtroProdutoExp) ? "" : filtroProdutoExp) +
                                      @" AND NFS.TPO = T.HierarquiaNumero
                                " + (string.IsNullOrEmpty(filtroTpoExp) ? "" : filtroTpoExp) + @"
                                union   
                                -- movimentação entrada
                                SELECT NFE.Filial, NFE.DtCheg DataNF, NFE.NumNota NF,  IIF(NFE.filtransf='',I.Nome,
                                " + string.Format(txtCaseFilialOrigemEDestino, "NFE.filial", "NFE.filtransf") +
                                      @") ClieFor, 
                                ITE.Quant Qtde,  
                                (ITE.Preco + (ITE.ValorIPI/ITE.Quant)+(ITE.Valsubstri/ITE.Quant) +   ISNULL(((select valtribantecipada from itnfentcomplemento where numord = ite.numord and item = ite.item)/ite.quant),0) -   (ITE.ValDesc/ITE.Quant)) ValUnit,
                                T.Nome TPO, NFE.TPO CodTPO, NFE.FilTransf    
                                FROM NFEntracad NFE, ITNFEntcad ITE, Item I, TPO_R T    
                                WHERE NFE.Atualiz = 1 AND NFE.DTCancel IS NULL AND NFE.Est IN ('1','3')       
                                  " + (string.IsNullOrEmpty(filtroDataBai) ? "" : filtroDataBai) +
                                      " AND NFE.CodFor = I.OID " +
                                      (string.IsNullOrEmpty(filtroFilial) ? "" : filtroFilial) +
                                      @"
                                 AND ITE.NUMORD = NFE.NUMORD " +
                                      (string.IsNullOrEmpty(filtroProduto) ? "" : filtroProduto) +
                                      @" AND NFE.TPO = T.HierarquiaNumero
                                " + (string.IsNullOrEmpty(filtroTpo) ? "" : filtroTpo);

            // The column names come from the first SELECT of the union, and AliasToBean matches
            // them to MovimentacaoEstoqueContract properties by name.
            var query = Session.CreateSQLQuery(strQry);
            // Parameters are bound only when their fragment was added. Binding a name absent from
            // the SQL text would make NHibernate fail.
            if (!string.IsNullOrEmpty(filtroTpo))
                query.SetParameterList("listaTpo", filtro.listaTpo);
            if (!string.IsNullOrEmpty(filtroFilial))
                query.SetString("filial", filtro.filial);
            query.SetResultTransformer(Transformers.AliasToBean(typeof(MovimentacaoEstoqueContract)));
            var r = query.List<MovimentacaoEstoqueContract>();

            // Returns a fresh empty list instead of the query's own empty result.
            if (r.Count == 0)
            {
                return new List<MovimentacaoEstoqueContract>();
            }

            return r;
        }

        /// <summary>
        /// Lists a product's valid EAN codes, as accepted by dbo.valida_ean. The internal code
        /// comes first (ORDEM 0), followed by alternative references ordered by their ID. UNION ALL
        /// keeps duplicates. string.Format has no arguments here, so the text passes through
        /// unchanged.
        /// </summary>
        public IList<string> ObterListaCodigoEanProduto(string codigoProduto)
        {
            var query = Session.CreateSQLQuery(
                string.Format(@"SELECT T1.CODINTERNO 
            FROM (SELECT P.CODINTERNO, 0 AS ORDEM FROM PRODUTOCAD P (NOLOCK) WHERE P.CODPRO = :CodigoProduto AND dbo.valida_ean(P.CODINTERNO) = 1 
                UNION ALL 
                SELECT R.REFERENCIA, R.ID AS ORDEM FROM PRODREFCAD R (NOLOCK) WHERE R.CODPRO = :CodigoProduto AND dbo.valida_ean(R.REFERENCIA) = 1) AS T1 
            ORDER BY T1.ORDEM"));

            query.SetString("CodigoProduto", codigoProduto);

            var result = query.List<string>();

            return result;
        }

        /// <summary>
        /// Pages products for WMS integration, then enriches each page item with its EAN list and
        /// group and subgroup class names.
        /// </summary>
        public PageMessage<ProdutoIntegracaoWMSContract> ObterProdutosIntegracaoWMS(DateTime? atualizadoPartirDe, DateTime? atualizadoAte, int[] disponibilidade, string estuturaClasseProduto, int tamanhoPagina, int numeroPagina)
        {
            // Derives class-code prefixes. For "01.02.03", grupo is "01" and subGrupo "0102". For
            // "01.02", which has only two segments, subGrupo falls back to "01". Only the lengths
            // of these strings are used later. A null argument throws.
            var grupo = estuturaClasseProduto.Split('.')[0];
            var subGrupo = estuturaClasseProduto.Split('.').Count() > 2 ? (estuturaClasseProduto.Split('.')[0] + estuturaClasseProduto.Split('.')[1]) : estuturaClasseProduto.Split('.')[0];

            Entidades.Produto.Produto produtoAlias = null;
            Entidades.Comum.Pessoa pessoaAlias = null;
            Classe classe1Alias = null;
            OutrasReferencias outrasRefAlias = null;

            // JoinAlias makes inner joins, so products without a supplier or a class are excluded.
            var query = Session.QueryOver(() => produtoAlias)
                .JoinAlias(() => produtoAlias.Fornecedor, () => pessoaAlias)
                .JoinAlias(() => produtoAlias.Classe, () => classe1Alias);

            if (atualizadoPartirDe.HasValue)
                query.Where(() => produtoAlias.DataUltimaAlteracaoCadastro >= atualizadoPartirDe);

            if (atualizadoAte.HasValue)
                query.Where(() => produtoAlias.DataUltimaAlteracaoCadastro <= atualizadoAte);


            // Traced cases: null or empty applies no filter. [7] or any single value up to 7
            // applies no filter. [8] filters on 8. [2, 7] filters on both values.
            if ((disponibilidade?.Count() ?? 0) > 0 && (disponibilidade.Count() != 1 || disponibilidade[0] > 7)) //7 TODOS
                query.Where(() => produtoAlias.Disponibilidade.IsIn(disponibilidade));

            // Keeps only products with at least one alternative reference whose EAN is not null
            // and not blank after trim. The string "outrasRefAlias.CodigoBarraEAN" depends on the
            // alias variable keeping that name.
            query.WithSubquery
            .WhereExists(QueryOver.Of<OutrasReferencias>(() => outrasRefAlias)
            .Where(() => outrasRefAlias.Produto.Codigo == produtoAlias.Codigo)
            .Where(Restrictions.Not(Restrictions.IsNull("outrasRefAlias.CodigoBarraEAN")))
            .Where(Restrictions.Not(Restrictions.Eq(
                Projections.SqlFunction("trim", NHibernateUtil.String, Projections.Property(() => outrasRefAlias.CodigoBarraEAN)),
                ""
            )))
            .Select(Projections.Property(() => outrasRefAlias.Produto.Codigo))
            );

            // A fixed order by code keeps page boundaries consistent between requests.
            query.OrderBy(() => produtoAlias.Codigo).Asc();
                
            var result = query.Page<Entidades.Produto.Produto>(new PageMessage()
            {
                ActualPage = numeroPagina,
                PageSize = tamanhoPagina
            });

            // Converts the entity page into contracts; the enrichment below runs only when that
            // page has items.
            PageMessage <ProdutoIntegracaoWMSContract> ret = result?.Transform<PageMessage<ProdutoIntegracaoWMSContract>>();
            if (ret?.Entities?.HasItems()??false)
            {
                // Codes on the current page only, so the EAN query below is limited to these
                // products.
                var codigoProdutosPage = ret.Entities.Select(x => x.CodigoProduto).ToArray();

                //CODIGOS DE BARRA
                var outrasReferenciasList = Session.QueryOver<OutrasReferencias>()
                .WhereRestrictionOn(x => x.Produto.Codigo).IsIn(codigoProdutosPage)
                .Where(Restrictions.Not(Restrictions.IsNull("CodigoBarraEAN")))
                .Where(Restrictions.Not(Restrictions.Eq(
                Projections.SqlFunction("trim", NHibernateUtil.String, Projections.Property<OutrasReferencias>(x=>x.CodigoBarraEAN)), ""
            )))
                .List();

                // Each product receives the Referencia values of its references whose EAN field is
                // filled, or an empty list.
                List<OutrasReferenciasContract> outrasReferenciasContractsList = new List<OutrasReferenciasContract>();
                foreach(var outRef in outrasReferenciasList)
                {
                    outrasReferenciasContractsList.Add(outRef.Transform<OutrasReferenciasContract>());
                }

                foreach (var produto in ret.Entities)
                {
                    produto.CodigoDeBarraEAN = outrasReferenciasContractsList.Where(x => x.CodigoProduto == produto.CodigoProduto).Select(x=>x.Referencia).ToList();
                }

                //CLASSE
                var codigosClasse = result.Entities.Select(x => x.Classe.Codigo).Distinct().ToList();
                // Collects the grupo-length and subGrupo-length prefixes of each class code
                // without repeats. Class "010203" with grupo "01" and subGrupo "0102" adds "0102"
                // and "01". A class code shorter than a prefix length makes Substring throw.
                List<string> apropriateClasse = new List<string>();
                string[] returnList = new string[] { };

                foreach (var cod in codigosClasse)
                {
                    if (!apropriateClasse.Contains(cod.Substring(0, subGrupo.Length)))
                    {
                        apropriateClasse.Add(cod.Substring(0, subGrupo.Length));
                    }

                    if (!apropriateClasse.Contains(cod.Substring(0, grupo.Length)))
                    {
                        apropriateClasse.Add(cod.Substring(0, grupo.Length));
                    }
                }

                // One query loads every needed group and subgroup class by the collected prefixes.
                var classes = Session.QueryOver<Classe>()
                .WhereRestrictionOn(x => x.Codigo).IsIn(apropriateClasse.ToArray())
                .List();

                // Pairs each entity with its contract by product code; First throws if a contract
                // is missing.
                foreach (var produto in result.Entities)
                {
                    var dto = ret.Entities.First(x=>x.CodigoProduto == produto.Codigo);
                    // Stored class codes are trimmed before comparison; when no class matches, the
                    // name stays null.
                    dto.NomeClasseProdutoGrupo = classes.Where(x=>x.Codigo.Trim() == produto.Classe.Codigo.Substring(0, grupo.Length)).Select(x=>x.Descricao).FirstOrDefault();
                    dto.NomeClasseProdutoSubGrupo = classes.Where(x=>x.Codigo.Trim() == produto.Classe.Codigo.Substring(0, subGrupo.Length)).Select(x=>x.Descricao).FirstOrDefault();
                }
            }




            return ret;
        }



        /// <summary>
        /// Fills and returns the same filtros object. DefinirValor must run first on this handle,
        /// because the legend and the color search that follow use the product set there.
        /// </summary>
        public PesquisarCorContract ConsultarCores(PesquisarCorContract filtros)
        {
            using (var ctx = Integracao.Fenix.InvokeContext2.GetForCurrentUser())
            {
                var handle = ctx.CreateSessionInstance(ProdutoTintaClasse);
                ctx.CallInstanceMethod<object>(handle, "DefinirValor", new object[] { filtros.CodigoProduto });
                filtros.Legenda = ctx.CallInstanceMethod<string>(handle, "ObterLegendaColunaAuxililarCor");
                var result = ctx.CallInstanceMethodGetPageMessage<CorProduto>(handle, "ConsultarCor", 
                    new object[] { filtros.CodigoCorFabricante, filtros.DescricaoCor }, null, 
                    filtros.TamanhoPagina, filtros.NumeroPagina);

                // The color page is converted to contracts; it is null when the component returns
                // no page.
                filtros.CoresProduto = result?.Transform<PageMessage<CorProdutoContract>>();
                return filtros;
            }
        }


        /// <summary>
        /// The Fenix query runs inside the lambda given to ApplicationCache.Cachear, which decides
        /// when it runs and what is returned.
        /// </summary>
        public IList<SistemaTintometrico> ConsultarSistemaTintometrico()
        {
            return ApplicationCache.Cachear(() =>
            {
                using (var ctx = Integracao.Fenix.InvokeContext2.GetForCurrentUser())
                {
                    var handle = ctx.CreateSessionInstance(ConsultarSistemaTintometricoClasse);
                    //Ativar filtro somente ativos
                    ctx.SetProperty(handle, "cTipoConsulta", "3");

                    // The JSON reply is deserialized into a list of SistemaTintometrico.
                    return ctx.CallInstanceMethod<string>(handle, "Consultar")
                        .ObterValor().Pipe(DeserializeJson.Deserialize<List<SistemaTintometrico>>);
                }
            });
        }

        /// <summary>
        /// Same pattern as ConsultarSistemaTintometrico, but it sets no filter property before
        /// calling Consultar.
        /// </summary>
        public IList<Disponibilidade> ConsultarDisponibilidade()
        {
            return ApplicationCache.Cachear(() =>
            {
                using (var ctx = Integracao.Fenix.InvokeContext2.GetForCurrentUser())
                {
                    var handle = ctx.CreateSessionInstance(ConsultarDisponibilidadeClasse);

                    return ctx.CallInstanceMethod<string>(handle, "Consultar")
                        .ObterValor().Pipe(DeserializeJson.Deserialize<IList<Disponibilidade>>);
                }
            });
        }

    }
}
