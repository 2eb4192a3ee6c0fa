/*
 * Runs a paged product search for the logged-in user, built as an NHibernate QueryOver from a
 * filter contract and returned through a transformer into Produto or a caller-chosen type. Page is
 * the entry point. It loads the user and branch, saves the search to history, adds left joins,
 * then calls AddWhere, AddOrder and AddProjections in turn, and executes the page. Several filters
 * and projections switch on system parameters and user permissions. The user field is set only in
 * Page, so the Add methods need Page to run first. The alias fields never hold data and exist only
 * to name tables inside lambda expressions.
 */
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Comum;
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Data.NHibernate.Queries;
using GalraRo.Data.Pagging;
using GalraRo.Data.NHibernate.Transform;
using GalraRo.Domain.Orcamento.Entidades.NH.Produto;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Produto;
using GalraRo.Entidades.Produto.Estoque;
using GalraRo.Entidades.Produto.Preco;
using GalraRo.Entidades.Seguranca;
using GalraRo.Produto.Contratos;
using GalraRo.Repositorios.Empresa;
using GalraRo.Repositorios.Produto;
using GalraRo.Repositorios.Seguranca;
using GalraRo.Security;
using GalraRo.Spring.Data;
using GalraRo.Spring.Data.NHibernate;
using Newtonsoft.Json;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;
using NHibernate.Type;

namespace GalraRo.Produto.Repositorios.Queries
{
    /// <summary>
    /// Query, Alias and Session are not declared here and come from PageQueryBase. Every Add method
    /// mutates the same Query instance that Page finally executes.
    /// </summary>
    public class ListarProdutosQuery : PageQueryBase<Entidades.Produto.Produto>
    {
        /// <summary>
        /// Holds the code of the user's priority branch, or of the user's own branch when there is
        /// no priority branch. It is assigned in Page.
        /// </summary>
        private string _codigoFilial;

        /// <summary>
        /// Holds the logged-in user, assigned at the start of Page. AddWhere and AddProjections
        /// read FiliaisAutorizadas and permissions from it, so calling them before Page would
        /// dereference null.
        /// </summary>
        private Usuario _usuario;

        /// <summary>
        /// This is the caller's filter object and it is changed in place. The constructor may pad
        /// Codigo, Page sets OidUsuario, and GravarHistorico overwrites IdentificadorOrcamento.
        /// </summary>
        public FiltrosListarProdutosContract Filtros { get; }

        /// <summary>
        /// Sets the type handed to DeepTransformer for each result row. When it is null, Page falls
        /// back to Produto.
        /// </summary>
        public Type TipoDestino { get; }

        /// <summary>
        /// These alias fields stay null. QueryOver reads their names from the lambda expressions to
        /// build SQL aliases. The three EstoqueProdutoFilial-based aliases each need a distinct
        /// field so their subqueries get separate table aliases.
        /// </summary>
        private ProdutoAreaVenda _areaVendaAlias = null;
        private Classe _classeAlias = null;
        private Categoria _disponibilidadeAlias = null;
        private EstoqueProdutoFilial _estoqueCDAlias = null;
        private EstoqueProdutoFilial _estoqueFilialAlias = null;
        private EstoqueProdutoFilial _estoqueOutrasFiliaisAlias = null;
        private Entidades.Fornecedor.Fornecedor _fornecedorAlias = null;
        private Oferta _ofertaAlias = null;
        private OfertaFilial _ofertaFilialAlias = null;
        /// <summary>
        /// Used only as the WithAlias target, so projected columns are labelled with Produto
        /// property names for the result transformer.
        /// </summary>
        private Entidades.Produto.Produto _produto = null;
        private EstoqueProdutoFilial _produtoEmTransitoAlias = null;
        private ProdutoPromocao _produtoPromocaoAlias = null;
        private Promocao _promocaoAlias = null;
        private EstoqueProdutoFilial _quantidadeMinimaVendaFilialAlias = null;
        private Entidades.Produto.SistemaTintometrico _sistemaTintometrico = null;
        private ProdutoAgregado _produtoAgregadoAlias = null;

        /// <summary>
        /// A null filtros would throw here, because Codigo is read before anything else.
        /// </summary>
        public ListarProdutosQuery(ISession session, FiltrosListarProdutosContract filtros, Type tipoDestino = null) 
            : base(session)
        {
            // Left-pads short codes with zeros to five characters, so "123" becomes "00123" and
            // matches the exact comparison in AddWhere. Empty codes and codes of five or more
            // characters are left unchanged.
            if (filtros.Codigo != null && filtros.Codigo.Length > 0 && filtros.Codigo.Length < 5)
                filtros.Codigo = filtros.Codigo.PadLeft(5, '0');

            Filtros = filtros;
            TipoDestino = tipoDestino;
        }

