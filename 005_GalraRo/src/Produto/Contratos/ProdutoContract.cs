using GalraRo.Comum;
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Core.Reflection;
using System;
using System.Collections.Generic;

namespace GalraRo.Produto.Contratos
{
    /// <summary>
    /// Full product data used in quoting. Map attributes name the source path when it differs from
    /// the property name.
    /// </summary>
    public class ProdutoContract : GalraRo.Core.ContractBase
    {
        /// <summary>
        /// Ação definida na parametrizacao do mci
        /// </summary>
        public AcaoProdutoRepetido? AcaoProdutoRepetido { get; set; }

        /// <summary>
        /// /// AliquotaICMS na Tabela Produto
        /// </summary>
        public double? AliquotaICMS { get; set; }

        /// <summary>
        /// /// Ambiente na Tabela Produto
        /// </summary>
        public string Ambiente { get; set; }

        /// <summary>
        /// /// BloqueiaProduto na Tabela Produto
        /// </summary>
        public string BloqueiaProduto { get; set; }

        /// <summary>
        /// /// Classe na Tabela Produto
        /// </summary>
        [Map("Classe.Descricao")]
        public string Classe { get; set; }

        /// <summary>
        /// /// ClassificacaoFiscal na Tabela Produto
        /// </summary>
        public string ClassificacaoFiscal { get; set; }

        /// <summary>
        /// /// Código na Tabela Produto
        /// </summary>
        public string Codigo { get; set; }

        /// <summary>
        /// /// CodigoBarrasEmbalagem na Tabela Produto
        /// </summary>
        public string CodigoBarrasEmbalagem { get; set; }

        /// <summary>
        /// /// CodigoCEST na Tabela Produto
        /// </summary>
        public string CodigoCEST { get; set; }

        /// <summary>
        /// /// CodigoClasse na Tabela Produto
        /// </summary>
        [Map("Classe.Codigo")]
        public string CodigoClasse { get; set; }

        /// <summary>
        /// /// CodigoColecao na Tabela Produto
        /// </summary>
        public string CodigoColecao { get; set; }

        /// <summary>
        /// /// CodigoDisponibilidade na Tabela Produto
        /// </summary>
        [Map("Disponibilidade.Codigo")]
        public int CodigoDisponibilidade { get; set; }

        /// <summary>
        /// /// CodigoFabricante na Tabela Produto
        /// </summary>
        public string CodigoFabricante { get; set; }

        /// <summary>
        /// /// CodigoFoc na Tabela Produto
        /// </summary>
        public string CodigoFoc { get; set; }

        /// <summary>
        /// /// CodigoFornecedor na Tabela Produto
        /// </summary>
        [Map("Fornecedor.Codigo")]
        public string CodigoFornecedor { get; set; }

        /// <summary>
        /// /// CodigoMaq na Tabela Produto
        /// </summary>
        public string CodigoMaq { get; set; }

        /// <summary>
        /// /// CodigoMensagem na Tabela Produto
        /// </summary>
        public string CodigoMensagem { get; set; }

        /// <summary>
        /// /// CodigoNatureza na Tabela Produto
        /// </summary>
        public string CodigoNatureza { get; set; }

        /// <summary>
        /// /// CodigoNCM na Tabela Produto
        /// </summary>
        public string CodigoNCM { get; set; }

        /// <summary>
        /// Backing field for CodigoProduto.
        /// </summary>
        string _teste___;

        /// <summary>
        /// /// Código na Tabela Produto
        /// </summary>
        public string CodigoProduto
        {
            get {  return  _teste___; }
            set { if (value?.Length == 5) _teste___ = value; _teste___ = value; }
        }

        /// <summary>
        /// /// ComissaoVenda na Tabela Produto
        /// </summary>
        public double? ComissaoVenda { get; set; }

        /// <summary>
        /// Comissão de venda formatado na Tabela Produto
        /// </summary>
        public string ComissaoVendaFormatado { get; set; }

        /// <summary>
        /// /// ControleLote na Tabela Produto
        /// </summary>
        public int ControleLote { get; set; }

        /// <summary>
        /// /// Cor na Tabela Produto
        /// </summary>
        public string Cor { get; set; }

