/*
 * Exposes product lookups for the sales quote (Orcamento) screens as a WCF service: listing offers
 * or promotions, searching products, computing markup, checking whether a product is already in a
 * quote and listing an item's stock per branch. Most operations take a quote identifier, load that
 * quote and copy its area, branch, client, seller or type into the filter contract before calling
 * the repositories. Parametro flags choose between data sources and decide which optional parts of
 * each result are filled or cleared. PesquisarProdutos chains the most steps: it normalises code
 * and reference, fills filters from the quote, queries, optionally filters by markup in memory,
 * maps each product to a contract and adds maximum discount and bonus values at the end.
 */
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.Produto;
using GalraRo.Regras.Produto;
using GalraRo.Repositorios.Produto.Preco;
using GalraRo.Entidades.Comum;
using GalraRo.Core.Logging;
using GalraRo.Entidades.Produto;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Entidades.Produto.Preco;
using GalraRo.Entidades.Seguranca;
using GalraRo.Regras.Seguranca;
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Repositorios.Produto;
using GalraRo.Repositorios.Seguranca;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using GalraRo.Produto.Contratos;
using GalraRo.Produto.Contratos.Preco;
using GalraRo.Venda.Contratos.Orcamento.Produto;
using GalraRo.Security;
using  GalraRo.Domain.Orcamento.Contracts.Produto;
using Spring.Transaction.Interceptor;
using System.Data;


namespace GalraRo.Venda.Servicos
{

    #region IProdutoOrcamentoService

    /// <summary>
    /// PerCall gives every operation a new instance, so the quote cached in _Orcamento and
    /// _IdentificadorOrcamento lasts for one call only and is never shared between requests.
    /// </summary>
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class ProdutoOrcamentoService : IProdutoOrcamentoService
    {
        private Orcamento _Orcamento;
        private string _IdentificadorOrcamento;

        /// <summary>
        /// Loads the quote only when nothing is cached or the identifier differs from the cached
        /// one. The totalizar flag only matters on that load: a later call with the same identifier
        /// but a different flag gets the already cached object as it is. Both callers in this class
        /// pass false.
        /// </summary>
        private Orcamento _ObterOrcamentoPeloIdentificador(string identificadorOrcamento, bool totalizar)
        {
            if (_Orcamento == null || _IdentificadorOrcamento != identificadorOrcamento)
            {
                _IdentificadorOrcamento = identificadorOrcamento;
                _Orcamento = Orcamento.Obter(identificadorOrcamento, totalizar);
            }
            return _Orcamento;
        }


        //Listar Ofertas
        [Transaction(ReadOnly = true, IsolationLevel = IsolationLevel.ReadUncommitted)]
        public PageMessage<OfertaProdutoContract> ListarOfertasProduto(string identificadorOrcamento, FiltrosListarOfertasProdutoContract filtros)
        {
            // Without a quote, the sales areas default to a single area 0 only when the caller
            // sent none, and the branch always comes from the "CodigoFilial" value in the logged
            // user's credential data.
            if (string.IsNullOrEmpty(identificadorOrcamento))
            {
                if (filtros.CodigosAreaVenda == null)
                {
                    filtros.CodigosAreaVenda = new List<int> { 0 };
                }
                filtros.CodigoFilial = UsuarioLogado.Current.UserCredential.GetData<string>("CodigoFilial");
            }
            else
            {
                // With a quote, it is loaded with totals and its sales area and branch replace
                // whatever the caller put in the filters.
                var orcamento = Orcamento.Obter(identificadorOrcamento, true);
                filtros.CodigosAreaVenda = new List<int> { orcamento.AreaVenda };
                filtros.CodigoFilial = orcamento.Filial.Codigo;
            }

            // GRUPO_OFERTAS = "S" reads promotions from the promotion repository; any other value
            // reads plain offers. Both paths throw RegisterNotFoundException when the repository
            // returns null or an empty page, so no empty result ever leaves this method.
            bool GRUPO_OFERTAS = (Parametro.Igual("GRUPO_OFERTAS", "S"));

            PageMessage<OfertaProdutoContract> ofertas = null;

            if (GRUPO_OFERTAS)
            {
                var descontos = Spring.Data.DomainBaseRepository<Entidades.Produto.Preco.Promocao, IPromocaoRepository>.Repository.ListarPromocoesProduto(filtros);

                if (descontos == null || !descontos.HasEntities)
                    throw new GalraRo.Core.Exceptions.RegisterNotFoundException();

                ofertas = descontos.Transform<PageMessage<OfertaProdutoContract>>();
            }
            else
            {
                var oferta = Spring.Data.DomainBaseRepository<Entidades.Produto.Preco.Oferta, IOfertaRepository>.Repository.ListarOfertasProduto(filtros);

                if (oferta == null || !oferta.HasEntities)
                    throw new GalraRo.Core.Exceptions.RegisterNotFoundException();

                ofertas = oferta.Transform<PageMessage<OfertaProdutoContract>>();
            }

            if (ofertas.HasEntities)
            {
                // This block only runs when GRUPO_OFERTAS is off, so the inner re-read of that
                // parameter adds nothing as long as it reads the same both times. Payment forms
                // are then kept only when PRECO_LISTA_OFERTA and
                // LISTA_OFERTA_POR_CONDICAO_PAGAMENTO are both "S".
                if (!GRUPO_OFERTAS && !((Parametro.Igual("GRUPO_OFERTAS", "S")) ||
                    (Parametro.Igual("PRECO_LISTA_OFERTA", "S") && Parametro.Igual("LISTA_OFERTA_POR_CONDICAO_PAGAMENTO", "S"))))
                {
                    foreach (var item in ofertas.Entities)
                    {
                        item.FormasPagamento = null;
                    }
                }
                // Branch lists are kept when GRUPO_OFERTAS is "S", or when PRECO_LISTA_OFERTA and
                // LISTA_OFERTAS_POR_FILIAL are both "S"; in every other case each offer's Filiais
                // is set to null.
                if (!((Parametro.Igual("GRUPO_OFERTAS", "S")) ||
                    (Parametro.Igual("PRECO_LISTA_OFERTA", "S") && Parametro.Igual("LISTA_OFERTAS_POR_FILIAL", "S"))))
                {
                    foreach (var item in ofertas.Entities)
                    {
                        item.Filiais = null;
                    }
                }
            }
            return ofertas;
        }

        [Transaction(ReadOnly = true, IsolationLevel = IsolationLevel.ReadUncommitted)]
        public IList<ProdutoContract> ObterMarkupPesquisaProdutos(string listaProdutos, string identificadorOrcamento)
        {
            // Without a quote identifier the repository receives a null quote. FiltrarPeloMarkup
            // builds the listaProdutos argument as product codes joined by commas.
            Orcamento orcamento = null;
            if (!string.IsNullOrEmpty(identificadorOrcamento))
            {
                orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento, false);
            }

            var produtosMarkup = Spring.Data.DomainBase<Orcamento, IOrcamentoRepository, IOrcamentoRules>.Repository.CalcularMarkupPesquisaProduto(listaProdutos, orcamento);
            
            return produtosMarkup;
        }