        /// <summary>
        /// Builds and runs the whole query. A second call on the same instance would add the joins
        /// and restrictions again onto the same Query.
        /// </summary>
        public override PageMessage<Entidades.Produto.Produto> Page()
        {
            // The user must be resolved first, because GravarHistorico, AddWhere and
            // AddProjections all depend on it.
            _usuario = DomainBase<Usuario, IUsuarioRepository, GalraRo.Regras.Seguranca.IUsuarioRules>.Repository.ObterUsuarioLogado();
            
            var filialPrioritariaUsuario = DomainBaseNoRules<FilialOrcamento, IFilialOrcamentoRepository>.Repository.ObterFilialPrioritariaUsuario(_usuario);
            // If ObterFilialPrioritariaUsuario returns null, the branch code comes from
            // _usuario.Filial, which must then be non-null.
            _codigoFilial = filialPrioritariaUsuario?.Codigo ?? _usuario.Filial.Codigo;

            // Searches that list the components of a given product, where CodigoProdutoComAgregado
            // is set, are not written to history and do not get OidUsuario stamped.
            if (string.IsNullOrWhiteSpace(Filtros.CodigoProdutoComAgregado))
            {
                Filtros.OidUsuario = _usuario.Codigo;

                GravarHistorico(Filtros);
            }
            
            // Left joins keep products that lack a supplier, availability, tint system or class,
            // with those columns coming back null. AddOrder (CLASSE) and AddProjections depend on
            // these aliases existing before they run.
            Query.Left.JoinAlias(() => Alias.Fornecedor, () => _fornecedorAlias)
                .Left.JoinAlias(() => Alias.Disponibilidade, () => _disponibilidadeAlias)
                .Left.JoinAlias(() => Alias.SistemaTintometrico, () => _sistemaTintometrico)
               .Left.JoinAlias(() => Alias.Classe, () => _classeAlias);

            // Restrictions, ordering and projections are all added before the transformer is set
            // and the page is run.
            AddWhere();
            AddOrder();
            AddProjections();
            // DeepTransformer receives every projected alias, including the dotted ones, and
            // builds TipoDestino instances. Without TipoDestino it builds Produto instances.
            Query = Query.TransformUsing(new DeepTransformer(TipoDestino ?? typeof(Entidades.Produto.Produto)));

            var pgTam = Filtros.TamanhoPagina;
            var pgNum = Filtros.NumeroPagina;

            // Any markup bound overrides the requested paging with page 1 of 100 rows. For
            // example, a request for page 3 with 20 rows and MarkupFinal set fetches rows 1–100
            // instead.
            if (Filtros != null && (Filtros.MarkupInicial.HasValue || Filtros.MarkupFinal.HasValue))
            {
                pgTam = 100;
                pgNum = 1;
            }

            // Executes the query using the chosen page number and size.
            var result = Query.Page(new PageMessage
            {
                ActualPage = pgNum,
                PageSize = pgTam
            });

            // An empty page is reported as RegisterNotFoundException rather than returned, so
            // callers must handle the exception for searches with no hits.
            if (!result.HasEntities)
                throw new Core.Exceptions.RegisterNotFoundException();

            return result;
        }

        /// <summary>
        /// Adds at most one ascending sort, chosen by Filtros.Ordem. Unknown or null values leave
        /// the order up to the database.
        /// </summary>
        protected override void AddOrder()
        {
            switch (Filtros.Ordem)
            {
                case "ALFABETICA":
                    // This follows the same parameter AddWhere uses for the description filter, so
                    // sorting and matching use the same description column.
                    if (Entidades.Comum.Parametro.Igual("UTILIZAR_DESCRICAO_LONGA_PRODUTOS", "S", false))
                        Query = Query.OrderBy(() => Alias.DescricaoLonga).Asc;
                    else
                        Query = Query.OrderBy(() => Alias.Descricao).Asc;
                    break;
                case "CODIGO":
                    // Picks the first non-empty value of CHAVE_MOVIMENTACAO_ORCAMENTO, then
                    // CHAVEMOVIMFL, then CHAVEMOVIM. For example, if the first is empty and
                    // CHAVEMOVIMFL is "R", products are ordered by Referencia.
                    var chaveMovim = !string.IsNullOrEmpty(Entidades.Comum.Parametro.Obter("CHAVE_MOVIMENTACAO_ORCAMENTO"))
                        ? Entidades.Comum.Parametro.Obter("CHAVE_MOVIMENTACAO_ORCAMENTO")
                        : !string.IsNullOrEmpty(Entidades.Comum.Parametro.Obter("CHAVEMOVIMFL"))
                            ? Entidades.Comum.Parametro.Obter("CHAVEMOVIMFL")
                            : Entidades.Comum.Parametro.Obter("CHAVEMOVIM");

                    // Only "R" sorts by reference. "C", any other value and null all sort by code.
                    switch (chaveMovim)
                    {
                        case "R":
                            Query = Query.OrderBy(() => Alias.Referencia).Asc;
                            break;
                        case "C":
                            Query = Query.OrderBy(() => Alias.Codigo).Asc;
                            break;
                        default:
                            Query = Query.OrderBy(() => Alias.Codigo).Asc;
                            break;
                    }

                    break;
                case "CLASSE":
                        // Depends on the Classe left join added in Page. Products without a class
                        // get a null sort key.
                        Query = Query.OrderBy(() => _classeAlias.Codigo).Asc;
                    break;
                case "CODIGOFABRICANTE":
                        Query = Query.OrderBy(() => Alias.CodigoFabricante).Asc;

                    break;
                // A null or unrecognised Ordem adds no ORDER BY clause.
                default:
                    break;
            }
        }

