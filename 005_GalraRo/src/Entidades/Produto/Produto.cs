/*
 * Represents a product record, with its prices, stock per filial, lots, alternate references and
 * display values, and persists it through the repository of its domain base. Many derived
 * properties read system parameters through Parametro and query repositories on first use, then
 * cache the answer in a private nullable field for the life of the instance. Prices flow from
 * Preco, through an offer price that is used only when EmOferta holds, then through the
 * manufacturer discount, and finally through an optional cash discount in PrecoAVista. Stock, lot
 * and stock-record creation methods save new records right away rather than waiting for Salvar.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Entidades;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Fiscal.NotaFiscal.Entrada;
using GalraRo.Entidades.Produto.Estoque;
using GalraRo.Entidades.Produto.Lote;
using GalraRo.Entidades.Produto.Preco;
using GalraRo.Entidades.Seguranca;
using GalraRo.Produto.Contratos;
using GalraRo.Regras.Produto;
using GalraRo.Regras.Seguranca;
using GalraRo.Repositorios.Empresa;
using GalraRo.Repositorios.Produto;
using GalraRo.Repositorios.Produto.Estoque;
using GalraRo.Repositorios.Produto.Lote;
using GalraRo.Repositorios.Produto.Preco;
using GalraRo.Repositorios.Seguranca;
using GalraRo.Security;
using GalraRo.Spring.Data;
using Newtonsoft.Json;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Comum;
using GalraRo.Domain.Orcamento.Entities.Comum;
using System.Drawing;
using GalraRo.Domain.Orcamento.Entidades.NH.Produto;
using GalraRo.Domain.Orcamento.Entities;
using GalraRo.Domain.Orcamento.Entities.Produto;

#endregion

namespace GalraRo.Entidades.Produto
{
    public class Produto : DomainBase<Produto, IProdutoRepository, IProdutoRules>, ITransformable
    {
        #region Atributos

        /// <summary>
        /// Cache for CodigoProduto. It is filled the first time a non-empty key is resolved, and
        /// the setter can override it.
        /// </summary>
        private string _codigoProduto;
        private string _cor;
        private string _descricao;
        private string _descricaoLonga;

        private IList<ImagemProduto> _imagens;

        private IList<OutrasReferencias> _outrasReferencias;
        /// <summary>
        /// Per-instance caches for the lazy getters below. Once one of them holds a value, later
        /// changes to parameters, prices or stock are not seen unless the matching setter resets
        /// it.
        /// </summary>
        private double? _precoAVista;
        private bool? _emOferta;
        private double? _precoOferta;
        private double? _precoSemOferta;
        private double? _quantidadeEstoqueCD;

        private string _texto01;
        private string _texto02;
        private string _texto03;
        private string _texto04;
        private string _texto05;
        private string _texto06;
        private string _texto07;
        private string _texto08;
        private string _texto09;
        private string _texto10;

        #endregion Atributos

        #region Construtores

        public Produto() { }

        /// <summary>
        /// Keeps the given object in the base DynamicInstance property instead of copying its
        /// values into this entity.
        /// </summary>
        public Produto(Object dynamicInstance)
        {
            DynamicInstance = dynamicInstance;
        }

        #endregion Construtores

        #region Propriedades

        public virtual double? AliquotaICMS { get; set; }

        public virtual IList<ProdutoAreaVenda> AreasVenda { get; set; }
        public virtual string BloqueiaProduto { get; set; }

        public virtual int CadastroFranquia { get; set; }

        public virtual Classe Classe { get; set; }

        public virtual string ClassificacaoFiscal { get; set; }

        public virtual string Codigo { get; set; }

        public virtual string CodigoBarrasEmbalagem { get; set; }

        public virtual string CodigoCEST { get; set; }

        public virtual string CodigoFabricante { get; set; }

        public virtual string CodigoFoc { get; set; }

        public virtual int CodigoFornecedor { get; set; }

        public virtual string CodigoMensagem { get; set; }

        public virtual string CodigoNatureza { get; set; }

        public virtual string CodigoNCM { get; set; }

        /// <summary>
        /// The movement key is taken from the first non-empty parameter among
        /// CHAVE_MOVIMENTACAO_ORCAMENTO, CHAVEMOVIMFL and CHAVEMOVIM. "R" selects Referencia; any
        /// other value, including empty, selects Codigo. If the chosen source is empty, nothing
        /// sticks in the cache, so the lookup runs again on the next read.
        /// </summary>
        public virtual string CodigoProduto
        {
            get
            {
                if (!string.IsNullOrEmpty(_codigoProduto))
                    return _codigoProduto;

                var chaveMovimentacao = !string.IsNullOrEmpty(Parametro.Obter("CHAVE_MOVIMENTACAO_ORCAMENTO"))
                    ? Parametro.Obter("CHAVE_MOVIMENTACAO_ORCAMENTO")
                    : !string.IsNullOrEmpty(Parametro.Obter("CHAVEMOVIMFL")) ? Parametro.Obter("CHAVEMOVIMFL") : Parametro.Obter("CHAVEMOVIM");

                switch (chaveMovimentacao)
                {
                    case "R":
                        _codigoProduto = this.Referencia;
                        break;
                    case "C":
                        _codigoProduto = this.Codigo;
                        break;
                    default:
                        _codigoProduto = this.Codigo;
                        break;
                }

                return _codigoProduto;
            }
            set { _codigoProduto = value; }
        }

        public virtual double? ComissaoVenda { get; set; }

        public virtual string ComissaoVendaFormatado
        {
            get { return ComissaoVenda != null ? ComissaoVenda.Value.ToString("N2") : null; }
        }

        public virtual int ControleLote { get; set; }

        /// <summary>
        /// An explicitly set colour wins. Otherwise the colour is computed from availability, offer
        /// and stock on every read and is not cached.
        /// </summary>
        public virtual string Cor
        {
            get
            {
                if (!string.IsNullOrEmpty(_cor))
                    return _cor;
                else
                    return ObterCorSituacao();
            }
            set { _cor = value; }
        }

        public virtual double? Custo1 { get; set; }

        public virtual double? Custo2 { get; set; }

        public virtual DateTime? DataCusto { get; set; }

        public virtual DateTime? DataCadastro { get; set; }

        public virtual DateTime? DataPrecoCompra { get; set; }

        public virtual DateTime? DataUltimaAlteracaoCadastro { get; set; }

        public virtual string Descricao { get; set; }
        public virtual string DescricaoDisponibilidade { get; set; }

        /// <summary>
        /// The long description is shown only when UTILIZAR_DESCRICAO_LONGA_PRODUTOS is "S" and it
        /// has text after trimming; otherwise the trimmed short description is used.
        /// </summary>
        public virtual string DescricaoExibicao
        {
            get { return (Parametro.Igual("UTILIZAR_DESCRICAO_LONGA_PRODUTOS", "S") && !string.IsNullOrEmpty(DescricaoLonga.Trim())) ? DescricaoLonga.Trim() : Descricao.Trim(); }
        }

        public virtual string DescricaoLonga
        {
            get { return _descricaoLonga; }
            // Normalises null to an empty string and trims, so the stored value is never null once
            // the setter has run.
            set
            {
                _descricaoLonga = value;
                if (_descricaoLonga == null) _descricaoLonga = string.Empty;
                _descricaoLonga = _descricaoLonga.Trim();
            }
        }

        public virtual string DiasImportacao { get; set; }

        public virtual string DigitoVerificador { get; set; }

        public virtual Categoria Disponibilidade { get; set; }

        /// <summary>
        /// Read-only and computed once per instance through ProdutoEmOferta. That method may hit
        /// offer or promotion repositories, so the first read has a database cost.
        /// </summary>
        public virtual bool EmOferta
        {
            get
            {
                if (_emOferta.HasValue)
                    return _emOferta.Value;

                _emOferta = ProdutoEmOferta();

                return _emOferta.Value;
            }
        }

        public virtual IList<EstoqueProdutoFilial> Estoques { get; set; }

        public virtual bool ExisteImagem { get; set; }

        public virtual int? FlagEtiqueta { get; set; }

        public virtual double? FatorConversao { get; set; }

        public virtual string FatorConversaoFormatado
        {
            get { return FatorConversao != null ? FatorConversao.Value.ToString("N2") : null; }
        }

        public virtual double? FatorConversaoUnidade3 { get; set; }

        public virtual double? FatorConversaoUnidade4 { get; set; }

        public virtual double? FatorImportacao { get; set; }

        public virtual Fornecedor.Fornecedor Fornecedor { get; set; }

        /// <summary>
        /// Loaded lazily by product Codigo on first read. Assigning through the setter, including
        /// null, replaces the cache, and a null value triggers a reload on the next read.
        /// </summary>
        [JsonProperty("Imagens")]
        public virtual IList<ImagemProduto> Imagens
        {
            get { return _imagens ?? (_imagens = Repository.ListarImagens(Codigo)); }
            set { _imagens = value; }
        }

        public virtual double? IpiImportacao { get; set; }

        public virtual string Modelo { get; set; }

        public virtual string Observacao { get; set; }

        public virtual double? MarkupMinimoVenda { get; set; }
        public virtual double? DescontoFabricante { get; set; }

        public virtual int? ImprimirVolumeNotaFiscal { get; set; }

        public virtual double? Volume { get; set; }

        public virtual int? BloquearEncomenda { get; set; }

        public virtual int? BloquearPesagem { get; set; }

        public virtual int? PrazoEntrega { get; set; }

        public virtual int? CodigoEmbalagem { get; set; }

        public virtual int? CodigoComponente { get; set; }

        public virtual int? CodigoBase { get; set; }

        public virtual int? ProdutoControlado { get; set; }

        public virtual string CodigoProdutoExterno { get; set; }

        public virtual int? Embalagem { get; set; }

        public virtual string Origem { get; set; }

        public virtual IList<OutrasReferencias> OutrasReferencias { get; set; }

        public virtual int PaisOrigem { get; set; }

        public virtual double PesoLiquido { get; set; }

        public virtual double PesoBruto { get; set; }

        public virtual double Preco { get; set; }

        public virtual double PrecoAgregado { get; set; }

        public virtual string CodigoComprador { get; set; }

        /// <summary>
        /// Starts from PrecoCalculado, which includes the offer and the manufacturer discount. When
        /// EXIBIR_PRECO_COMISSAO_NA_CONSULTA_PRODUTOS is "S", it also subtracts a percentage taken
        /// from DESCONTO_A_VISTA_PARA_DEVOLUCAO, or from DESCONTO_VENDA_VISTA when the first is
        /// empty. Example: a calculated price of 200 with a discount of 5 gives 200 - 200 * 0.05 =
        /// 190. A discount of zero or less leaves the price unchanged.
        /// </summary>
        public virtual double PrecoAVista
        {
            get
            {
                if (_precoAVista.HasValue) return _precoAVista.Value;

                _precoAVista = PrecoCalculado;

                if (!Parametro.Igual("EXIBIR_PRECO_COMISSAO_NA_CONSULTA_PRODUTOS", "S"))
                    return _precoAVista.Value;

                var descontoDevolucaoVendaAVista = !string.IsNullOrEmpty(Parametro.Obter("DESCONTO_A_VISTA_PARA_DEVOLUCAO"))
                    ? Parametro.Obter("DESCONTO_A_VISTA_PARA_DEVOLUCAO").ToDouble()
                    : Parametro.Obter("DESCONTO_VENDA_VISTA").ToDouble();

                _precoAVista = descontoDevolucaoVendaAVista > 0 ? _precoAVista - ((_precoAVista) * (descontoDevolucaoVendaAVista / 100)) : _precoAVista;

                return _precoAVista.Value;
            }
            set { _precoAVista = value; }
        }

        /// <summary>
        /// The "C2" format uses the currency symbol and separators of the current culture.
        /// </summary>
        public virtual string PrecoAVistaFormatado => PrecoAVista.ToString("C2");

        /// <summary>
        /// Not cached: every read calls CalcularPreco again, although the EmOferta and PrecoOferta
        /// values it uses are themselves cached.
        /// </summary>
        public virtual double PrecoCalculado => CalcularPreco();

        public virtual double? PrecoCIF { get; set; }

        public virtual double? PrecoCIF2 { get; set; }

        public virtual double? PrecoCompra { get; set; }

        public virtual double? PrecoFOB { get; set; }

        public virtual double? PrecoFOB2 { get; set; }

        /// <summary>
        /// Once CalcularPrecoOferta has run, the field is never null again, so the offer lookup
        /// happens at most once per instance. A result of 0 is also cached.
        /// </summary>
        public virtual double? PrecoOferta
        {
            get
            {
                if(_precoOferta == null)
                    _precoOferta = CalcularPrecoOferta();
                return _precoOferta;
            }
        }

        public virtual double PrecoOriginal { get; set; }

        /// <summary>
        /// List price with only the manufacturer discount applied. The offer is ignored even when
        /// EmOferta is true.
        /// </summary>
        public virtual double PrecoSemOferta
        {
            get
            {
                if (_precoSemOferta.HasValue) return _precoSemOferta.Value;

                _precoSemOferta = CalcularPreco(false);
                return _precoSemOferta.Value;
            }
        }

        public virtual double Quantidade { get; set; }

        public virtual double? QuantidadeEmbalagem { get; set; }

        /// <summary>
        /// When EXIBIR_ESTOQUE_OUTRAS_FILIAIS is not "S", or when the logged user has no priority
        /// filial, the getter returns 0 without caching it, so the lookup is retried on the next
        /// read.
        /// </summary>
        public virtual double QuantidadeEstoqueCD
        {
            get
            {
                if (_quantidadeEstoqueCD.HasValue) return _quantidadeEstoqueCD.Value;

                if (!Parametro.Igual("EXIBIR_ESTOQUE_OUTRAS_FILIAIS", "S")) return _quantidadeEstoqueCD ?? 0;

                var usuario = DomainBase<Usuario, IUsuarioRepository, IUsuarioRules>.Repository.ObterUsuarioLogado();
                var filial = DomainBaseNoRules<FilialOrcamento, IFilialOrcamentoRepository>.Repository.ObterFilialPrioritariaUsuario(usuario);

                if(filial == null) return _quantidadeEstoqueCD ?? 0;

                // Picks the first stock record whose CodigoFilial matches the user's priority
                // filial. Available stock is quantity minus reserved quantity, for example 50 - 12
                // = 38. A missing record, or a null in either operand, yields 0, and that 0 is
                // cached.
                var estoque = Estoques != null && Estoques.Any() ? Estoques.FirstOrDefault(e => e.CodigoFilial == filial.Codigo) : null;

                _quantidadeEstoqueCD = ((estoque?.Quantidade) - (estoque?.QuantidadeReservada)) ?? 0;
                return _quantidadeEstoqueCD ?? 0;
            }
            set { _quantidadeEstoqueCD = value; }
        }

        public virtual double QuantidadeEstoqueFilial { get; set; }

        public virtual double QuantidadeEstoqueOutraFilial { get; set; }

        public virtual double? QuantidadeMinimaVenda { get; set; }

        public virtual string QuantidadeMinimaVendaFormatado
        {
            get { return QuantidadeMinimaVenda != null ? QuantidadeMinimaVenda.Value.ToString("N2") : null; }
        }

        public virtual double? QuantidadeMinimaVendaProduto { get; set; }

        public virtual double? QuantidadeMinimaAmostra { get; set; }

        public virtual double? QuantidadeVolume { get; set; }

        public virtual string Referencia { get; set; }

        public virtual string Serie { get; set; }

        public virtual Categoria SistemaTintometrico { get; set; }

        public virtual string Status { get; set; }

        public virtual string Status2 { get; set; }

        public virtual string Status3 { get; set; }

        public virtual string Status4 { get; set; }

        public virtual string Status5 { get; set; }

        public virtual int? TaxaFinanceiraEspecial { get; set; }

        public virtual int? TemEstocagem { get; set; }

        public virtual double? MargemLuc { get; set; }

        public virtual DateTime? DtUltRea { get; set; }

        public virtual string TextoNotaFiscal { get; set; }

        public virtual string TextoTecnico { get; set; }

        public virtual string Tipo { get; set; }

        public virtual string TipoComponente { get; set; }

        public virtual string TipoEntrega { get; set; }

        public virtual string Unidade1 { get; set; }

        public virtual string Unidade2 { get; set; }

        public virtual string Unidade3 { get; set; }

        public virtual string Unidade4 { get; set; }

        public virtual UnidadeMedida UnidadeMedida1 { get; set; }

        public virtual UnidadeMedida UnidadeMedida2 { get; set; }

        public virtual UnidadeMedida UnidadeMedida3 { get; set; }

        public virtual UnidadeMedida UnidadeMedida4 { get; set; }

        public virtual string UnidadeAgregado { get; set; }

        public virtual string UnidadeCompra { get; set; }

        public virtual bool? ConfereProduto { get; set; }

        public virtual string VendaSemQuantidadeDisponivel { get; set; }

        public virtual string DiaUltEnt { get; set; }

        public virtual string DiaUltCom { get; set; }

        public virtual string DiaUltVen { get; set; }

        public virtual string CodigoMaq { get; set; }

        public virtual string NumeroLote { get; set; }

        public virtual string CodigoColecao { get; set; }

        public virtual float QuantidadeUltimaCompra { get; set; }

        public virtual DateTime? DataUltimaCompra { get; set; }

        public virtual float IcmUltimaCompra { get; set; }

        public virtual IList<LoteProduto> Lotes { get; set; }

        public virtual IList<EmbalagemProduto> Embalagens { get; set; }

        public virtual IList<ProdutoAgregado> ProdutosAgregado { get; set; }

        public virtual string CodigoProdutoAgregado { get; set; }

        public virtual string CodigoProdutoAgregadoSugerido { get; set; }

        public virtual bool TemProdutoAgregado { get; set; }

        public virtual bool TemProdutoAgregadoSugerido { get; set; }

        public virtual double QuantidadeProdutoAgregado { get; set; }

        public virtual double QuantidadeProdutoAgregadoSugerido { get; set; }

        public virtual decimal? MarkupCalculado { get; set; }

        public virtual double AlturaCM { get; set; }

        public virtual double LarguraCM { get; set; }

        public virtual double ComprimentoCM { get; set; }

        #endregion Propriedades

        #region Métodos

        /// <summary>
        /// Example: Preco 100, EmOferta true, PrecoOferta 80 and DescontoFabricante 10 gives 80 -
        /// 80 * 0.10 = 72. An offer price of 0 or less is ignored, so the list price is used. With
        /// considerarOferta false, the offer properties are not read at all.
        /// </summary>
        public virtual double CalcularPreco(bool considerarOferta = true)
        {
            var preco = Preco;

            if (considerarOferta && EmOferta && PrecoOferta.HasValue && PrecoOferta.Value > 0)
                preco = PrecoOferta.Value;

            preco = AplicarDescontoFabricante(preco);

            return preco;
        }

        protected virtual bool ProdutoEmOferta()
        {
            // When GRUPO_OFERTAS is "S", only the promotion repository decides, and the
            // PRECO_LISTA_OFERTA flags are never consulted.
            var habilitaPromocao = Parametro.Igual("GRUPO_OFERTAS", "S");
            var codigoProduto = this.Codigo;
            var produtoEmOferta = false;
            
            if (habilitaPromocao)
            {
                produtoEmOferta = DomainBaseRepository<Promocao, IPromocaoRepository>.Repository.ProdutoEmOferta(codigoProduto); ;
            }
            else
            {
                var habilitaOferta = Parametro.Igual("PRECO_LISTA_OFERTA", "S");

                if (habilitaOferta)
                {
                    var conferirEstoqueOferta = Parametro.Igual("CONFERE_ESTOQUE_OFERTA", "S");
                    var listaOfertaPorFilial = Parametro.Igual("LISTA_OFERTAS_POR_FILIAL", "S");
                    var listaOfertaPorFormaPagamento = Parametro.Igual("LISTA_OFERTA_POR_CONDICAO_PAGAMENTO", "S");

                    // This is the baseline answer. Only the first enabled check below overwrites
                    // it, in the same order as CalcularPrecoOferta. It is not combined
                    // with them.
                    produtoEmOferta = DomainBaseRepository<Oferta, IOfertaRepository>.Repository.ProdutoEmOfertaSemEstoque(codigoProduto);

                    // In the filial branch, the offer at the user's filial with stock is checked
                    // first. The stock check across all filials is only the fallback. The filial
                    // code comes from the logged user's credential data.
                    if (conferirEstoqueOferta && listaOfertaPorFilial && UsuarioLogado.Current?.UserCredential != null)
                    {
                        produtoEmOferta =
                            DomainBaseRepository<Oferta, IOfertaRepository>.Repository.ProdutoEmOfertaComEstoqueFilial(codigoProduto, UsuarioLogado.Current.UserCredential.GetData<string>("CodigoFilial")) ||
                            DomainBaseRepository<Oferta, IOfertaRepository>.Repository.ProdutoEmOfertaComEstoque(codigoProduto);
                    }
                    // The plain stock check applies only when neither the filial nor the
                    // payment-form check applied.
                    else if (conferirEstoqueOferta && listaOfertaPorFormaPagamento)
                        produtoEmOferta = DomainBaseRepository<Oferta, IOfertaRepository>.Repository.ProdutoEmOfertaComEstoquePorFormaPagamento(codigoProduto);
                    else if (conferirEstoqueOferta)
                        produtoEmOferta = DomainBaseRepository<Oferta, IOfertaRepository>.Repository.ProdutoEmOfertaComEstoque(codigoProduto);
                    // Without a logged-in user and credential, the filial check is skipped.
                    else if (listaOfertaPorFilial && UsuarioLogado.Current?.UserCredential != null)
                    {
                        produtoEmOferta =
                            DomainBaseRepository<Oferta, IOfertaRepository>.Repository.ProdutoEmOfertaSemEstoqueComFilial(codigoProduto, UsuarioLogado.Current.UserCredential.GetData<string>("CodigoFilial")) ||
                            DomainBaseRepository<Oferta, IOfertaRepository>.Repository.ProdutoEmOfertaSemEstoqueSemFilial(codigoProduto);
                    }
                    // Whatever branch ran, a false answer gets one last chance through the lookup
                    // that ignores stock and filial. So with PRECO_LISTA_OFERTA on, a product
                    // found by that lookup is always reported as in offer.
                    if(!produtoEmOferta)
                        produtoEmOferta = DomainBaseRepository<Oferta, IOfertaRepository>.Repository.ProdutoEmOfertaSemEstoqueSemFilial(codigoProduto);
                }
            }

            return produtoEmOferta;
        }

        /// <summary>
        /// The branches use the same parameters and the same order as ProdutoEmOferta, so the price
        /// source matches the check that decided EmOferta. A result of 0 or less means no usable
        /// offer price; CalcularPreco then falls back to Preco.
        /// </summary>
        protected virtual double CalcularPrecoOferta()
        {
            // Under OFERTA_SELETIVA, the offer price equals the list price, so CalcularPreco
            // gives the same value with or without the offer.
            var habilitaOferta = Parametro.Igual("OFERTA_SELETIVA", "S");
            if (habilitaOferta)
            {
                return this.Preco;
            }


            var habilitaOferta2 = Parametro.Igual("PRECO_LISTA_OFERTA", "S");

            if (habilitaOferta2)
            {
                var conferirEstoqueOferta = Parametro.Igual("CONFERE_ESTOQUE_OFERTA", "S");
                var listaOfertaPorFilial = Parametro.Igual("LISTA_OFERTAS_POR_FILIAL", "S");
                var listaOfertaPorFormaPagamento = Parametro.Igual("LISTA_OFERTA_POR_CONDICAO_PAGAMENTO", "S");

                // The filial-specific offer price is preferred when it is positive. Otherwise the
                // offer price with stock across all filials is returned.
                if (conferirEstoqueOferta && listaOfertaPorFilial && UsuarioLogado.Current?.UserCredential != null)
                {

                    //Verificar se o produto esta em oferta e se tem estoque
                    var ofertaComFiltial = DomainBaseRepository<Oferta, IOfertaRepository>.Repository.ObterPrecoOfertaComEstoqueFilial(this.Codigo, UsuarioLogado.Current.UserCredential.Data?.CodigoFilial);
                    return ofertaComFiltial > 0
                        ? ofertaComFiltial
                        : DomainBaseRepository<Oferta, IOfertaRepository>.Repository.ObterPrecoEmOfertaComEstoque(this.Codigo);
                }
                else if (conferirEstoqueOferta && listaOfertaPorFormaPagamento)
                    return DomainBaseRepository<Oferta, IOfertaRepository>.Repository.ObterPrecoEmOfertaComEstoquePorFormaPagamento(this.Codigo);
                else if (conferirEstoqueOferta)
                    return DomainBaseRepository<Oferta, IOfertaRepository>.Repository.ObterPrecoEmOfertaComEstoque(this.Codigo);
                else if (listaOfertaPorFilial && UsuarioLogado.Current?.UserCredential != null)
                {
                    // Without stock checking, a positive offer price for the user's filial wins.
                    // Otherwise the price is read from the offer list that ignores both stock and
                    // filial.
                    var ofertaComFilialSemEstoque = DomainBaseRepository<Oferta, IOfertaRepository>.Repository.ObterPrecoEmOfertaSemEstoqueComFilial(this.Codigo, UsuarioLogado.Current.UserCredential.Data?.CodigoFilial);
                    return ofertaComFilialSemEstoque > 0
                        ? ofertaComFilialSemEstoque
                        : DomainBaseRepository<Oferta, IOfertaRepository>.Repository.ObterPrecoEmOfertaSemEstoqueSemFilial(this.Codigo);
                }
                else
                    return DomainBaseRepository<Oferta, IOfertaRepository>.Repository.ObterPrecoEmOfertaSemEstoqueSemFilial(this.Codigo);
            }

            // With no offer list enabled, the offer price is the regular list price; the
            // manufacturer discount is applied by CalcularPreco.
            return this.Preco;
        }

        /// <summary>
        /// A null price counts as 0, and a null DescontoFabricante counts as 0%, so the price comes
        /// back unchanged. The discount is a percentage off the given value. Example: 80 with 10
        /// gives 72.
        /// </summary>
        protected double AplicarDescontoFabricante(double? preco)
        {
            var retorno = preco ?? 0;

            retorno = retorno - (retorno * ((DescontoFabricante ?? 0) / 100));

            return retorno;
        }

        /// <summary>
        /// A known availability NomeInterno decides the colour first. Any other name, or a null
        /// Disponibilidade, falls through to the checks for offer, then filial stock of zero or
        /// less, then a default. Reading EmOferta here can trigger the offer lookup.
        /// </summary>
        private string ObterCorSituacao()
        {
            if (Disponibilidade != null)
            {
                switch (Disponibilidade.NomeInterno)
                {
                    case "DISPONIBILIDADE_DE_COMPRA_FORA_DE_LINHA":
                        return Color.FromArgb(0, 200, 0).ToHex();
                    case "DISPONIBILIDADE_DE_COMPRA_FORA_DO_MIX":
                        return Color.FromArgb(128, 0, 0).ToHex();
                    case "DISPONIBILIDADE_DE_COMPRA_ENCOMENDA":
                        return Color.FromArgb(236, 120, 15).ToHex();
                }
            }
            return EmOferta ? Color.FromArgb(0, 0, 255).ToHex() : QuantidadeEstoqueFilial <= 0 ? Color.FromArgb(255, 0, 0).ToHex() : Color.FromArgb(0, 0, 0).ToHex();
        }

        /// <summary>
        /// Retorna o estoque do produto de acordo com a filial de destino; se não existir, cria-o, exceto na impressão do orçamento, quando retorna null.
        /// </summary>
        public virtual EstoqueProdutoFilial ObterEstoqueFilial(string codigoFilial, bool impressaoOrcamento = false)
        {
            // The message text goes in as the parameter name of the exception.
            if (string.IsNullOrEmpty(codigoFilial)) throw new ArgumentNullException("Código da filial é obrigatório");

            // When no record exists for the filial, quote printing gets null and every other
            // caller gets a newly created and saved record. When one exists, SingleOrDefault
            // throws if the list holds two records for the same filial.
            if (Estoques == null || !Estoques.Where(x => x.CodigoFilial.Equals(codigoFilial)).Any())
                return impressaoOrcamento ? null : CriarEstoque(codigoFilial);
            else
                return Estoques.Where(x => x.CodigoFilial.Equals(codigoFilial)).SingleOrDefault();
        }

        /// <summary>
        /// Nullable dates set to DateTime.MinValue are stored as null before saving. Flush is
        /// called right after SaveOrUpdate, so the write reaches the database within this call
        /// instead of waiting for a later flush.
        /// </summary>
        public virtual void Salvar()
        {
            if (DataCusto == DateTime.MinValue)
                DataCusto = null;

            if (DataPrecoCompra == DateTime.MinValue)
                DataPrecoCompra = null;

            if (DataUltimaAlteracaoCadastro == DateTime.MinValue)
                DataUltimaAlteracaoCadastro = null;

            if (DataUltimaCompra == DateTime.MinValue)
                DataUltimaCompra = null;

            Repository.SaveOrUpdate(this);
            Repository.Flush();
        }

        /// <summary>
        /// A positive factor passed by the caller always wins. Otherwise the unit is compared,
        /// after trimming and upper-casing, against units 4, 3 and 2 in that order, and the first
        /// match supplies its stored factor, which must then have a value. With no match, the
        /// factor stays 1 and the quantity is treated as already in the first unit. Example: 3 of a
        /// unit with factor 12 gives 36.
        /// </summary>
        public virtual double ConverterQuantidadeParaPrimeiraUnidade(double quantidadeOriginal, double fatorConversaoOriginal, string unidadeOriginal)
        {
            double fatorConversao = 1;

            unidadeOriginal = unidadeOriginal.ToUpper().Trim();

            if (fatorConversaoOriginal > 0)
            {
                fatorConversao = fatorConversaoOriginal;
            }
            else if (UnidadeMedida4 != null && unidadeOriginal == UnidadeMedida4.Sigla.ToUpper().Trim())
            {
                fatorConversao = (double)this.FatorConversaoUnidade4.Value;
            }
            else if (UnidadeMedida3 != null && unidadeOriginal == UnidadeMedida3.Sigla.ToUpper().Trim())
            {
                fatorConversao = (double)this.FatorConversaoUnidade3.Value;
            }
            else if (UnidadeMedida2 != null && unidadeOriginal == UnidadeMedida2.Sigla.ToUpper().Trim())
            {
                fatorConversao = (double)this.FatorConversao.Value;
            }

            return quantidadeOriginal * fatorConversao;
        }

        /// <summary>
        /// A null or empty input list does nothing.
        /// </summary>
        public virtual void AtualizarOutrasReferencias(IList<OutrasReferenciasContract> outrasReferencias)
        {
            if (outrasReferencias == null || !outrasReferencias.Any()) return;

            foreach (var referencia in outrasReferencias)
            {
                // The reference is matched against this product's own list first. Only a new one
                // is checked in the repository for another product already holding it. If another
                // product has it, the reference is logged and skipped. Otherwise it is created and
                // added, and the list is created if it was null.
                var outraReferencia = OutrasReferencias?.FirstOrDefault(o => o.Referencia == referencia.Referencia);

                if (outraReferencia == null)
                {
                    var produtoComReferenciaJaCadastrado = Repository.ConsultarJaExisteOutraReferencia(referencia.Referencia, referencia.CodigoProduto);
                    if (produtoComReferenciaJaCadastrado == null)
                    {
                        outraReferencia = new OutrasReferencias(this, referencia.Referencia);
                        OutrasReferencias = OutrasReferencias ?? new List<OutrasReferencias>();
                        OutrasReferencias.Add(outraReferencia);
                    }
                    else
                    {
                        Logger.Info($"Data/hora:{DateTime.Now} Referência {referencia.Referencia} já existe para o produto {produtoComReferenciaJaCadastrado}");
                    }
                }

                // The EAN barcode is copied for both existing and newly added references. If the
                // input repeats a reference, the second entry finds the one added earlier and
                // overwrites its barcode.
                if (outraReferencia != null)
                    outraReferencia.CodigoBarraEAN = referencia.CodigoBarraEAN;
            }
        }

        /// <summary>
        /// All four criteria must match with ==. It returns null when no lot matches and throws
        /// when more than one does.
        /// </summary>
        public virtual LoteProduto ObterLote(FilialOrcamento filial, string nomeLote, Item bitola, Item tonalidade)
        {
            return Lotes.Where(x => x.Filial == filial).Where(x => x.Nome == nomeLote).Where(x => x.Bitola == bitola).Where(x => x.Tonalidade == tonalidade).SingleOrDefault();
        }

        /// <summary>
        /// The lot is stamped with the logged user's OidUsuario and the current time. Its internal
        /// lot number comes from DefinirProximoLoteInterno, fed with the highest LoteInterno
        /// already in Lotes.
        /// </summary>
        public virtual LoteProduto CriarLote(FilialOrcamento filial, string nomeLote, Item bitola, Item tonalidade, double quantidade, bool venderSomenteSaldo, double percentualComissao, NotaFiscalEntrada notaFiscalEntrada)
        {
            var lote = new LoteProduto()
            {
                CodigoFilial = filial.Codigo,
                Filial = filial,
                Produto = this,
                Nome = nomeLote,
                Bitola = bitola,
                Tonalidade = tonalidade,
                Quantidade = quantidade,
                NotaFiscalEntrada = notaFiscalEntrada,
                OidUsuario = UsuarioLogado.Current.UserCredential.GetData<int>("OidUsuario"),
                VenderSaldoOferta = venderSomenteSaldo,
                PercentualComissao = percentualComissao,
                DataLote = DateTime.Now,
                Data = DateTime.Now
            };

            var ultimoLoteInterno = Lotes.Max(x => x.LoteInterno);

            lote.DefinirProximoLoteInterno(ultimoLoteInterno);

            // A unique key built from the product code plus the new internal lot number is saved
            // before the lot itself, so both rely on the LoteInterno set just above.
            var chave = new ChaveUnica();
            chave.DefinirChave(ChaveUnicaPrefixo.LoteInternoProduto, $"{lote.Produto.Codigo}{lote.LoteInterno}");

            chave.SaveOrUpdate();
            DomainBaseNoRules<LoteProduto, ILoteProdutoRepository>.Repository.SaveOrUpdate(lote);


            return lote;
        }

        /// <summary>
        /// The new record carries only the product and filial code, and it is saved immediately
        /// rather than at the next Salvar.
        /// </summary>
        public virtual EstoqueProdutoFilial CriarEstoque(string codigoFilial)
        {
            var estoque = new EstoqueProdutoFilial
            {
                Produto = this,
                CodigoFilial = codigoFilial
            };

            estoque.SaveOrUpdate();

            return estoque;
        }

        /// <summary>
        /// Calls ObterEstoqueFilial without the printing flag, so a filial with no stock record
        /// gets one created and saved as a side effect. If the stock record accepts the quantity,
        /// the method returns true at once.
        /// </summary>
        public virtual bool ValidarQuantidadeMinimaVenda(double quantidade, string codigoFilial)
        {
            var estoque = ObterEstoqueFilial(codigoFilial);
            var produtoVendaFracionada = estoque.ValidarQuantidadeMinimaVenda(quantidade);

            if (!produtoVendaFracionada)
            {
                var conferenciaRealizada = 0;
                // With no positive minimum sale quantity, a quantity the stock record rejected is
                // refused outright.
                if (this.QuantidadeMinimaVenda == null || this.QuantidadeMinimaVenda <= 0)
                    return false;

                // Passes only when the quantity divided by the minimum forms a whole number.
                // Example: 10 / 2.5 = 4 parses and passes, while 10 / 3 yields a fraction that
                // fails to parse and throws with the minimum in the message.
                if (!Int32.TryParse((quantidade / this.QuantidadeMinimaVenda).ToString(), out conferenciaRealizada))
                    throw new NullReferenceException("Não é permitida a conferência fracionada. Quantidade mínima para conferência no produto [" + this.QuantidadeMinimaVenda.ToString() + "].");
            }

            return true;
        }

        #endregion Métodos
    }
}