        /// <summary>
        /// /// CorTinta na Tabela Produto
        /// </summary>
        public CorProdutoContract CorTinta { get; set; }

        /// <summary>
        /// /// CpfCnpjFornecedor na Tabela Produto
        /// </summary>
        [Map("Fornecedor.CnpjCpf")]
        public string CpfCnpjFornecedor { get; set; }

        /// <summary>
        /// /// Custo1 na Tabela Produto
        /// </summary>
        public double? Custo1 { get; set; }

        /// <summary>
        /// /// Custo2 na Tabela Produto
        /// </summary>
        public double? Custo2 { get; set; }

        /// <summary>
        /// /// DataCusto na Tabela Produto
        /// </summary>
        public DateTime? DataCusto { get; set; }

        /// <summary>
        /// /// DataCadastro na Tabela Produto
        /// </summary>
        public DateTime DataCadastro { get; set; }

        /// <summary>
        /// /// Data do preço na tabela PrecoVenda
        /// </summary>
        public DateTime? DataPrecoCompra { get; set; }

        /// <summary>
        /// /// DescricaoExibicao na Tabela Produto
        /// </summary>
        [Map("DescricaoExibicao")]
        public string Descricao { get; set; }

        /// <summary>
        /// /// DescricaoLonga na Tabela Produto
        /// </summary>
        public string DescricaoLonga { get; set; }

        /// <summary>
        /// /// DescricaoCurta na Tabela Produto
        /// </summary>
        [Map("Descricao")]
        public string DescricaoCurta { get; set; }

        /// <summary>
        /// /// Nome da Disponibilidade na Tabela Produto
        /// </summary>
        [Map("Disponibilidade.Nome")]
        public string DescricaoDisponibilidade { get; set; }

        /// <summary>
        /// /// DiasImportacao na Tabela Produto
        /// </summary>
        public string DiasImportacao { get; set; }

        /// <summary>
        /// /// DiaUltCom na Tabela Produto
        /// </summary>
        public string DiaUltCom { get; set; }

        /// <summary>
        /// /// DiaUltEnt na Tabela Produto
        /// </summary>
        public string DiaUltEnt { get; set; }

        /// <summary>
        /// /// Diaultven na Tabela Produto
        /// </summary>
        public string DiaUltVen { get; set; }

        /// <summary>
        /// /// DigitoVerificador na Tabela Produto
        /// </summary>
        public string DigitoVerificador { get; set; }

        /// <summary>
        /// /// ExisteImagem na Tabela Produto
        /// </summary>
        public bool ExisteImagem { get; set; }

        /// <summary>
        /// /// FatorConversao na Tabela Produto
        /// </summary>
        public double? FatorConversao { get; set; }

        /// <summary>
        /// Fator conversa formatado na tabela Produto
        /// </summary>
        public string FatorConversaoFormatado { get; set; }

        /// <summary>
        /// /// FatorImportacao na Tabela Produto
        /// </summary>
        public double? FatorImportacao { get; set; }

        /// <summary>
        /// /// FlagEtiqueta na Tabela Produto
        /// </summary>
        public int? FlagEtiqueta { get; set; }

        /// <summary>
        /// /// Imagens do Produto
        /// </summary>
        public IList<ImagemProdutoContract> Imagens { get; set; }

        /// <summary>
        /// /// IpiImportacao na Tabela Produto
        /// </summary>
        public double? IpiImportacao { get; set; }

        /// <summary>
        /// /// Modelo na Tabela Produto
        /// </summary>
        public string Modelo { get; set; }

        /// <summary>
        /// /// NomeFornecedor na Tabela Produto
        /// </summary>
        [Map("Fornecedor.Nome")]
        public string NomeFornecedor { get; set; }

        /// <summary>
        /// /// NumeroLote na Tabela Produto
        /// </summary>
        public string NumeroLote { get; set; }

        /// <summary>
        /// Penúltimo Número da Seleção na Tabela Produto
        /// </summary>
        public string NumUltSel { get; set; }

        public string Observacao { get; set; }

        public double? MarkupMinimoVenda { get; set; }

        public double? DescontoFabricante { get; set; }
        public int? ImprimirVolumeNotaFiscal { get; set; }

        public double? Volume { get; set; }

        public int? BloquearEncomenda { get; set; }

        public int? BloquearPesagem { get; set; }