        [Transaction(ReadOnly = true, IsolationLevel = IsolationLevel.ReadUncommitted)]
        public PageMessage<PesquisarProdutoContract> PesquisarProdutos(FiltrosListarProdutosContract pesquisa, string chaveMovimentacao = null)
        {
            var logMu = new LogMU("PesquisarProdutos");

            // Chooses code and reference by chaveMovimentacao. With null, Codigo and Referencia
            // stay as sent. With "C", CodigoOuReferencia becomes the code and the reference is
            // cleared. With "R", CodigoOuReferencia becomes the reference and the code is cleared.
            // Any other value clears both. A non-empty code is left-padded with zeros to five
            // characters, so "42" becomes "00042" and longer codes are unchanged. An empty code
            // becomes null. It changes the same pesquisa object it returns.
            FiltrosListarProdutosContract ObterCodigoEReferenciaPadronizado()
            {
                string codigoETipo() { return chaveMovimentacao == null ? pesquisa.Codigo : chaveMovimentacao == "C" ? pesquisa.CodigoOuReferencia : null; };
                string referenciaTipo() { return chaveMovimentacao == null ? pesquisa.Referencia : chaveMovimentacao == "R" ? pesquisa.CodigoOuReferencia : null; };

                string codigoMovimentacao = codigoETipo();
                string codigoPadronizadoMovimentacao = !String.IsNullOrEmpty(codigoMovimentacao) ? codigoMovimentacao.PadLeft(5, '0') : null;

                pesquisa.Codigo = codigoPadronizadoMovimentacao;
                pesquisa.Referencia = referenciaTipo();

                return pesquisa;
            }

            pesquisa = ObterCodigoEReferenciaPadronizado();
          
            Orcamento orcamento = null;

            // With a quote, client, seller, branch and the purchase-price flag are taken from it
            // and overwrite the caller's values. Client and seller may be missing and then become
            // null, while the quote's Filial is read directly.
            if (!string.IsNullOrEmpty(pesquisa.IdentificadorOrcamento))
            {
                orcamento = _ObterOrcamentoPeloIdentificador(pesquisa.IdentificadorOrcamento, false);
                pesquisa.OidCliente = orcamento.Cliente?.Codigo;
                pesquisa.CodVendedor = orcamento.Vendedor?.Codigo;
                pesquisa.CodigosFilialOrcamento = orcamento.Filial.Codigo;
                pesquisa.UsarPrecoCompra = orcamento.ProdutosComPrecoDeCompra(orcamento.TipoOrcamento);
            }
            else
            {
                // Without a quote, the branch comes from the logged user as returned by the user
                // repository, and is null when no user is returned.
                pesquisa.CodigosFilialOrcamento = Spring.Data.DomainBase<Usuario, IUsuarioRepository, IUsuarioRules>.Repository.ObterUsuarioLogado()?.Filial.Codigo;
            }

            bool visualizarMarkup = Parametro.Igual("VISUALIZA_MARKUP_PRODUTO_ORCAMENTO", "S");
            PageMessage<Entidades.Produto.Produto> produtos = ProdutoOrcamento.Repository.Listar(pesquisa);

            // In-memory markup filtering runs only when at least one markup bound was sent and
            // VISUALIZA_MARKUP_PRODUTO_ORCAMENTO is "S".
            if ((pesquisa.MarkupInicial != null || pesquisa.MarkupFinal != null) && visualizarMarkup)
                produtos = FiltrarPeloMarkup(pesquisa, produtos, orcamento);

            List<PesquisarProdutoContract> itens = new List<PesquisarProdutoContract>();

            if (produtos != null && produtos.HasEntities)
            {
                // The image parameter is read both as a number and as text. A value that is not
                // numeric parses to 0, so "S" reaches the switch with tipoProduto 0 and is caught
                // only by the when clause.
                var visualizarImagemProduto = Parametro.Obter("VISUALIZA_IMAGEM_PRODUTO");

                int.TryParse(visualizarImagemProduto, out var tipoProduto);
                // When this flag is "S", each item's Quantidade is its aggregated-product quantity
                // instead of its own quantity.
                bool listarProdutosAgregados = Parametro.Igual("EXIBIR_PRODUTOS_AGREGADOS_AUTOMATICAMENTE_ORCAMENTO", "S");

                var tamanhoLista = produtos.Entities.Count();
                for (var i = 0; i < tamanhoLista; i++)
                {
                    // Repetido is true only when a quote was loaded and already contains this
                    // product code; without a quote it is false.
                    var item = new PesquisarProdutoContract
                    {
                        Cor = produtos.Entities[i].Cor,
                        Codigo = produtos.Entities[i].Codigo,
                        Repetido = orcamento?.ContemProduto(produtos.Entities[i].Codigo) ?? false,
                        CodigoProduto = produtos.Entities[i].CodigoProduto,
                        Descricao = produtos.Entities[i].DescricaoExibicao,
                        Unidade1 = produtos.Entities[i].Unidade1,
                        Preco = produtos.Entities[i].PrecoCalculado,
                        PrecoAVista = produtos.Entities[i].PrecoAVistaFormatado,
                        PrecoProdutoFormatado = produtos.Entities[i].PrecoAVistaFormatado,
                        CodigoFabricante = produtos.Entities[i].CodigoFabricante,
                        NomeFornecedor = produtos.Entities[i].Fornecedor?.Nome,
                        DescricaoDisponibilidade = produtos.Entities[i].Disponibilidade?.Nome,
                        QuantidadeEstoqueFilial = produtos.Entities[i].QuantidadeEstoqueFilial,
                        QuantidadeEstoqueCD = produtos.Entities[i].QuantidadeEstoqueCD,
                        QuantidadeEstoqueOutraFilial = produtos.Entities[i].QuantidadeEstoqueOutraFilial,
                        CodigoClasse = produtos.Entities[i].Classe?.Codigo,
                        Quantidade = listarProdutosAgregados
                            ? produtos.Entities[i].QuantidadeProdutoAgregado
                            : produtos.Entities[i].Quantidade,
                        MarkupCalculado = produtos.Entities[i].MarkupCalculado,
                        DataUltimaCompra = produtos.Entities[i].DataUltimaCompra,
                        CodigoComprador = produtos.Entities[i].CodigoComprador
                    };

                    // Value 1 attaches only the first image. Value 2, or "S" (which parses to 0
                    // and so takes the else branch), attaches every image. Any other value
                    // attaches none and leaves ExisteImagem unset.
                    switch (tipoProduto)
                    {
                        case 1:
                        case 2:
                        case var _ when visualizarImagemProduto == "S":
                            // Products with no images get no Imagens list at all, not an empty
                            // one.
                            if (produtos.Entities[i].Imagens.Count >= 1)
                            {
                                item.Imagens ??= new List<ImagemProdutoContract>();

                                if(tipoProduto == 1)
                                {
                                    var imagens = produtos.Entities[i].Imagens.FirstOrDefault();

                                    item.Imagens.Add(imagens.Transform<ImagemProdutoContract>());
                                    item.ExisteImagem = true;
                                }
                                else
                                {
                                    foreach (var imagens in produtos.Entities[i].Imagens)
                                    {
                                        item.Imagens.Add(imagens.Transform<ImagemProdutoContract>());
                                        item.ExisteImagem = true;
                                    }
                                }

                               
                            }
                            break;
                    }

                    item.QuantidadeProdutoAgregado = produtos.Entities[i].QuantidadeProdutoAgregado;
                    item.CodigoProdutoAgregado = produtos.Entities[i].CodigoProdutoAgregado;
                    item.CodigoProdutoAgregadoSugerido = produtos.Entities[i].CodigoProdutoAgregadoSugerido;
                    item.Modelo = produtos.Entities[i].Modelo;
                    item.Referencia = produtos.Entities[i].Referencia;
                    item.Unidade2 = produtos.Entities[i].Unidade2;
                    item.Status = produtos.Entities[i].Status;
                    item.Classe = produtos.Entities[i].Classe?.Descricao;
                    item.FatorConversao = produtos.Entities[i].FatorConversaoFormatado;
                    item.ComissaoVenda = produtos.Entities[i].ComissaoVendaFormatado;
                    item.QuantidadeMinimaVenda = produtos.Entities[i].QuantidadeMinimaVendaFormatado;
                    item.TextoTecnico = produtos.Entities[i].TextoTecnico;
                    item.TipoComponente = produtos.Entities[i].TipoComponente;
                    item.TemProdutoAgregado = produtos.Entities[i].TemProdutoAgregado;
                    item.TemProdutoAgregadoSugerido = produtos.Entities[i].TemProdutoAgregadoSugerido;
                    // A product without a tinting system still gets a contract, with code 0.
                    item.SistemaTintometrico = new SistemaTintometricoContract
                    {
                        Codigo = produtos.Entities[i].SistemaTintometrico != null ?
                                  produtos.Entities[i].SistemaTintometrico.Codigo : 0
                    };

                    // Only when markup is visible, the buyer name and physical location are
                    // fetched with one repository call per item, using the branch placed in the
                    // filters earlier.
                    if (visualizarMarkup)
                    {
                        string nomeComprador;
                        string localFisico;

                        Spring.Data.DomainBase<Entidades.Produto.Produto, IProdutoRepository, IProdutoRules>.Repository.ObterCompradorLocalFisico(item.Codigo, item.CodigoComprador, pesquisa.CodigosFilialOrcamento, out nomeComprador, out localFisico);

                        item.NomeComprador = nomeComprador;
                        item.LocalFisico = localFisico;
                    }

                    // Clones the filters so the caller's pesquisa is not changed, puts the current
                    // product's code in the clone and asks for similar products. An empty code
                    // gives false without a query, RegisterNotFoundException counts as having no
                    // similars, and any other exception propagates.
                    bool PossuiProdutoSimilar()
                    {   
                        try
                        {
                            var codigoOuReferencia = pesquisa.clone() as FiltrosListarProdutosContract;
                            codigoOuReferencia.Codigo = produtos.Entities[i].Codigo;

                            PageMessage<ProdutoSimilar> produtosSimilares = string.IsNullOrEmpty(codigoOuReferencia.Codigo) ? null : Spring.Data.DomainBase<Entidades.Produto.Produto, IProdutoRepository, IProdutoRules>.Repository.ConsultarSimilares(codigoOuReferencia);

                            return produtosSimilares != null && produtosSimilares?.HasEntities == true && produtosSimilares?.Entities?.Count > 0;
                        }
                        catch (Core.Exceptions.RegisterNotFoundException)
                        {
                            return false;
                        }
                        catch (Exception exception)
                        {
                            throw exception;
                        }
                    }

                    // Similar products are looked up only when the page holds exactly one product;
                    // with more, every item reports false and no per-item query is made.
                    item.PossuiSimilares = tamanhoLista == 1 ? PossuiProdutoSimilar() : false;

                    itens.Add(item);
                }
            }

            // Paging data comes from the repository page, or from the markup-filtered page when
            // that filter ran, while the entities are the mapped contracts.
            PageMessage<PesquisarProdutoContract> result = new PageMessage<PesquisarProdutoContract>(produtos.StartIndex, produtos.PageSize, produtos.RowsCount, itens, produtos.ActualPage);

            // Maximum discount and bonus values are added only when a quote was loaded.
            if (orcamento != null)
                ObterDescontosMaximosBonificacoesProdutosOrcamento(ref result, orcamento);

            return result;
        }