        /// <summary>
        /// Builds the SELECT list inside one SelectList lambda. Optional subquery columns are
        /// appended to the builder according to filters, parameters and permissions. Each column's
        /// alias must match a property name on the target type.
        /// </summary>
        protected override void AddProjections()
        {
            Query
                .SelectList(s =>
                {
                    // Columns from joined entities use literal dotted alias strings rather than
                    // WithAlias. Renaming a property on Fornecedor, Categoria, Classe or
                    // SistemaTintometrico will not update these strings.
                    var a = s.Select(() => Alias.Codigo).WithAlias(() => _produto.Codigo)
                    .Select(() => Alias.Referencia).WithAlias(() => _produto.Referencia)
                    .Select(() => Alias.Descricao).WithAlias(() => _produto.Descricao)
                    .Select(() => Alias.Unidade1).WithAlias(() => _produto.Unidade1)
                    .Select(() => Alias.Unidade2).WithAlias(() => _produto.Unidade2)
                    .Select(() => Alias.Modelo).WithAlias(() => _produto.Modelo)
                    .Select(() => Alias.Status).WithAlias(() => _produto.Status)
                    .Select(() => Alias.Status2).WithAlias(() => _produto.Status2)
                    .Select(() => Alias.Status3).WithAlias(() => _produto.Status3)
                    .Select(() => Alias.Status4).WithAlias(() => _produto.Status4)
                    .Select(() => Alias.Status5).WithAlias(() => _produto.Status5)
                    .Select(() => Alias.PrecoCompra).WithAlias(() => _produto.PrecoCompra)
                    .Select(() => Alias.FatorConversao).WithAlias(() => _produto.FatorConversao)
                    .Select(() => Alias.ComissaoVenda).WithAlias(() => _produto.ComissaoVenda)
                    .Select(() => Alias.ExisteImagem).WithAlias(() => _produto.ExisteImagem)
                    .Select(Projections.Property(() => _fornecedorAlias.Codigo)).As("Fornecedor.Codigo")
                    .Select(Projections.Property(() => _fornecedorAlias.Nome)).As("Fornecedor.Nome")
                    .Select(Projections.Property(() => _fornecedorAlias.CnpjCpf)).As("Fornecedor.CnpjCpf")
                    .Select(Projections.Property(() => _disponibilidadeAlias.Codigo)).As("Disponibilidade.Codigo")
                    .Select(Projections.Property(() => _disponibilidadeAlias.Nome)).As("Disponibilidade.Nome")
                    .Select(Projections.Property(() => _disponibilidadeAlias.NomeInterno)).As("Disponibilidade.NomeInterno")
                    .Select(Projections.Property(() => _classeAlias.Codigo)).As("Classe.Codigo")
                    .Select(Projections.Property(() => _classeAlias.Descricao)).As("Classe.Descricao")
                    .Select(Projections.Property(() => _sistemaTintometrico.Codigo)).As("SistemaTintometrico.Codigo")
                    .Select(() => Alias.CodigoFabricante).WithAlias(() => _produto.CodigoFabricante)
                    .Select(() => Alias.TaxaFinanceiraEspecial).WithAlias(() => _produto.TaxaFinanceiraEspecial)
                    .Select(() => Alias.TipoComponente).WithAlias(() => _produto.TipoComponente)
                    .Select(() => Alias.DescricaoLonga).WithAlias(() => _produto.DescricaoLonga)
                    .Select(() => Alias.TextoTecnico).WithAlias(() => _produto.TextoTecnico)
                    .Select(() => Alias.DigitoVerificador).WithAlias(() => _produto.DigitoVerificador)
                    .Select(() => Alias.CodigoMensagem).WithAlias(() => _produto.CodigoMensagem)
                    .Select(() => Alias.DataCadastro).WithAlias(() => _produto.DataCadastro)
                    .Select(() => Alias.PesoLiquido).WithAlias(() => _produto.PesoLiquido)
                    .Select(() => Alias.ClassificacaoFiscal).WithAlias(() => _produto.ClassificacaoFiscal)
                    .Select(() => Alias.AliquotaICMS).WithAlias(() => _produto.AliquotaICMS)
                    .Select(() => Alias.FlagEtiqueta).WithAlias(() => _produto.FlagEtiqueta)
                    .Select(() => Alias.TextoNotaFiscal).WithAlias(() => _produto.TextoNotaFiscal)
                    .Select(() => Alias.BloqueiaProduto).WithAlias(() => _produto.BloqueiaProduto)
                    .Select(() => Alias.CodigoNCM).WithAlias(() => _produto.CodigoNCM)
                    .Select(() => Alias.CodigoCEST).WithAlias(() => _produto.CodigoCEST)
                    .Select(() => Alias.TipoEntrega).WithAlias(() => _produto.TipoEntrega)
                    .Select(() => Alias.VendaSemQuantidadeDisponivel).WithAlias(() => _produto.VendaSemQuantidadeDisponivel)
                    .Select(() => Alias.Origem).WithAlias(() => _produto.Origem)
                    .Select(() => Alias.CodigoNatureza).WithAlias(() => _produto.CodigoNatureza)
                    .Select(() => Alias.Tipo).WithAlias(() => _produto.Tipo)
                    .Select(() => Alias.Serie).WithAlias(() => _produto.Serie)
                    .Select(() => Alias.ControleLote).WithAlias(() => _produto.ControleLote)
                    .Select(() => Alias.PaisOrigem).WithAlias(() => _produto.PaisOrigem)
                    .Select(() => Alias.CodigoBarrasEmbalagem).WithAlias(() => _produto.CodigoBarrasEmbalagem)
                    .Select(() => Alias.QuantidadeEmbalagem).WithAlias(() => _produto.QuantidadeEmbalagem)
                    .Select(() => Alias.QuantidadeVolume).WithAlias(() => _produto.QuantidadeVolume)
                    .Select(() => Alias.Observacao).WithAlias(() => _produto.Observacao)
                    .Select(() => Alias.MarkupMinimoVenda).WithAlias(() => _produto.MarkupMinimoVenda)
                    .Select(() => Alias.DescontoFabricante).WithAlias(() => _produto.DescontoFabricante)
                    .Select(() => Alias.ImprimirVolumeNotaFiscal).WithAlias(() => _produto.ImprimirVolumeNotaFiscal)
                    .Select(() => Alias.Volume).WithAlias(() => _produto.Volume)
                    .Select(() => Alias.BloquearEncomenda).WithAlias(() => _produto.BloquearEncomenda)
                    .Select(() => Alias.BloquearPesagem).WithAlias(() => _produto.BloquearPesagem)
                    .Select(() => Alias.PrazoEntrega).WithAlias(() => _produto.PrazoEntrega)
                    .Select(() => Alias.CodigoEmbalagem).WithAlias(() => _produto.CodigoEmbalagem)
                    .Select(() => Alias.CodigoComponente).WithAlias(() => _produto.CodigoComponente)
                    .Select(() => Alias.CodigoBase).WithAlias(() => _produto.CodigoBase)
                    .Select(() => Alias.ProdutoControlado).WithAlias(() => _produto.ProdutoControlado)
                    .Select(() => Alias.CodigoProdutoExterno).WithAlias(() => _produto.CodigoProdutoExterno)
                    .Select(() => Alias.Embalagem).WithAlias(() => _produto.Embalagem)
                    .Select(() => Alias.DataPrecoCompra).WithAlias(() => _produto.DataPrecoCompra)
                    .Select(() => Alias.UnidadeCompra).WithAlias(() => _produto.UnidadeCompra)
                    .Select(() => Alias.CodigoColecao).WithAlias(() => _produto.CodigoColecao)
                    .Select(() => Alias.QuantidadeMinimaVenda).WithAlias(() => _produto.QuantidadeMinimaVendaProduto)
                    .Select(() => Alias.TemEstocagem).WithAlias(() => _produto.TemEstocagem)
                    .Select(() => Alias.DataUltimaCompra).WithAlias(() => _produto.DataUltimaCompra)
                    .Select(() => Alias.CodigoComprador).WithAlias(() => _produto.CodigoComprador)
                    .Select(() => Alias.PesoBruto).WithAlias(() => _produto.PesoBruto);

                    // Produto.Preco is filled from either the purchase price or the sale price.
                    // With UsarPrecoCompra, PrecoCompra is projected twice, into both PrecoCompra
                    // and Preco.
                    if (Filtros.UsarPrecoCompra)
                        a.Select(() => Alias.PrecoCompra).WithAlias(() => _produto.Preco);
                    else
                        a.Select(() => Alias.Preco).WithAlias(() => _produto.Preco);

                    // A correlated scalar subquery reads the branch-level minimum sale quantity
                    // for this product at Filtros.CodigosFilialOrcamento. It is kept apart from
                    // QuantidadeMinimaVendaProduto, which comes from the product row itself.
                    // Take(1) keeps the result a single value.
                    a.SelectSubQuery<EstoqueProdutoFilial>(QueryOver.Of(() => _quantidadeMinimaVendaFilialAlias)
                            .Where(() => _quantidadeMinimaVendaFilialAlias.Produto.Codigo == Alias.Codigo &&
                                         _quantidadeMinimaVendaFilialAlias.CodigoFilial == Filtros.CodigosFilialOrcamento)
                            .Select(Projections.Property(() => _quantidadeMinimaVendaFilialAlias.QuantidadeMinimaVenda).WithAlias(
                                () => _quantidadeMinimaVendaFilialAlias.QuantidadeMinimaVenda)).Take(1))
                        .WithAlias(() => _produto.QuantidadeMinimaVenda);

                    // Available stock at the budget branch is computed in raw SQL, so QUANT and
                    // QTDERESERV must be the physical column names of the mapped table. For
                    // example, QUANT 10 and QTDERESERV 3 give 7.
                    a.SelectSubQuery<EstoqueProdutoFilial>(QueryOver.Of(() => _estoqueFilialAlias)
                            .Where(() => _estoqueFilialAlias.Produto.Codigo == Alias.Codigo &&
                                         _estoqueFilialAlias.CodigoFilial == Filtros.CodigosFilialOrcamento)
                            .Select(Projections.SqlProjection("QUANT - QTDERESERV as QuantidadeDisponivel",
                                new[] {"QuantidadeDisponivel"},
                                new IType[] {NHibernateUtil.Double}).WithAlias(() => _estoqueFilialAlias.QuantidadeDisponivel))
                            .Take(1))
                        .WithAlias(() => _produto.QuantidadeEstoqueFilial);

                    #region Estoque Outras Filiais

                    // When the parameter is "S", stock in distribution centres and in the
                    // remaining branches is projected as two separate totals.
                    if (Parametro.Igual("EXIBIR_ESTOQUE_OUTRAS_FILIAIS", "S", false))
                    {
                        // The list starts with the budget branch, and distribution-centre codes
                        // are added to it. The other-branches sum then excludes all of them, so no
                        // branch is counted in two totals. AddWhere builds the same list, and both
                        // must stay in step.
                        var filiais = new List<string> { Filtros.CodigosFilialOrcamento };

                        if (!string.IsNullOrEmpty(_usuario.FiliaisAutorizadas))
                        {
                            // FiliaisAutorizadas is a comma-separated list of branch numbers. Each
                            // entry is converted with ToInt32 before the distribution-centre
                            // lookup.
                            var nroFiliais = _usuario.FiliaisAutorizadas.Split(',')
                                .Select(i => i.ToInt32())
                                .ToList();

                            var filialEstoqueCD = DomainBaseNoRules<FilialOrcamento, IFilialOrcamentoRepository>.Repository
                                .ListarCentrosDistribuicao(nroFiliais).ToList();

                            // QuantidadeEstoqueCD is projected only when the user's authorised
                            // branches include at least one distribution centre. Otherwise that
                            // column is not selected at all.
                            if (filialEstoqueCD != null && filialEstoqueCD.Any())
                            {
                                foreach (var f in filialEstoqueCD)
                                {
                                    filiais.Add(f.Codigo);
                                }

                                // Sums available stock (QUANT minus QTDERESERV) across every
                                // distribution-centre branch found for the user.
                                a.SelectSubQuery<EstoqueProdutoFilial>(QueryOver.Of(() => _estoqueCDAlias)
                                                .Where(() => _estoqueCDAlias.Produto.Codigo == Alias.Codigo)
                                                .WhereRestrictionOn(() => _estoqueCDAlias.CodigoFilial)
                                                .IsInG(filialEstoqueCD.Select(f => f.Codigo).ToList())
                                                .Select(Projections.SqlProjection("sum(QUANT - QTDERESERV) as QuantidadeDisponivel",
                                                        new[] { "QuantidadeDisponivel" },
                                                        new IType[] { NHibernateUtil.Double })
                                                    .WithAlias(() => _estoqueCDAlias.QuantidadeDisponivel)).Take(1))
                                    .WithAlias(() => _produto.QuantidadeEstoqueCD);
                            }
                        }

                        // Sums available stock for this product across all branches not in
                        // filiais. For example, with budget branch "01" and centres "05" and "06",
                        // every other branch's row is included.
                        a.SelectSubQuery<EstoqueProdutoFilial>(QueryOver.Of(() => _estoqueOutrasFiliaisAlias)
                                        .Where(() => _estoqueOutrasFiliaisAlias.Produto.Codigo == Alias.Codigo)
                                        .WhereRestrictionOn(() => _estoqueOutrasFiliaisAlias.CodigoFilial)
                                        .Not.IsInG(filiais)

                                        .Select(Projections.SqlProjection("SUM(QUANT - QTDERESERV) as QuantidadeDisponivel",
                                                new[] { "QuantidadeDisponivel" },
                                                new IType[] { NHibernateUtil.Double })
                                            .WithAlias(() => _estoqueOutrasFiliaisAlias.QuantidadeDisponivel)).Take(1))
                            .WithAlias(() => _produto.QuantidadeEstoqueOutraFilial);
                    }

                    #endregion Estoque Outras Filiais


                    // With automatic aggregates enabled, each row gets a COUNT of ProdutoAgregado
                    // rows where it is the parent, read with Boolean type into TemProdutoAgregado.
                    if (Parametro.Igual("EXIBIR_PRODUTOS_AGREGADOS_AUTOMATICAMENTE_ORCAMENTO", "S", false))
                    {
                        a.SelectSubQuery<ProdutoAgregado>(QueryOver.Of<ProdutoAgregado>()
                            .Where(x => x.ProdutoSuperior.Codigo == Alias.Codigo)
                            .Select(Projections.SqlProjection("COUNT(1) as QuantidadeAgregados",
                                    new[] { "QuantidadeAgregados" },
                                    new IType[] { NHibernateUtil.Boolean }))
                                .Take(1))
                            .WithAlias(() => _produto.TemProdutoAgregado);

                        // When the search lists the components of one parent product, each row
                        // also carries that parent's code and the component quantity stored on the
                        // ProdutoAgregado link.
                        if (!string.IsNullOrWhiteSpace(Filtros.CodigoProdutoComAgregado))
                        {
                            // Projects the filter value itself as a constant column, so every row
                            // carries the same CodigoProdutoAgregado.
                            a.Select(() => Filtros.CodigoProdutoComAgregado)
                                .WithAlias(() => _produto.CodigoProdutoAgregado);

                            a.SelectSubQuery<ProdutoAgregado>(QueryOver.Of<ProdutoAgregado>()
                                        .Where(x => x.ProdutoSuperior.Codigo == Filtros.CodigoProdutoComAgregado)
                                        .Where(x => x.Produto.Codigo == Alias.Codigo)
                                        .Select(x => x.Quantidade)
                                        .Take(1))
                                .WithAlias(() => _produto.QuantidadeProdutoAgregado);
                        }
                    }

                    // The permission result is nullable. Only an explicit true enables the
                    // suggested-aggregate columns, and AddWhere applies the same check to its own
                    // filter.
                    var usuarioPodeSugerirProdutoAgregado =
                        _usuario.VerificarPermissaoAcao("ORCAMENTO_ITEM_VENDA", "CONSULTAR_PRODUTOS_AGREGADOS", true);

                    if (usuarioPodeSugerirProdutoAgregado != null && usuarioPodeSugerirProdutoAgregado.Value == true)
                    {
                        // Counts ProdutoAgregadoSugerido rows that analyse this product, read with
                        // Boolean type into TemProdutoAgregadoSugerido.
                        a.SelectSubQuery<ProdutoAgregadoSugerido>(QueryOver.Of<ProdutoAgregadoSugerido>()
                                .Where(x => x.CodigoProdutoAnalisado == Alias.Codigo)
                                .Select(Projections.SqlProjection("COUNT(1) as QuantidadeAgregadosSugerido",
                                        new[] { "QuantidadeAgregadosSugerido" },
                                        new IType[] { NHibernateUtil.Boolean }))
                                .Take(1))
                            .WithAlias(() => _produto.TemProdutoAgregadoSugerido);

                        // When one analysed product is given, each row carries that code and the
                        // QuantidadeTotal of its suggestion link to the row's product.
                        if (!string.IsNullOrWhiteSpace(Filtros.CodigoProdutoComAgregadoSugerido))
                        {
                            a.Select(() => Filtros.CodigoProdutoComAgregadoSugerido)
                                .WithAlias(() => _produto.CodigoProdutoAgregadoSugerido);

                            a.SelectSubQuery<ProdutoAgregadoSugerido>(QueryOver.Of<ProdutoAgregadoSugerido>()
                                        .Where(x => x.CodigoProdutoAnalisado == Filtros.CodigoProdutoComAgregadoSugerido)
                                        .Where(x => x.ProdutoSugerido.Codigo == Alias.Codigo)
                                        .Select(x => x.QuantidadeTotal)
                                        .Take(1))
                                .WithAlias(() => _produto.QuantidadeProdutoAgregadoSugerido);
                        }
                    }

                    // The builder is returned with all the optional columns added above.
                    return a;
                });
        }