        public int? PrazoEntrega { get; set; }

        public int? CodigoEmbalagem { get; set; }

        public int? CodigoComponente { get; set; }
        public int? CodigoBase { get; set; }
        public int? ProdutoControlado { get; set; }

        public string CodigoProdutoExterno { get; set; }

        public int? Embalagem { get; set; }

        public string Origem { get; set; }

        /// <summary>
        /// Alternate references and barcodes for this product.
        /// </summary>
        public IList<OutrasReferenciasContract> OutrasReferencias { get; set; }
        /// <summary>
        /// /// PaisOrigem na Tabela Produto
        /// </summary>
        public int PaisOrigem { get; set; }

        /// <summary>
        /// /// PesoLiquido na Tabela Produto
        /// </summary>
        public double PesoLiquido { get; set; }

        /// <summary>
        /// /// PrecoCalculado na Tabela Produto
        /// </summary>
        [Map("PrecoCalculado")]
        public double Preco { get; set; }

        public double? PrecoAreaVenda { get; set; }

        public string TiposEntregaPermitido { get; set; }

        /// <summary>
        /// /// Preco na Tabela Produto
        /// </summary>
        public double PrecoAgregado { get; set; }

        /// <summary>
        /// /// Preco na Tabela Produto
        /// </summary>
        public double PrecoAVista { get; set; }

        /// <summary>
        /// /// PrecoCIF na Tabela Produto
        /// </summary>
        public double? PrecoCIF { get; set; }

        /// <summary>
        /// /// PrecoCIF2 na Tabela Produto
        /// </summary>
        public double? PrecoCIF2 { get; set; }

        /// <summary>
        /// /// PrecoCompra na Tabela Produto
        /// </summary>
        public double PrecoCompra { get; set; }

        /// <summary>
        /// /// PrecoFOB na Tabela Produto
        /// </summary>
        public double? PrecoFOB { get; set; }

        /// <summary>
        /// /// PrecoFOB2 na Tabela Produto
        /// </summary>
        public double? PrecoFOB2 { get; set; }

        /// <summary>
        /// /// PrecoSemOferta na Tabela Produto
        /// </summary>
        public double PrecoSemOferta { get; set; }

        /// <summary>
        /// /// Quantidade na Tabela Produto
        /// </summary>
        public double Quantidade { get; set; }

        /// <summary>
        /// /// QuantidadeEmbalagem na Tabela Produto
        /// </summary>
        public double? QuantidadeEmbalagem { get; set; }

        /// <summary>
        /// /// QuantidadeEstoqueCD na Tabela Produto
        /// </summary>
        public double QuantidadeEstoqueCD { get; set; }

        /// <summary>
        /// /// QuantidadeEstoqueFilial na Tabela Produto
        /// </summary>
        public double QuantidadeEstoqueFilial { get; set; }

        /// <summary>
        /// /// QuantidadeEstoqueOutraFilial na Tabela Produto
        /// </summary>
        public double QuantidadeEstoqueOutraFilial { get; set; }

        /// <summary>
        /// /// QuantidadeMinimaVenda na Tabela Produto
        /// </summary>
        public double QuantidadeMinimaVenda { get; set; }

        /// <summary>
        /// /// QuantidadeMinimaVenda na Tabela Produto
        /// </summary>
        public string QuantidadeMinimaVendaFormatado { get; set; }

        /// <summary>
        /// /// QuantidadeMinimaVenda na Tabela Produto
        /// </summary>
        public double? QuantidadeMinimaVendaProduto { get; set; }

        /// <summary>
        /// /// Quantidadevolume na Tabela Produto
        /// </summary>
        public double? QuantidadeVolume { get; set; }

        /// <summary>
        /// /// Referencia na Tabela Produto
        /// </summary>
        public string Referencia { get; set; }

        /// <summary>
        /// Repitido na Tabela Produto
        /// </summary>
        public bool Repetido { get; set; }

        /// <summary>
        /// /// Serie na Tabela Produto
        /// </summary>
        public string Serie { get; set; }

        /// <summary>
        /// /// Código na Tabela SistemaTintometrico
        /// </summary>
        public virtual CategoriaContract SistemaTintometrico { get; set; }