        /// <summary>
        /// Fills each product's markup from one bulk calculation and filters by markup range in
        /// memory, then rebuilds the page. Markup is computed only when the result has between 1
        /// and 100 rows. RowsCount is capped at 100 in every case.
        /// </summary>
        private PageMessage<Entidades.Produto.Produto> FiltrarPeloMarkup(FiltrosListarProdutosContract pesquisa, PageMessage<Entidades.Produto.Produto> produtosLista, Orcamento orcamento)
        {
            IEnumerable<Entidades.Produto.Produto> produtos = null;

            var total = produtosLista.RowsCount;

            if (total > 100)
                total = 100;

            if (produtosLista.RowsCount > 0 && produtosLista.RowsCount <= 100)
            {
                var produtosPesquisados = produtosLista.Entities.Select(c => c.Codigo);
                var markups = Spring.Data.DomainBase<Orcamento, IOrcamentoRepository, IOrcamentoRules>.Repository.CalcularMarkupPesquisaProduto(string.Join(",", produtosPesquisados.ToArray()), orcamento);
                foreach (var produto in produtosLista.Entities)
                {
                    // Markups are matched to products by code. If two rows share a code,
                    // SingleOrDefault throws InvalidOperationException. Products with no matching
                    // row keep their previous markup.
                    var produtoAtual = markups.Where(c => c.CodigoProduto == produto.Codigo).SingleOrDefault();
                    if (produtoAtual != null)
                        produto.MarkupCalculado = produtoAtual.MarkupCalculado;
                }
                // The range filter needs both bounds. Products whose markup is still null are
                // kept, and the total becomes the count that passed.
                if (pesquisa.MarkupInicial != null && pesquisa.MarkupFinal != null)
                {
                    produtos = produtosLista.Entities.Where(c => (c.MarkupCalculado == null || (c.MarkupCalculado >= pesquisa.MarkupInicial && c.MarkupCalculado <= pesquisa.MarkupFinal)));
                    total = produtos.Count();
                }
            }

            // When no filter ran, for example with one bound only or more than 100 rows, every
            // entity returned by the repository is paged unchanged.
            if (produtos == null)
            {
                produtos = produtosLista.Entities;
            }

            // The last page is shortened to what remains. For example, total 23, page 3 and size
            // 10 give 23 - 20 = 3, so quant is 3. For a page past the end quant is zero or
            // negative, and Take then returns an empty list.
            var quant = pesquisa.TamanhoPagina;
            if (total - ((pesquisa.NumeroPagina - 1) * pesquisa.TamanhoPagina) < pesquisa.TamanhoPagina)
                quant = total - ((pesquisa.NumeroPagina - 1) * pesquisa.TamanhoPagina);

            // Skip removes (NumeroPagina - 1) * TamanhoPagina entries from the sequence, so page 2
            // with size 10 starts at the eleventh entry.
            PageMessage<Entidades.Produto.Produto> result = new PageMessage<Entidades.Produto.Produto>
            {
                ActualPage = pesquisa.NumeroPagina,
                PageSize = pesquisa.TamanhoPagina,
                Entities = produtos.Skip((pesquisa.NumeroPagina - 1) * pesquisa.TamanhoPagina).Take(quant).ToList(),
                RowsCount = total

            };

            return result;
        }