        /// <summary>
        /// Each filter that is present adds one more restriction, and all of them are combined with
        /// AND. Some filters depend on system parameters, on the logged-in user loaded in Page, or
        /// on Filtros.CodigosFilialOrcamento.
        /// </summary>
        protected override void AddWhere()
        {
            // An exact match on the zero-padded code set up in the constructor.
            if (!string.IsNullOrEmpty(Filtros.Codigo))
                Query.Where(() => Alias.Codigo == Filtros.Codigo);

            // Matches a product whose reference starts with the given text, or whose code is the
            // product linked to that text in OutrasReferencias. For example, "AB12 " becomes LIKE
            // 'AB12%'.
            if (!string.IsNullOrEmpty(Filtros.Referencia))
            {
                //verificar se existe essa referência secundário na tabela de outras referencias
                var outraReferencia = Session.CreateCriteria<OutrasReferencias>("OR")
                    .Add(Restrictions.Eq("OR.Referencia", Filtros.Referencia))
                    .UniqueResult<OutrasReferencias>();

                Query.Where(
                    Restrictions.Or(
                        Restrictions.Like(Projections.Property(() => Alias.Referencia),
                            $"{Filtros.Referencia.TrimEnd()}%"),
                        Restrictions.Eq(Projections.Property(() => Alias.Codigo),
                            ((outraReferencia != null) ? outraReferencia.Produto.Codigo.TrimEnd() : null))
                    )
                );
            }

            // A prefix match on either the long or the short description, chosen by the same
            // parameter that AddOrder uses for alphabetic sorting.
            if (!string.IsNullOrEmpty(Filtros.Descricao))
                if (Parametro.Igual("UTILIZAR_DESCRICAO_LONGA_PRODUTOS", "S", false))
                    Query.WhereRestrictionOn(() => Alias.DescricaoLonga).IsLike(Filtros.Descricao + '%');
                else
                    Query.WhereRestrictionOn(() => Alias.Descricao).IsLike(Filtros.Descricao + '%');

            // A prefix match on the class code, so "01" also finds "010" and "0123".
            if (!string.IsNullOrEmpty(Filtros.Classe))
                Query.WhereRestrictionOn(() => Alias.Classe.Codigo).IsLike(Filtros.Classe + '%');

            // The supplier filter arrives as text and is converted to an integer for comparison
            // with the supplier code.
            if (!string.IsNullOrEmpty(Filtros.Fornecedor))
                Query.Where(() => Alias.Fornecedor.Codigo == Filtros.Fornecedor.ToInt32());

            if (!string.IsNullOrEmpty(Filtros.CodigoFabricante))
                Query.Where(() => Alias.CodigoFabricante == Filtros.CodigoFabricante);

            // The include list (IN) and the exclude list (NOT IN) are independent, and both can
            // apply in the same search.
            if (Filtros.Disponibilidade != null && Filtros.Disponibilidade.Any())
                Query.WhereRestrictionOn(() => Alias.Disponibilidade.Codigo).IsInG(Filtros.Disponibilidade.Select(d => d.ToInt32()));

            if (Filtros.DisponibilidadeIgnorar != null && Filtros.DisponibilidadeIgnorar.Any())
                Query.WhereRestrictionOn(() => Alias.Disponibilidade.Codigo).Not.IsInG(Filtros.DisponibilidadeIgnorar.Select(d => d.ToInt32()));

            // Restricts the results to an explicit list of product codes. These codes are not
            // zero-padded the way Codigo is.
            if (Filtros.Codigos != null && Filtros.Codigos.Any())
            {
                Query
                    .WhereRestrictionOn(() => Alias.Codigo)
                    .IsInG(Filtros.Codigos.Select(d => d));
            }

            // A substring match anywhere in the technical text, unlike the prefix matches used for
            // the other text filters.
            if (!string.IsNullOrEmpty(Filtros.TextoTecnico))
                Query.WhereRestrictionOn(() => Alias.TextoTecnico).IsLike("%" + Filtros.TextoTecnico + "%");

            // When the tint system is in use, tint-final products (type "P") are allowed, and any
            // non-empty ProdutoFinal limits the results to them. When it is not in use, those
            // products are always excluded.
            if (Entidades.Comum.Parametro.Igual("UTILIZA_SISTEMA_TINTOMETRICO", "S", false))
            {
                //TipoComponente "P" = Tintometrico final
                if (!string.IsNullOrEmpty(Filtros.ProdutoFinal))
                    Query.Where(() => Alias.TipoComponente == "P");
            }
            else
            {
                // The explicit null test keeps products with no TipoComponente, because a SQL
                // inequality on its own drops NULL rows.
                Query.Where(() => Alias.TipoComponente != "P" || Alias.TipoComponente == null);
            }

            // "0" is treated the same as an empty value, meaning no tint-system filter.
            if (!string.IsNullOrEmpty(Filtros.SistemaTintometrico) && Filtros.SistemaTintometrico != "0")
                Query.Where(() => Alias.SistemaTintometrico.Codigo == Filtros.SistemaTintometrico.ToInt32());

            if (!string.IsNullOrEmpty(Filtros.ModeloProduto))
                Query.WhereRestrictionOn(() => Alias.Modelo).IsLike(Filtros.ModeloProduto + '%');

            // Requires a ProdutoAreaVenda link for the given sales area. It applies only when the
            // parameter is "S" and the area code is above 7.
            if (Parametro.Igual("EXIBIR_SOMENTE_PRODUTOS_RELACIONADOS_AREA_VENDAS", "S", false) && Filtros.AreaVenda != null && Filtros.AreaVenda > 7)
                Query.WithSubquery.WhereExists(QueryOver.Of(() => _areaVendaAlias).Where(() => _areaVendaAlias.Codigo == Filtros.AreaVenda)
                    .Where(() => _areaVendaAlias.Produto.Codigo == Alias.Codigo)
                    .Select(Projections.Property(() => _areaVendaAlias.Codigo)));

            // Keeps only products with a positive in-transit quantity at the budget branch. It is
            // skipped when no branch code is set.
            if (Filtros.ProdutoEmTransito && !string.IsNullOrEmpty(Filtros.CodigosFilialOrcamento))
                Query.WithSubquery.WhereExists(QueryOver.Of(() => _produtoEmTransitoAlias)
                    .Where(() => _produtoEmTransitoAlias.Produto.Codigo == Alias.Codigo &&
                                 _produtoEmTransitoAlias.CodigoFilial == Filtros.CodigosFilialOrcamento &&
                                 _produtoEmTransitoAlias.QuantidadeTransito > 0)
                    .Select(Projections.Property(() => _produtoEmTransitoAlias.Produto.Codigo)));

            // Limits the results to the components linked to the given parent product. This pairs
            // with the extra columns added in AddProjections under the same conditions.
            if (Parametro.Igual("EXIBIR_PRODUTOS_AGREGADOS_AUTOMATICAMENTE_ORCAMENTO", "S", false)
                && !string.IsNullOrWhiteSpace(Filtros.CodigoProdutoComAgregado))
            {
                Query.WithSubquery.WhereProperty(x => x.Codigo)
                    .In(QueryOver.Of<ProdutoAgregado>()
                        .Where(x => x.ProdutoSuperior.Codigo == Filtros.CodigoProdutoComAgregado)
                        .Select(y => y.Produto.Codigo));
            }

            // The same permission check as in AddProjections, evaluated again here for the WHERE
            // clause.
            var usuarioPodeSugerirProdutoAgregado =
                _usuario.VerificarPermissaoAcao("ORCAMENTO_ITEM_VENDA", "CONSULTAR_PRODUTOS_AGREGADOS", true);

            if (usuarioPodeSugerirProdutoAgregado != null && usuarioPodeSugerirProdutoAgregado.Value == true
                && !string.IsNullOrWhiteSpace(Filtros.CodigoProdutoComAgregadoSugerido))
            {
                // Limits the results to the products suggested for the analysed product. It needs
                // both an explicit true permission and a non-empty code.
                Query.WithSubquery.WhereProperty(x => x.Codigo)
                    .In(QueryOver.Of<ProdutoAgregadoSugerido>()
                        .Where(x => x.CodigoProdutoAnalisado == Filtros.CodigoProdutoComAgregadoSugerido)
                        .Select(y => y.ProdutoSugerido));
            }


            // Here the mapped QuantidadeDisponivel property is compared, whereas the projection
            // computes the same figure with a raw SQL expression.
            if (Filtros.EstoqueDisponivel)
                Query.WithSubquery.WhereExists(QueryOver.Of(() => _estoqueFilialAlias)
                    .Where(() => _estoqueFilialAlias.Produto.Codigo == Alias.Codigo &&
                                 _estoqueFilialAlias.CodigoFilial == Filtros.CodigosFilialOrcamento &&
                                 _estoqueFilialAlias.QuantidadeDisponivel > 0)
                    .Select(Projections.Property(() => _estoqueFilialAlias.Id)));

            // Rebuilds the same branch list as AddProjections: the budget branch plus the user's
            // distribution centres.
            if (Parametro.Igual("EXIBIR_ESTOQUE_OUTRAS_FILIAIS", "S", false))
            {
                var filiais = new List<string> { Filtros.CodigosFilialOrcamento };

                if (!string.IsNullOrEmpty(_usuario.FiliaisAutorizadas))
                {
                    var nroFiliais = _usuario.FiliaisAutorizadas.Split(',')
                        .Select(i => i.ToInt32())
                        .ToList();

                    var filialEstoqueCD = DomainBaseNoRules<FilialOrcamento, IFilialOrcamentoRepository>.Repository
                        .ListarCentrosDistribuicao(nroFiliais).ToList();

                    if (filialEstoqueCD != null && filialEstoqueCD.Any())
                    {
                        foreach (var f in filialEstoqueCD)
                        {
                            filiais.Add(f.Codigo);
                        }

                        // The filter for stock in other branches is added only when the user has
                        // at least one distribution centre. Without authorised branches or
                        // centres, EstoqueDisponivelOutrasFiliais has no effect.
                        if (Filtros.EstoqueDisponivelOutrasFiliais)
                            Query.WithSubquery.WhereExists(QueryOver.Of(() => _estoqueOutrasFiliaisAlias)
                                .Where(() => _estoqueOutrasFiliaisAlias.Produto.Codigo == Alias.Codigo)
                                .Where(Restrictions.Gt(Projections.Sum("QuantidadeDisponivel"), 0))
                                .WhereRestrictionOn(() => _estoqueOutrasFiliaisAlias.CodigoFilial).Not.IsInG(filiais)
                                .Select(Projections.Sum("QuantidadeDisponivel")));
                    }
                }
            }

            // The offer filters are added last, and AdicionarFiltrosOferta picks exactly one
            // variant.
            if (Filtros.ProdutoOferta)
                AdicionarFiltrosOferta();
        }