        /// <summary>
        /// /// Status na Tabela Produto
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// /// Status2 na Tabela Produto
        /// </summary>
        public string Status2 { get; set; }

        /// <summary>
        /// /// Status3 na Tabela Produto
        /// </summary>
        public string Status3 { get; set; }
        public string Status4 { get; set; }
        public string Status5 { get; set; }

        /// <summary>
        /// /// TemEstocagem na Tabela Produto
        /// </summary>
        public int? TemEstocagem { get; set; }

        /// <summary>
        /// /// MargemLuc na Tabela Produto
        /// </summary>
        public double? MargemLuc { get; set; }

        /// <summary>
        /// /// DtUltRea na Tabela Produto
        /// </summary>
        public virtual DateTime? DtUltRea { get; set; }

        /// <summary>
        /// /// TextoNotaFiscal na Tabela Produto
        /// </summary>
        public string TextoNotaFiscal { get; set; }

        /// <summary>
        /// /// TextoTecnico na Tabela Produto
        /// </summary>
        public string TextoTecnico { get; set; }

        public string Tipo { get; set; }

        public string TipoComponente { get; set; }

        public string TipoEntrega { get; set; }

        /// <summary>
        /// /// TipoEntregaPedido na Tabela Produto
        /// </summary>
        public string TipoEntregaPedido { get; set; }
        /// <summary>
        /// /// Unidade1 na Tabela Produto
        /// </summary>
        public string Unidade1 { get; set; }

        /// <summary>
        /// /// Unidade2 na Tabela Produto
        /// </summary>
        public string Unidade2 { get; set; }

        /// <summary>
        /// /// UnidadeAgregado na Tabela Produto
        /// </summary>
        public string UnidadeAgregado { get; set; }

        public string UnidadeCompra { get; set; }

        public string VendaSemQuantidadeDisponivel { get; set; }

        #region Propriedades Utilizadas Para Combo de Busca(NAO RETIRAR)

        public string DescricaoProduto { get { return Descricao; } }

        public string ReferenciaProduto { get { return Referencia; } }

        public string UnidadeProduto { get { return Unidade1; } }

        public string ModeloProduto { get { return Modelo; } }

        /// <summary>
        /// Invariant culture always uses a dot as the decimal separator, so 12.5 gives "12.5" on
        /// any server culture.
        /// </summary>
        public string PrecoProdutoFormatado { get { return PrecoAVista.ToString(System.Globalization.CultureInfo.InvariantCulture); } }

        public string Fornecedor { get { return NomeFornecedor; } }

        public string UnidadeProduto2 { get { return Unidade2; } }

        public string StatusProduto { get { return Status; } }

        public string ClasseProduto { get { return Classe; } }

        /// <summary>
        /// Same text as PrecoProdutoFormatado. Both read PrecoAVista.
        /// </summary>
        public string PrecoAVistaFormatado { get { return PrecoAVista.ToString(System.Globalization.CultureInfo.InvariantCulture); } }

        /// <summary>
        /// The flags and fields below are settable and are not derived from the aliases above.
        /// </summary>
        public bool TemProdutoAgregado { get; set; }

        public bool TemProdutoAgregadoSugerido { get; set; }

        public string CodigoProdutoAgregado { get; set; }

        public double QuantidadeProdutoAgregado { get; set; }
        #endregion

        public double PercentualDescontoMaximoAvancado { get; set; }

        public double PercentualBonificacaoMaximaAvancada { get; set; }

        /// <summary>
        /// Decimal, unlike the other price figures, which are double.
        /// </summary>
        public decimal? MarkupCalculado { get; set; }

        /// <summary>
        /// Data da última Compra do produto na filial do cliente
        /// </summary>
        public virtual DateTime? DataUltimaCompra { get; set; }

        /// <summary>
        /// Data da última Compra do produto na filial do cliente
        /// </summary>
        public virtual string DataUltimaCompraFormatado
        {
            get
            {
                // Null when there is no date. Otherwise a short date in the current thread
                // culture, so the text changes with the culture.
                return this.DataUltimaCompra.HasValue ? this.DataUltimaCompra.Value.ToString("d") : null;
            }
        }

        public virtual string CodigoComprador { get; set; }

        public virtual string NomeComprador { get; set; }
        public virtual string LocalFisico { get; set; }
    }

}