        /// <summary>
        /// Preenche a lista de produtos recebida por paremetro com os valores calculados de "PercentualDescontoMaximoAvancado" e "PercentualBonificacaoMaximaAvancada"
        /// </summary>
        /// <param name="produtoContract">Listagem de produtos resultantes de uma busca no BD</param>
        private void ObterDescontosMaximosBonificacoesProdutosOrcamento(ref PageMessage<PesquisarProdutoContract> produtoContract, Orcamento orcamento)
        {
            // Applies only to sales quotes whose payment form code and client segment code are
            // both above 7 and whose page has items. It then makes one repository call for all
            // codes on the page and copies the two percentages onto each product matched by code.
            if (orcamento.TipoOrcamento == TiposOrcamento.Venda && orcamento?.FormaPagamento.Codigo > 7 && orcamento?.Cliente?.Segmento.Codigo > 7 && produtoContract.Entities.HasItems() && orcamento != null)
            {
                var codigosProduto = produtoContract.Entities.Select(c => c.Codigo);
                var resultado = Spring.Data.DomainBase<Orcamento, IOrcamentoRepository, IOrcamentoRules>.Repository.CalcularDescontosBonificacoesListaProdutosOrcamento(codigosProduto, orcamento);
                foreach (var produto in produtoContract.Entities)
                {
                    var produtoAtual = resultado.Where(c => c.CodigoProduto == produto.Codigo).SingleOrDefault();
                    produto.PercentualDescontoMaximoAvancado = produtoAtual.PercentualDescontoMaximoAvancado;
                    produto.PercentualBonificacaoMaximaAvancada = produtoAtual.PercentualBonificacaoMaximaAvancada;
                }
            }
        }