        /// <summary>
        /// Matches a product in one of two ways. The first is a current offer with stock and a
        /// positive price at the user's credential branch. The second is any current offer with a
        /// positive price, and that one has no stock condition.
        /// </summary>
        private void AdicionarFiltrosConfereEstoqueFiliaisOferta()
        {
            FilialOrcamento filialAlias = null;

            // The branch code comes from the login credential, not from _codigoFilial. It is null
            // when the credential carries no Data.
            string codigoFilial = GalraRo.Security.UsuarioLogado.Current.UserCredential.Data?.CodigoFilial;

            Query.Where(Restrictions.Or(
                Subqueries.WhereExists(QueryOver.Of(() => _ofertaAlias)
                    .Where(() => _ofertaAlias.Produto.Codigo == Alias.Codigo &&
                                 _ofertaAlias.DataInicial <= DateTime.Now &&
                                 _ofertaAlias.DataFinal >= DateTime.Now)
                    .Where(() => _ofertaAlias.QuantidadeDisponivel > 0)
                    .JoinAlias(() => _ofertaAlias.OfertasFiliais, () => _ofertaFilialAlias)
                    .JoinAlias(() => _ofertaFilialAlias.Filial, () => filialAlias)
                    .Where(() => filialAlias.Codigo == codigoFilial && _ofertaFilialAlias.Preco > 0)
                    .Select(Projections.Property(() => _ofertaAlias.Codigo))),
                Subqueries.WhereExists(QueryOver.Of(() => _ofertaAlias)
                    .Where(() => _ofertaAlias.Produto.Codigo == Alias.Codigo &&
                                 _ofertaAlias.DataInicial <= DateTime.Now &&
                                 _ofertaAlias.DataFinal >= DateTime.Now)
                    .Where(() => _ofertaAlias.Preco > 0)
                    .Select(Projections.Property(() => _ofertaAlias.Codigo)))
            ));
        }

