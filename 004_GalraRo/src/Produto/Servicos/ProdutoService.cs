/*
 * Serves product catalogue operations over WCF. Most methods call a repository through the static
 * DomainBase, DomainBaseRepository or DomainBaseNoRules accessors and map the result to a contract
 * with Transform or TransformList. The null-conditional call returns null when the repository
 * gives nothing. The write methods build an entity from the incoming contract and call that
 * entity's own Salvar or SaveOrUpdate inside a Spring transaction set to read-uncommitted
 * isolation. Salvar relies on ObterUltimoCodigoCadastrado to number new products and on
 * ObterCodigoClassificacao, which asks the fiscal service for the fiscal classification. The only
 * per-instance state is the lazily created logger.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts.Produto;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Produto;
using GalraRo.Produto.Contratos;
using GalraRo.Produto.Contratos.Preco;
using GalraRo.Comum;
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Produto;
using GalraRo.Entidades.Produto.Preco;
using GalraRo.Entidades.Produto.Estoque;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Fiscal.Contratos;
using GalraRo.Fiscal.Servicos;
using GalraRo.Spring;
using Common.Logging;
using GalraRo.Entidades.Fornecedor;
using GalraRo.Entidades.Seguranca;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Empresa;
using GalraRo.Repositorios.Fornecedor;
using GalraRo.Repositorios.Produto;
using GalraRo.Repositorios.Produto.Preco;
using GalraRo.Repositorios.Produto.Estoque;
using GalraRo.Repositorios.Seguranca;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Entidades.Venda;
using GalraRo.Venda.Contratos.Orcamento;
using Spring.Transaction.Interceptor;
using GalraRo.Spring.Data;
using GalraRo.Regras.Comum;
using GalraRo.Regras.Produto;
using GalraRo.Regras.Seguranca;

namespace GalraRo.Produto.Servicos
{
    /// <summary>
    /// PerCall gives every request its own ProdutoService instance, so the _logger field is never
    /// shared between requests. AddressFilterMode.Any accepts messages whatever their To address.
    /// </summary>
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class ProdutoService : IProdutoService
    {
        /// <summary>
        /// Stays null until Logger is first read. Nothing else in the class assigns it.
        /// </summary>
        private ILog _logger;
        public ILog Logger
        {
            get
            {
                // Lazy creation: the first read builds the logger and later reads on the same
                // instance reuse it. There is no locking, which per-call instancing makes
                // unnecessary for concurrent requests.
                if (this._logger == null)
                {
                    this._logger = LogManager.GetLogger<ProdutoService>();
                }
                return _logger;
            }
        }

        public PageMessage<ProdutoAgregadoContract> ConsultarAgregados(FiltrosListarProdutosContract pesquisa)
        {
            // The search filter goes to the repository unchanged; paging and filtering happen
            // there.
            var result =
                DomainBase<GalraRo.Entidades.Produto.Produto, IProdutoRepository, IProdutoRules>.Repository.ConsultarAgregados(
                    pesquisa);

            return result?.Transform<PageMessage<ProdutoAgregadoContract>>();
        }

        public IList<DisponibilidadeContract> ConsultarDisponibilidade()
        {
            // Takes no arguments; the availability categories come straight from the product
            // repository.
            var result = DomainBase<GalraRo.Entidades.Produto.Produto, IProdutoRepository, IProdutoRules>.Repository.ConsultarDisponibilidade();

            return result?.TransformList<DisponibilidadeContract>();
        }

        public PageMessage<PedidoClienteContract> ConsultarPedidoCliente(PesquisaPedidoClienteContract pesquisa)
        {
            var result =
                        DomainBase<GalraRo.Entidades.Produto.Produto, IProdutoRepository, IProdutoRules>.Repository.ConsultarPedidoCliente(
                            pesquisa);

            return result?.Transform<PageMessage<PedidoClienteContract>>();
        }

        /// <summary>
        /// Records the current product search in the user's history and returns that history. The
        /// client and seller codes are narrowed by the logged-in user's permissions before they are
        /// used as keys.
        /// </summary>
        public IList<HistoricoPesquisaContract> ConsultarPesquisaProduto(int oidUsuario, int idFiltro, string VendedorId, int? CodigoCliente, bool checkFiltrarCliente)
        {
            int? CodigoClientePesq = null;
            string CodigoVendedorPesq = null;

            var usuario = DomainBase<Usuario, IUsuarioRepository, IUsuarioRules>.Repository.ObterUsuarioLogado();
            // VerificarPermissaoAcao returns a nullable bool. Comparing it with true means both
            // false and null count as no permission.
            bool? existRestrictionCliente = usuario.VerificarPermissaoAcao("PESQUISAS_ANTERIORES", "FILTRAR_CLIENTE");
            bool permissionRestrictionCliente = true;
            // The client code is used only when the permission is exactly true and the caller also
            // sets checkFiltrarCliente. For example, permission null with the flag true still
            // leaves CodigoClientePesq null.
            if (existRestrictionCliente == permissionRestrictionCliente && checkFiltrarCliente)
            {
                CodigoClientePesq = CodigoCliente;
            }

            // The logged-in user is fetched again here. Unlike the client filter, the seller
            // filter depends only on the permission and ignores checkFiltrarCliente.
            bool? existPermissionFiltrarVendedor = DomainBase<Usuario, IUsuarioRepository, IUsuarioRules>.Repository.ObterUsuarioLogado().VerificarPermissaoAcao("PESQUISAS_ANTERIORES", "FILTRAR_VENDEDOR");
            bool permissionFiltrarVendedor = true;
            if (existPermissionFiltrarVendedor == permissionFiltrarVendedor)
            {
                CodigoVendedorPesq = VendedorId;
            }

            //Adiciona a pesquisa do Usuario na tabela
            HistoricoPesquisa.Repository.AtualizaPesquisaProduto(oidUsuario, ((int)TipoPesquisa.Produto).ToInt32(), CodigoClientePesq, CodigoVendedorPesq, idFiltro);
            //Retorna a lista de pesquisas Anteriores do Usuario na tabela
            var result = HistoricoPesquisa.Repository.Listar(oidUsuario, ((int)TipoPesquisa.Produto).ToInt32(), CodigoClientePesq, CodigoVendedorPesq);

            // The history is written before it is listed, so the returned list already contains
            // the search just recorded.
            return result?.TransformList<HistoricoPesquisaContract>();
        }


        public PageMessage<ProdutoSimilarContract> ConsultarSimilares(FiltrosListarProdutosContract pesquisa)
        {
            // Similar products are looked up with the same filter contract that Listar and
            // ConsultarAgregados use.
            var result =
                DomainBase<GalraRo.Entidades.Produto.Produto, IProdutoRepository, IProdutoRules>.Repository.ConsultarSimilares(
                    pesquisa);

            return result?.Transform<PageMessage<ProdutoSimilarContract>>();
        }

        public IList<SistemaTintometricoContract> ConsultarSistemaTintometrico()
        {
            var result = DomainBase<GalraRo.Entidades.Produto.Produto, IProdutoRepository, IProdutoRules>.Repository.ConsultarSistemaTintometrico();

            return result?.TransformList<SistemaTintometricoContract>();
        }

        /// <summary>
        /// ISOLATION = READ UNCOMMITED. PODE OCASIONAR DADOS INCORRETOS MAS PERMITE LEITURA DE RESULTADOS DE OUTRAS TRANSAÇÕES EM ABERTO
        /// AO LISTAR A CONSULTADE PRODUTOS, A GRANDE PARTE DA BUSCA É FEITA EM OUTRAS TABELAS (sku, fiscal_produto etc)
        ///  E CASO O CADASTRO ESTEJE SENDO REALIZADO EM MULTI-TRANSAÇÕES, DEVIDO AO NHIBERNATE POSSUIR SUA PROPRIA CACHE, NÃO FICAVA DISPONIVEL NA CONSULTA
        /// </summary>
        /// <param name="filtros"></param>
        /// <returns></returns>
        [Transaction(IsolationLevel.ReadUncommitted)]
        public PageMessage<ProdutoContract> Listar(FiltrosListarProdutosContract filtros)
        {
            // The isolation level on the attribute applies to the whole repository query,
            // including its joins to the related tables.
            var result = DomainBase<GalraRo.Entidades.Produto.Produto, IProdutoRepository, IProdutoRules>.Repository.Listar(filtros);

            return result?.Transform<PageMessage<ProdutoContract>>();
        }

        /// <summary>
        /// Returns the sale-area price only for areas above 7 with a non-empty product code. Areas
        /// 1 to 7 return 0.0 without any query. For example, area 8 with PrecoVenda 12.5 returns
        /// 12.5, and area 8 with PrecoVenda 0 or no row returns 0.0. The caller therefore cannot
        /// tell "no price" from "price zero".
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public double ObterPrecoAreaVenda(string codigoProduto, int oidAreaVenda)
        {
            //considerando a área de venda free como no preço
            //No cadastro de produtos, o preço das áreas de venda 1 a 7 inclusive, não pode ser alterado no cadastro
            if (oidAreaVenda > 7 && codigoProduto != string.Empty)
            {
                var produtoAreaVenda = DomainBaseRepository<ProdutoAreaVenda, IProdutoAreaVendaRepository>.Repository.Obter(codigoProduto, oidAreaVenda);
                if (produtoAreaVenda != null && produtoAreaVenda.PrecoVenda != 0)
                    return produtoAreaVenda.PrecoVenda;
            }
            return 0.0;
        }

        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public string ObterTiposEntregaPermitido(string codigoProduto, string codigoFilial)
        {
            //obtém o estoque do produto na respectiva filial
            var tipoEntregaEstoqueProduto = DomainBaseRepository<EstoqueProdutoFilial, IEstoqueProdutoFilialRepository>.Repository.SelectQuery<EstoqueProdutoFilial>(p => p.Produto.Codigo == codigoProduto &&
                                                                                                                    p.CodigoFilial == codigoFilial).
                                                                                                                    SingleOrDefault()?.TipoEntrega;

            //obtém o tipo de entrega que o produto aceita
            var produto_TipoEntrega = DomainBase<GalraRo.Entidades.Produto.Produto, IProdutoRepository, IProdutoRules>.Repository.SelectQuery<GalraRo.Entidades.Produto.Produto>(p => p.Codigo == codigoProduto).SingleOrDefault()?.TipoEntrega;

            // A missing or blank delivery type on either side means no restriction, so it becomes
            // the full list "CA,EL,EO,FL,FO". If both are missing the result is that full list.
            if (string.IsNullOrWhiteSpace(tipoEntregaEstoqueProduto))
            {
                tipoEntregaEstoqueProduto = "CA,EL,EO,FL,FO";
            }

            if (string.IsNullOrWhiteSpace(produto_TipoEntrega))
            {
                produto_TipoEntrega = "CA,EL,EO,FL,FO";
            }

            // Intersects the two comma-separated lists after trimming every item, keeping the
            // order of the branch stock list. For example, stock "EL, FL, CA" and product "CA,FL"
            // give "FL,CA". The product list is split again for each stock item.
            var result = StringExtensions.Join(tipoEntregaEstoqueProduto.Split(',')
                .Select(p => p.Trim()).Where(e => produto_TipoEntrega.Split(',').Select(p => p.Trim()).Contains(e)).ToList(), ",", false);

            return result;
        }

        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public PageMessage<ClasseContract> ListarClasses(FiltrosListarClassesContract filtros)
        {
            // Paged class listing runs through the class repository, while ListarTodasClasses
            // below goes through the product repository.
            var result = DomainBaseRepository<Classe, IClasseRepository>.Repository.Listar(filtros);

            return result?.Transform<PageMessage<ClasseContract>>();
        }

        public IList<StatusProdutoContract> ListarStatusProdutos()
        {
            // Returns every product status with no filtering; the status codes are written by
            // SalvarStatusProdutos.
            var result = DomainBase<GalraRo.Entidades.Produto.Produto, IProdutoRepository, IProdutoRules>.Repository.ListarStatusProdutos();

            return result?.TransformList<StatusProdutoContract>();
        }

        public IList<ClasseContract> ListarTodasClasses()
        {
            // Unpaged counterpart of ListarClasses, read through the product repository's
            // ListarClasses.
            var result = DomainBase<GalraRo.Entidades.Produto.Produto, IProdutoRepository, IProdutoRules>.Repository.ListarClasses();

            return result?.TransformList<ClasseContract>();
        }

        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public ProdutoContract ObterProduto(string id)
        {
            // Loads the product by code. A blank reference is filled in on the loaded entity
            // before mapping, so the contract always carries some reference.
            var obter = DomainBase<GalraRo.Entidades.Produto.Produto, IProdutoRepository, IProdutoRules>.Repository.Obter(id);
            // The fallback order is the first "other reference", trimmed, when it is non-empty,
            // and otherwise the product code. For example, a blank Referencia with
            // OutrasReferencias[0] " AB12 " becomes "AB12", and with no other references it
            // becomes the product's Codigo.
            if (obter != null && string.IsNullOrEmpty(obter.Referencia?.Trim()))
            {
                //Atualizar a referencia com o dado da outra referencia caso produto não possua a referencia[ini]
                if (obter.OutrasReferencias != null && obter.OutrasReferencias.Count() > 0
                    && !string.IsNullOrEmpty(obter.OutrasReferencias[0].Referencia))
                    obter.Referencia = obter.OutrasReferencias[0].Referencia?.Trim();
                else
                    obter.Referencia = obter.Codigo;
                //Atualizar a referencia com o dado da outra referencia caso produto não possua a referencia[fim]
            }

            return obter?.Transform<ProdutoContract>();
        }

        public PageMessage<ClasseContract> PesquisarClasses(PesquisaPadraoContract pesquisa)
        {
            // Free-text search over classes, unlike ListarClasses, which takes structured filters.
            var result = DomainBase<GalraRo.Entidades.Produto.Produto, IProdutoRepository, IProdutoRules>.Repository.PesquisarClasses(pesquisa);

            return result?.Transform<PageMessage<ClasseContract>>();
        }

        /// <summary>
        /// Pesquisar cores
        /// </summary>
        /// <param name="filtros"></param>
        /// <returns></returns>
        public PesquisarCorContract PesquisarCor(PesquisarCorContract filtros)
        {
            // The repository already returns the contract type, so no mapping is done and the
            // result is passed back as is.
            var result = DomainBaseNoRules<CorProduto, IProdutoRepository>.Repository.ConsultarCores(filtros);
            return result;
        }

        [Transaction(IsolationLevel.ReadUncommitted,ReadOnly = true)]
        public ProdutoFiliaisContract ListarFiliaisProduto(string codigoProduto)
        {
            // Loads the full product entity and relies on the mapping to produce only the branch
            // view.
            var result = DomainBase<GalraRo.Entidades.Produto.Produto, IProdutoRepository, IProdutoRules>.Repository.Obter(codigoProduto);
            return result?.Transform<ProdutoFiliaisContract>();
        }

        [Transaction(IsolationLevel.ReadUncommitted)]
        public string Salvar(ProdutoContract contract)
        {
            // An empty contract code means a new product. Otherwise the existing product is loaded
            // by code, and every field below overwrites it.
            var produto = string.IsNullOrEmpty(contract.Codigo) ? new GalraRo.Entidades.Produto.Produto() : DomainBase<GalraRo.Entidades.Produto.Produto, IProdutoRepository, IProdutoRules>.Repository.Obter(contract.Codigo, false);

            if (string.IsNullOrEmpty(contract.Codigo))
            {
                // New codes are the last stored code plus one, for example "1041" gives "1041" + 1
                // = "1042". This works only while ObterUltimoCodigoCadastrado returns a numeric
                // string.
                produto.Codigo = (ObterUltimoCodigoCadastrado().ToInt32() + 1).ToString();
                produto.DataCadastro = DateTime.Now;
                // CadastroFranquia is 0 for products created here and 1 for products updated
                // through this method.
                produto.CadastroFranquia = 0;
            }
            else
            {
                produto.CadastroFranquia = 1;
            }
            // The NCM code is turned into the fiscal classification code. If the fiscal service
            // finds no match, the classification is set to an empty string rather than null.
            var ncm = ObterCodigoClassificacao(contract.CodigoNCM);
            produto.ClassificacaoFiscal = !string.IsNullOrEmpty(ncm) ? ncm : string.Empty;                                  
            produto.Descricao = contract.DescricaoCurta;
            produto.CodigoFabricante = contract.CodigoFabricante;
            produto.Referencia = contract.Referencia;
            produto.CodigoProduto = contract.CodigoProduto;
            produto.PesoLiquido = contract.PesoLiquido;
            produto.AliquotaICMS = contract.AliquotaICMS;
            produto.FlagEtiqueta = contract.FlagEtiqueta;
            produto.TextoNotaFiscal = contract.TextoNotaFiscal;     
            produto.BloqueiaProduto = contract.BloqueiaProduto;
            produto.TipoEntrega = contract.TipoEntrega;
            produto.CodigoCEST = contract.CodigoCEST;
            produto.ComissaoVenda = contract.ComissaoVenda;
            produto.Custo1 = contract.Custo1;
            produto.Custo2 = contract.Custo2;
            produto.DescricaoLonga = contract.DescricaoLonga;
            produto.DigitoVerificador = contract.DigitoVerificador;
            produto.Unidade1 = contract.Unidade1;
            produto.Unidade2 = contract.Unidade2;
            produto.FatorConversao = contract.FatorConversao;
            produto.Status = contract.Status;
            produto.Status2 = contract.Status2;
            produto.Status3 = contract.Status3;
            produto.Status4 = contract.Status4;
            produto.Status5 = contract.Status5;

            // The class is a new object that carries only code and description from the contract.
            // It is not loaded from the database.
            var classe = new Classe();
            classe.Codigo = contract.CodigoClasse;
            classe.Descricao = contract.Classe;
            produto.Classe = classe;

            produto.Modelo = contract.Modelo;
            produto.CodigoNCM = contract.CodigoNCM;
            produto.Serie = contract.Serie;
            produto.CodigoBarrasEmbalagem = contract.CodigoBarrasEmbalagem;
            produto.CodigoNatureza = contract.CodigoNatureza;
            produto.PaisOrigem = contract.PaisOrigem;
            produto.QuantidadeEmbalagem = contract.QuantidadeEmbalagem;
            produto.QuantidadeVolume = contract.QuantidadeVolume;
            produto.Tipo = contract.Tipo;
            produto.ControleLote = contract.ControleLote;
            produto.TemEstocagem = contract.TemEstocagem;

            // Availability is also a new Categoria with only its code set, taken from
            // CodigoDisponibilidade.
            var categoria = new Categoria();
            categoria.Codigo = contract.CodigoDisponibilidade;
            produto.Disponibilidade = categoria;

            // Other references are merged through the entity's own method, not assigned directly,
            // so the entity decides how the list is reconciled.
            produto.AtualizarOutrasReferencias(contract.OutrasReferencias);
            produto.CodigoMensagem = contract.CodigoMensagem;
            produto.Origem = contract.Origem;
            produto.VendaSemQuantidadeDisponivel = contract.VendaSemQuantidadeDisponivel;

            // The product-level minimum sale quantity takes precedence. QuantidadeMinimaVenda is
            // used only when QuantidadeMinimaVendaProduto has no value.
            if (contract.QuantidadeMinimaVendaProduto.HasValue)
            {
                produto.QuantidadeMinimaVenda = contract.QuantidadeMinimaVendaProduto;
            }
            else
            {
                produto.QuantidadeMinimaVenda = contract.QuantidadeMinimaVenda;
            }

            // The supplier is loaded by its code converted to an integer, so the product
            // references the stored supplier entity rather than a new one.
            produto.Fornecedor = DomainBaseNoRules<GalraRo.Entidades.Fornecedor.Fornecedor, IFornecedorRepository>.Repository.Get(contract.CodigoFornecedor.ToInt32());
            produto.Preco = contract.Preco;
            produto.PrecoCompra = contract.PrecoCompra;
            produto.Observacao = contract.Observacao;
            produto.MarkupMinimoVenda = contract.MarkupMinimoVenda;
            produto.DescontoFabricante = contract.DescontoFabricante;
            produto.ImprimirVolumeNotaFiscal = contract.ImprimirVolumeNotaFiscal;
            produto.Volume = contract.Volume;
            produto.BloquearEncomenda = contract.BloquearEncomenda;
            produto.BloquearPesagem = contract.BloquearPesagem;
            produto.PrazoEntrega = contract.PrazoEntrega;
            produto.TipoComponente = contract.TipoComponente;
            produto.CodigoEmbalagem = contract.CodigoEmbalagem;
            produto.CodigoComponente = contract.CodigoComponente;
            produto.CodigoColecao = contract.CodigoColecao;
            produto.CodigoBase = contract.CodigoBase;
            produto.ProdutoControlado = contract.ProdutoControlado;
            produto.CodigoProdutoExterno = contract.CodigoProdutoExterno;
            produto.Embalagem = contract.Embalagem;
            produto.DataPrecoCompra = contract.DataPrecoCompra;
            produto.UnidadeCompra = contract.UnidadeCompra;

            var tintometrico = new Categoria();
            // When the contract has no tint system, category code 7 is used.
            tintometrico.Codigo = contract.SistemaTintometrico == null ? 7 : contract.SistemaTintometrico.Codigo;
            produto.SistemaTintometrico = tintometrico;

            try
            {
                // The entity persists itself. The exception is printed to the console and rethrown
                // with throw;, so the stack trace is kept and the transaction interceptor still
                // sees the failure.
                produto.Salvar();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }

            // The returned code is the generated one for new products and the contract's code for
            // updates.
            return produto.Codigo;
        }

        [Transaction(IsolationLevel.ReadUncommitted)]
        public bool SalvarClasse(ClasseContract contract)
        {
            // Always builds a new Classe from the contract, and Classe.Salvar decides between
            // insert and update. The method returns true whenever no exception is thrown.
            var classe = new Classe();
            classe.Codigo = contract.Codigo;
            classe.Atualizado = contract.Atualizado;
            classe.ClasseProduto = contract.ClasseProduto;
            classe.Descricao = contract.Descricao;
            classe.Hierarquia = contract.Hierarquia;
            classe.Nivel = contract.Nivel;
            classe.Nome = contract.Nome;
            classe.Analitico = contract.Analitico;
            classe.Ativa = contract.Ativa;
            classe.SaiNaLista = contract.SaiNaLista;
            classe.Similaridade = contract.Similaridade;
            classe.DescricaoDetalhada = contract.DescricaoDetalhada;
            classe.PagaComissaoIndicadorOferta = contract.PagaComissaoIndicadorOferta;
 
            try
            {
                classe.Salvar();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
            return true;
        }

        [Transaction(IsolationLevel.ReadUncommitted)]
        public void SalvarStatusProdutos(StatusProdutoContract contract)
        {
            // Product status is saved the same way: a new entity filled from the contract, with
            // any failure printed and rethrown.
            var produto = new GalraRo.Entidades.Produto.StatusProduto();
            produto.Codigo = contract.Codigo;
            produto.Descricao = contract.Descricao;
            produto.PercentualComissao = contract.PercentualComissao;
            produto.Tipo = contract.Tipo;
 
            try
            {
                produto.Salvar();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
        }

        public void VerificarUnidadeCadastrada(IList<UnidadeMedidaContract> listaOriginal)
        {
            // All stored units are read once before the loop. Each incoming unit is matched by
            // Sigla, and any not found is saved through SalvarUnidadeMedida.
            var unidades = DomainBaseRepository<UnidadeMedida, IUnidadeMedidaRepository>.Repository.Listar();
            foreach (var unidadeOriginal in listaOriginal)
            {
                // If the repository returns null, every incoming unit counts as missing and is
                // saved. A sigla that appears twice in the input and is not stored is saved twice,
                // because the stored list is not reloaded.
                var item = unidades?.Where(i => i.Sigla == unidadeOriginal.Sigla).FirstOrDefault();//objeto tenta achar o item
                if (item == null)
                {
                    SalvarUnidadeMedida(unidadeOriginal.Transform<UnidadeMedidaContract>());
                }
            }
        }

        [Transaction(IsolationLevel.ReadUncommitted)]
        public void SalvarPromocao(IList<OfertaProdutoContract> contract, string codigoProdutoNovo)
        {
            foreach (var oferta in contract)
            {
                // An existing promotion is found by the offer's code used as the item code.
                // Otherwise a new Promocao is created and filled from the offer.
                var promocao = DomainBaseRepository<Promocao, IPromocaoRepository>.Repository.ObterPorCodigoItem(oferta.CodigoPromocao.ToString()) ?? new Promocao();

                foreach (var pagamento in oferta.FormasPagamento)
                {
                    // Each payment method of the offer is applied one at a time through the
                    // promotion's own update method.
                    promocao.AtualizarFormaPagamento(pagamento);
                }

                // The branch list is read again for every offer. Passing an empty string to
                // ListarFiliaisOrcamento returns the list that all promotions receive.
                var FilialList = DomainBaseNoRules<FilialOrcamento, IFilialOrcamentoRepository>.Repository.ListarFiliaisOrcamento("");

                promocao.AdicionarFiliais(FilialList);

                promocao.Inicio = oferta.DataInicial;
                promocao.Termino = oferta.DataFinal;
                promocao.Nome = oferta.Descricao;
                promocao.CodigoItem = oferta.CodigoPromocao.ToString();

                //se promocao.codigo <= 7 significa que não foi incluido ainda...veio do novo cadastro
                //então posso apenas acrescentar o novo produto aqui
                if (promocao.Codigo <= 7 || !DomainBaseRepository<Promocao, IPromocaoRepository>.Repository.VerificarPromocaoProduto(promocao.Codigo, codigoProdutoNovo))
                {
                    promocao.AdicionarProduto(codigoProdutoNovo, oferta);
                }

                // Each promotion is saved inside the loop, so promotions processed before a
                // failing one have already been saved within the same transaction.
                promocao.Salvar();
            }
        }

        /// <summary>
        /// Looks up the fiscal classification for an NCM code in at most two attempts. The first
        /// uses the code as given; the second removes dots and trims it, so "3208.10.10" is retried
        /// as "32081010". The first result's Codigo is returned, or null when both attempts find
        /// nothing.
        /// </summary>
        public string ObterCodigoClassificacao(string codigoNCM)
        {
            var arg = new FiltrosListarClassificacoesFiscaisContract();
            // The fiscal service comes from the Spring object factory, not from a constructor or
            // field.
            var fiscalService = ObjectFactory.GetObject<IFiscalService>();
            arg.CodigoNCM = codigoNCM;
            arg.NumeroPagina = 1;
            // Only the first page of up to ten classifications is requested, because only the
            // first entry is used.
            arg.TamanhoPagina = 10;

            for (int i = 0; i < 2; i++)
            {
               if (i == 1)
                {
                    arg.CodigoNCM = codigoNCM.Replace(".", string.Empty).Trim();
                }
                var retorno = fiscalService.ListarClassificacoes(arg);
                if (retorno != null && retorno.HasEntities)
                {
                    var codigo = retorno.Entities.FirstOrDefault();
                    return codigo.Codigo;
                }
            }
            return null;
        }

        [Transaction(IsolationLevel.ReadUncommitted)]
        public void SalvarUnidadeMedida(UnidadeMedidaContract contract)
        {
            // Only sigla and name are copied. SaveOrUpdate lets the persistence layer choose
            // between insert and update.
            var unidade = new UnidadeMedida() { Sigla = contract.Sigla, Nome = contract.Nome };

            try
            {
                unidade.SaveOrUpdate();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
        }

        public int ObterNovoOid()
        {            
            // The new OID is keyed by the runtime type name of this instance.
            var result = DomainBaseRepository<ControlaOID, IControlaOIDRepository>.Repository.ObterNovoOID(GetType().Name);
            return result;
        }

        public string ObterUltimoCodigoCadastrado()
        {
            // Returns the last product code as a string. Salvar converts it to an integer and adds
            // one.
            var result = DomainBase<GalraRo.Entidades.Produto.Produto, IProdutoRepository, IProdutoRules>.Repository.PesquisarUltimoCodigo();
            return result;
        }

        public IList<ProdutoAgregadoSugeridoContract> SugerirProdutoAgregado(FiltrosProdutoAgregadoSugeridoContract filtros)
        {
            // Only the analysed product code from the filter is used to suggest add-on products.
            var result = ProdutoAgregadoSugerido.SugerirProdutoAgregado(filtros.CodigoProdutoAnalisado);

            return result?.TransformList<ProdutoAgregadoSugeridoContract>();
        }

        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public PageMessage<PreVendaContract> ObterPreVendas(FiltrosPreVendasContract filtros)
        {
            var result = DomainBaseRepository<PreVenda, IPreVendaRepository>.Repository.Listar(filtros);
            // An empty page is turned into RegisterNotFoundException, so this method never returns
            // a page without entities.
            if (result == null || !result.HasEntities)
                throw new RegisterNotFoundException();

            return result?.Transform<PageMessage<PreVendaContract>>();
        }

        public TributacaoProdutoContract ConsultarTributacao(FiltrosTributacaoProdutoContract filtros)
        {
            TributacaoProdutoContract result;
            if (!string.IsNullOrEmpty(filtros.IdentificadorOrcamento))
            {
                // With a budget identifier, the branch, TPO and client come from that budget, and
                // the client becomes 0 when the budget has none. Without one, only the branch is
                // set, from the logged-in user. These values overwrite the caller's filter object.
                var orcamento = GalraRo.Entidades.Venda.Orcamento.Orcamento.Obter(filtros.IdentificadorOrcamento);
                filtros.CodigoFilial = orcamento.Filial.Oid;
                filtros.CodigoTPO = orcamento.TPO.Oid;
                filtros.CodigoCliente = orcamento.Cliente != null ? orcamento.Cliente.Codigo : 0;
            }
            else
            {
                var usuario = DomainBase<Usuario, IUsuarioRepository, IUsuarioRules>.Repository.ObterUsuarioLogado();
                filtros.CodigoFilial = usuario.Filial.Oid;
            }

            // The repository returns the tax contract directly, so no mapping step follows.
            result = DomainBase<GalraRo.Entidades.Produto.Produto, IProdutoRepository, IProdutoRules>.Repository.ConsultarTributacao(filtros);
            return result;
        }

        public IList<MovimentacaoEstoqueContract> ConsultarMovimentacoesEstoque(FiltroMovimentacaoEstoqueContract filtro)
        {
            // Passes the filter through and returns the repository list without mapping.
            var result = DomainBase<GalraRo.Entidades.Produto.Produto, IProdutoRepository, IProdutoRules>.Repository.ConsultarMovimentacoesEstoque(filtro);
            return result;
        }

        public PageMessage<ProdutoIntegracaoWMSContract> ObterProdutosIntegracaoWMS(DateTime? atualizadoPartirDe, DateTime? atualizadoAte, int[] disponibilidade, int tamanhoPagina, int numeroPagina)
        {
            // The ESTR_CLASSEPRODUTO parameter is read on every call and passed to the query as
            // tipo.
            string tipo = DomainBase<Parametro, IParametroRepository, IParametroRules>.Repository.ObterParametro("ESTR_CLASSEPRODUTO");

            // The page size is clamped to the configured WMS maximum. For example, with a maximum
            // of 500, both 0 and 800 become 500. Page numbers below 1 become 1.
            if (tamanhoPagina <= 0 || tamanhoPagina > FenixConfig.RestApiTamanhoMaximoPaginaWMS) tamanhoPagina = FenixConfig.RestApiTamanhoMaximoPaginaWMS;
            if (numeroPagina < 1) numeroPagina = 1; //Paginas começam em 1

            // A reversed date range is rejected only when both dates are given. An open-ended
            // range is allowed.
            if (atualizadoPartirDe.HasValue && atualizadoAte.HasValue && atualizadoAte < atualizadoPartirDe)
                throw new Exception("Data final não pode ser menor que data inicial.");

            var resultado = DomainBase<GalraRo.Entidades.Produto.Produto, IProdutoRepository, IProdutoRules>.Repository.ObterProdutosIntegracaoWMS(atualizadoPartirDe, atualizadoAte, disponibilidade, tipo, tamanhoPagina, numeroPagina);

            // Packaging is loaded separately for each product on the page, using its
            // CodigoProduto, and stored on the returned entity.
            for (int i = 0; i < resultado.Entities.Count(); i++)
            {
                resultado.Entities.ElementAt(i).Embalagens = DomainBaseRepository<GalraRo.Domain.Orcamento.Entities.Produto.EmbalagemProduto, IEmbalagemProdutoRepository>.Repository.ObterEmbalagensProduto(resultado.Entities.ElementAt(i).CodigoProduto);
            }

            return resultado;
        }
    }
}