        /// <summary>
        /// Same rule and bulk calculation as the overload above, applied to pages of
        /// ProdutoContract instead of search contracts.
        /// </summary>
        private void ObterDescontosMaximosBonificacoesProdutosOrcamento(ref PageMessage<ProdutoContract> produtoContract, Orcamento orcamento)
        {
            if (orcamento.TipoOrcamento == TiposOrcamento.Venda && orcamento?.FormaPagamento.Codigo > 7 && orcamento?.Cliente?.Segmento.Codigo > 7 && produtoContract.Entities.HasItems() && orcamento != null)
            {
                var codigosProduto = produtoContract.Entities.Select(c => c.Codigo);
                var resultado = Spring.Data.DomainBase<Orcamento, IOrcamentoRepository, IOrcamentoRules>.Repository.CalcularDescontosBonificacoesListaProdutosOrcamento(codigosProduto, orcamento);
                foreach (var produto in produtoContract.Entities)
                {
                    var produtoAtual = resultado.Where(c => c.CodigoProduto == produto.Codigo).SingleOrDefault();
                    produto.PercentualDescontoMaximoAvancado = produtoAtual.PercentualDescontoMaximoAvancado;
                    produto.PercentualBonificacaoMaximaAvancada = produtoAtual.PercentualBonificacaoMaximaAvancada;
                }
            }
        }

        /// <summary>
        /// Loads the quote with totals and checks by product code only, or by product code plus
        /// paint color when a color code was sent.
        /// </summary>
        public bool ProdutoAdicionadoOrcamento(ProdutoAdicionadoOrcamentoContract produto)
        {
            var orcamento = Orcamento.Obter(produto.IdentificadorOrcamento, true);
            return string.IsNullOrEmpty(produto.CodigoCorTinta) ? orcamento.ProdutoAdicionado(produto.CodigoProduto) : orcamento.ProdutoAdicionado(produto.CodigoProduto, produto.CodigoCorTinta);
        }

        /// <summary>
        /// Loads the quote with totals, finds the item by its identifier inside that quote and
        /// returns that item's stock across branches.
        /// </summary>
        public ProdutoFiliaisContract ListarEstoqueFiliaisProduto(string identificadorOrcamento, int identificador)
        {
            var orcamento = Orcamento.Obter(identificadorOrcamento, true);
            var itemOrcamento = orcamento.ObterItem(identificador);
            return itemOrcamento.ListarEstoquesFiliais();
        }
    }
    #endregion
}