        /// <summary>
        /// A current offer with positive available quantity and a positive price. The predicate is
        /// the same as in AdicionarFiltrosConfereEstoqueOferta.
        /// </summary>
        private void AdicionarFiltrosConfereEstoqueListaOfertaCondicaoPagamento()
        {
            Query.WithSubquery.WhereExists(QueryOver.Of(() => _ofertaAlias)
                .Where(() => _ofertaAlias.Produto.Codigo == Alias.Codigo &&
                             _ofertaAlias.DataInicial <= DateTime.Now &&
                             _ofertaAlias.DataFinal >= DateTime.Now)
                .Where(() => _ofertaAlias.QuantidadeDisponivel > 0)
                .Where(() => _ofertaAlias.Preco > 0)
                .Select(Projections.Property(() => _ofertaAlias.Codigo)));
        }

        /// <summary>
        /// "Current" means DateTime.Now falls within DataInicial and DataFinal, inclusive. The
        /// offer also needs stock above zero and a positive price.
        /// </summary>
        private void AdicionarFiltrosConfereEstoqueOferta()
        {
            Query.WithSubquery.WhereExists(QueryOver.Of(() => _ofertaAlias)
                .Where(() => _ofertaAlias.Produto.Codigo == Alias.Codigo &&
                             _ofertaAlias.DataInicial <= DateTime.Now &&
                             _ofertaAlias.DataFinal >= DateTime.Now)
                .Where(() => _ofertaAlias.QuantidadeDisponivel > 0)
                .Where(() => _ofertaAlias.Preco > 0)
                .Select(Projections.Property(() => _ofertaAlias.Codigo)));
        }

        /// <summary>
        /// The product must belong to a promotion whose Inicio–Termino window includes the current
        /// time. No price or stock is checked.
        /// </summary>
        private void AdicionarFiltrosGrupoOferta()
        {
            Query.WithSubquery.WhereExists(QueryOver.Of(() => _promocaoAlias)
                .JoinAlias(() => _promocaoAlias.Produtos, () => _produtoPromocaoAlias)
                .Where(() => _promocaoAlias.Inicio <= DateTime.Now && _promocaoAlias.Termino >= DateTime.Now)
                .Where(() => _produtoPromocaoAlias.Produto.Codigo == Alias.Codigo)
                .Select(Projections.Property(() => _promocaoAlias.Codigo)));
        }

        /// <summary>
        /// A current offer with a positive price, with no stock or branch condition.
        /// </summary>
        private void AdicionarFiltrosListaOferta()
        {
            Query.WithSubquery.WhereExists(QueryOver.Of(() => _ofertaAlias)
                .Where(() => _ofertaAlias.Produto.Codigo == Alias.Codigo &&
                             _ofertaAlias.DataInicial <= DateTime.Now &&
                             _ofertaAlias.DataFinal >= DateTime.Now)
                .Where(() => _ofertaAlias.Preco > 0)
                .Select(Projections.Property(() => _ofertaAlias.Codigo)));
        }

        /// <summary>
        /// Either a current offer with a positive price at the credential's branch, or any current
        /// offer at all, whatever its price.
        /// </summary>
        private void AdicionarFiltrosListaOfertasFiliais()
        {
            FilialOrcamento filialAlias = null;

            string codigoFilial = GalraRo.Security.UsuarioLogado.Current.UserCredential.Data?.CodigoFilial;

            Query.Where(Restrictions.Or(
                Subqueries.WhereExists(QueryOver.Of(() => _ofertaAlias)
                .Where(() => _ofertaAlias.Produto.Codigo == Alias.Codigo &&
                             _ofertaAlias.DataInicial <= DateTime.Now &&
                             _ofertaAlias.DataFinal >= DateTime.Now)
                .JoinAlias(() => _ofertaAlias.OfertasFiliais, () => _ofertaFilialAlias)
                .JoinAlias(() => _ofertaFilialAlias.Filial, () => filialAlias)
                .Where(() => filialAlias.Codigo == codigoFilial && _ofertaFilialAlias.Preco > 0)
                .Select(Projections.Property(() => _ofertaAlias.Codigo))),
                Subqueries.WhereExists(QueryOver.Of(() => _ofertaAlias)
                .Where(() => _ofertaAlias.Produto.Codigo == Alias.Codigo &&
                             _ofertaAlias.DataInicial <= DateTime.Now &&
                             _ofertaAlias.DataFinal >= DateTime.Now)
                .Select(Projections.Property(() => _ofertaAlias.Codigo)))
            ));
        }

        /// <summary>
        /// Parameters are checked in a fixed order: GRUPO_OFERTAS first, then PRECO_LISTA_OFERTA,
        /// then the combinations with CONFERE_ESTOQUE_OFERTA. For example, with
        /// CONFERE_ESTOQUE_OFERTA and LISTA_OFERTAS_POR_FILIAL set but no credential, the branch
        /// variant is skipped and the stock-only variant applies, unless payment-condition listing
        /// is also set.
        /// </summary>
        private void AdicionarFiltrosOferta()
        {
            var grupoOferta = Parametro.Igual("GRUPO_OFERTAS", "S", false);
            var listaOferta = Parametro.Igual("PRECO_LISTA_OFERTA", "S", false);
            var confereEstoqueOferta = Parametro.Igual("CONFERE_ESTOQUE_OFERTA", "S", false);
            var listaOfertasPorFilial = Parametro.Igual("LISTA_OFERTAS_POR_FILIAL", "S", false);
            var listaOfertaPorCondicaoPagamento = Parametro.Igual("LISTA_OFERTA_POR_CONDICAO_PAGAMENTO", "S", false);

            if (grupoOferta)
            {
                AdicionarFiltrosGrupoOferta();
            }
            else
            {
                // If none of the parameters match, the fallback in the final else requires a
                // current offer with a positive price.
                if (listaOferta)
                    AdicionarFiltrosListaOferta();
                else if (confereEstoqueOferta && listaOfertasPorFilial && GalraRo.Security.UsuarioLogado.Current?.UserCredential != null)
                    AdicionarFiltrosConfereEstoqueFiliaisOferta();
                else if (confereEstoqueOferta && listaOfertaPorCondicaoPagamento)
                    AdicionarFiltrosConfereEstoqueListaOfertaCondicaoPagamento();
                else if (confereEstoqueOferta)
                    AdicionarFiltrosConfereEstoqueOferta();
                else if (listaOfertasPorFilial)
                    AdicionarFiltrosListaOfertasFiliais();
                else
                    Query.WithSubquery.WhereExists(QueryOver.Of(() => _ofertaAlias)
                        .Where(() => _ofertaAlias.Produto.Codigo == Alias.Codigo &&
                                     _ofertaAlias.DataInicial <= DateTime.Now &&
                                     _ofertaAlias.DataFinal >= DateTime.Now)
                        .Where(() => _ofertaAlias.Preco > 0)
                        .Select(Projections.Property(() => _ofertaAlias.Codigo)));
            }
        }

        /// <summary>
        ///     Grava no histórico de pesquisa
        /// </summary>
        private void GravarHistorico(FiltrosListarProdutosContract pesquisa)
        {
            // History is skipped only when AtualizarHistorico is explicitly false. A null value
            // still records the search, because && binds tighter than ||.
            if (Filtros == null || Filtros.AtualizarHistorico.HasValue && !Filtros.AtualizarHistorico.Value)
                return;

            // pesquisa is the same object as Filtros, so this "0" also stays on the caller's
            // filters after the query runs.
            pesquisa.IdentificadorOrcamento = "0";

            // The serialized JSON includes the OidUsuario set in Page and the "0" set just above.
            var filtrosSerial = JsonConvert.SerializeObject(pesquisa);

            // Only the first page is written, so moving through later pages of the same search
            // adds no further history entries.
            if (pesquisa.NumeroPagina == 1)
                DomainBaseRepository<
                        Entidades.Produto.HistoricoPesquisa, IHistoricoPesquisaRepository>.Repository.GravarPesquisa(
                        pesquisa.OidUsuario,
                        TipoPesquisa.Produto.ToInt32(),
                        pesquisa.OidCliente, pesquisa.CodVendedor, filtrosSerial);
        }
    }
}
