/*
 * Holds three product entities. A saved product search renders its JSON filter as readable summary
 * text. A product image's path getter turns stored file paths into web URLs from configured
 * settings. An alternate product reference compares by value. HistoricoPesquisa deserializes
 * Filtro into FiltrosListarProdutosContract when FiltroFormatado is read. For tintometric-system
 * and availability names it queries the product repository. ImagemProduto reads FenixConfig on
 * every Caminho read and stores only the raw path.
 */
using GalraRo.Core;
using GalraRo.Produto.Contratos;
using GalraRo.Regras.Produto;
using GalraRo.Repositorios.Produto;
using GalraRo.Spring.Data;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Text;

namespace GalraRo.Entidades.Produto
{
    public class HistoricoPesquisa : DomainBaseRepository<HistoricoPesquisa, IHistoricoPesquisaRepository>
    {
        /// <summary>
        /// Backing text for FiltroFormatado; null or empty means it still has to be built from
        /// Filtro.
        /// </summary>
        private string _filtroFormatado;

        public virtual DateTime Data { get; set; }
        public virtual string Filtro { get; set; }
        public virtual string FiltroFormatado { 
            get 
            {
                // The built text is stored on first read, but an empty result (no filter set, or a
                // failure) is not kept, so FormatarFiltro runs again on every read until it
                // returns text or a value is assigned.
                return string.IsNullOrEmpty(_filtroFormatado) ? _filtroFormatado = FormatarFiltro() : _filtroFormatado;
            } 
            set
            {
                _filtroFormatado = value;
            } 
        }
        public virtual int Id { get; set; }
        public virtual bool Selecionado { get; set; }
        /// <summary>
        /// Selected entries get the extra "ativo" class on top of "icone-pin".
        /// </summary>
        public virtual string SelecionadoClass { get { return Selecionado ? "icone-pin ativo" : "icone-pin"; } }
        public virtual int TipoPesquisa { get; set; }
        public virtual int Usuario { get; set; }
        public virtual int? OidCliente { get; set; }
        public virtual string CodVendedor { get; set; }

        /// <summary>
        /// Appends one " - Label: value" segment per filter that is set, in this fixed order. Any
        /// exception, such as invalid JSON, a null result or a failed lookup, returns an empty
        /// string for the whole summary.
        /// </summary>
        private string FormatarFiltro()
        {
            try
            {
                FiltrosListarProdutosContract filtro = JsonConvert.DeserializeObject<FiltrosListarProdutosContract>(Filtro);
                StringBuilder stringBuilder = new StringBuilder();

                if (filtro.Codigo != null)
                    stringBuilder.Append(" - Código: " + filtro.Codigo);

                if (filtro.Descricao != null)
                    stringBuilder.Append(" - Descrição: " + filtro.Descricao);

                if (filtro.Referencia != null)
                    stringBuilder.Append(" - Referência: " + filtro.Referencia);

                // Presence is tested on Classe, but the text shown comes from ClasseProduto;
                // Fornecedor and NomeFornecedor below work the same way.
                if (filtro.Classe != null)
                    stringBuilder.Append(" - Classe: " + filtro.ClasseProduto);

                if (filtro.Fornecedor != null)
                    stringBuilder.Append(" - Fornecedor: " + filtro.NomeFornecedor);
                
                if (filtro.CodigoFabricante != null)
                    stringBuilder.Append(" - Código do Fabricante: " + filtro.CodigoFabricante);

                // "0" means no system was chosen. Any other value, null included, goes to the
                // lookup, and no segment is added when no code matches.
                if (filtro.SistemaTintometrico != "0")
                {
                    // Codes are compared as strings because the filter stores the selected code as
                    // text.
                    var st = DomainBase<Produto, IProdutoRepository, IProdutoRules>.Repository.ConsultarSistemaTintometrico().FirstOrDefault(o => o.Codigo.ToString() == filtro.SistemaTintometrico);
                    if (st != null)
                        stringBuilder.Append(" - Sistema Tintométrico: " + st.Descricao);
                }

                if (filtro.TextoTecnico != null)
                    stringBuilder.Append(" - Texto Técnico: " + filtro.TextoTecnico);

                if (filtro.ModeloProduto != null)
                    stringBuilder.Append(" - Modelo: " + filtro.ModeloProduto);

                if (filtro.ProdutoEmTransito)
                    stringBuilder.Append(" - Apenas Produto em Trânsito: Sim");

                // Only the literal "on" counts. The change to "1" affects only this deserialized
                // copy, not the Filtro JSON.
                if (filtro.ProdutoFinal != null && filtro.ProdutoFinal == "on")
                {
                    stringBuilder.Append(" - Apenas Produto Final: Sim");
                    filtro.ProdutoFinal = "1";
                }                

                if (filtro.ProdutoOferta)                
                    stringBuilder.Append(" - Produtos em Oferta: Sim");
                
                if (filtro.Disponibilidade != null)
                {
                    // One code is resolved to its name, more than one prints "Várias", and an
                    // empty list adds nothing. If the single code has no match, Nome throws and
                    // the catch empties the whole summary.
                    if (filtro.Disponibilidade.Count == 1)
                    {
                        var disponibilidade = DomainBase<Produto, IProdutoRepository, IProdutoRules>.Repository.ConsultarDisponibilidade().FirstOrDefault(o => o.Codigo.ToString() == filtro.Disponibilidade[0].ToString());
                        stringBuilder.Append(" - Disponibilidade: " + disponibilidade.Nome);
                    }
                    else if (filtro.Disponibilidade.Count > 1)
                    {
                        stringBuilder.Append(" - Disponibilidade: Várias ");
                    }
                }

                // The markup values are printed with the default number formatting of the current
                // culture.
                if (filtro.MarkupInicial.HasValue)
                {
                    stringBuilder.Append(string.Format(" - % Markup Inicial: {0}", filtro.MarkupInicial));
                }

                if (filtro.MarkupFinal.HasValue)
                {
                    stringBuilder.Append(string.Format(" - % Markup Final: {0}", filtro.MarkupFinal));
                }

                return stringBuilder.ToString();
            }
            catch
            {
                return string.Empty;
            }
        }
    }

    public class ImagemProduto : ObjectBase
    {
        private string _caminho;

        #region Nhibernate
        [JsonProperty("imagem")]
        public virtual string Caminho
        {
            // Null or empty paths and YouTube or Vimeo links are returned untouched. The
            // case-insensitive checks use ToUpper.
            get
            {
                if (string.IsNullOrEmpty(_caminho))
                {
                    return _caminho;
                }
                if (_caminho.ToUpper().Contains("YOUTUBE.COM"))
                {
                    return _caminho;
                }
                else if (_caminho.ToUpper().Contains("YOUTU.BE"))
                {
                    return _caminho;
                }
                else if (_caminho.ToUpper().Contains("VIMEO"))
                {
                    return _caminho;
                }
                else
                {
                    // All forward slashes become backslashes, for example "img//a/b.jpg" becomes
                    // "img\a\b.jpg". This form is returned when either configuration value is
                    // missing.
                    string _caminhoVerPath = _caminho.Replace("//", "\\").Replace("/", "\\");

                    if (!string.IsNullOrEmpty(_caminho) && !string.IsNullOrEmpty(FenixConfig.UrlImagensProdutos) && !string.IsNullOrEmpty(FenixConfig.CaminhoBaseImagensProdutos))
                    {
                        string _caminhoBd = FenixConfig.CaminhoBaseImagensProdutos.ToUpper();

                        // A trailing backslash is dropped so the replacement below keeps the
                        // separator. For example "C:\IMAGENS\" becomes "C:\IMAGENS".
                        if (_caminhoBd.Substring(_caminhoBd.Length - 1, 1) == "\\")
                        {
                            _caminhoBd = _caminhoBd.Substring(0, _caminhoBd.Length - 1);
                        }

                        string _url = FenixConfig.UrlImagensProdutos;

                        if (_url.Substring(0, 4).ToUpper() != "HTTP")
                        {
                            _url = "http://" + _url;
                        }

                        // Absolute web paths keep the original text. The case-sensitive
                        // replacements only give an uppercase scheme written with one slash its
                        // second slash, and trailing whitespace is trimmed.
                        if (_caminho.ToUpper().Contains("HTTP")) // se ele é pra procurar em outro lugar da internet
                        {
                            _caminhoVerPath = _caminho.Replace("HTTP://", "HTTP:/").Replace("HTTPS://", "HTTPS:/").Replace("HTTP:/", "HTTP://").Replace("HTTPS:/", "HTTPS://").TrimEnd();
                        }
                        else
                        {
                            _caminhoVerPath = _caminhoVerPath.ToUpper().Replace(_caminhoBd, _url).Replace("\\", "/").ToUpper().TrimEnd();
                        }

                    }
                    return _caminhoVerPath;
                }
            }
            set
            {
                _caminho = value;
            }
        }

        public virtual int Codigo { get; set; }

        [JsonProperty("nome")]
        public virtual string Nome { get; set; }

        public virtual int? Ordem { get; set; }

        public virtual Produto Produto { get; set; }

        #endregion
    }


    public class OutrasReferencias : ObjectBase
    {
        protected OutrasReferencias() { }

        public OutrasReferencias(Produto produto, string referencia)
        {
            this.Produto = produto;
            this.Referencia = referencia;
        }

        public virtual Produto Produto { get; set; }

        public virtual string Referencia { get; set; }

        public virtual string CodigoBarraEAN { get; set; }

        public override bool Equals(object obj)
        {
            // Two references with the same Referencia and product code are equal.
            var outro = obj as OutrasReferencias;
            if (outro == null)
                return false;
            // Both objects need a Produto set. The static Equals treats two null Referencia values
            // as equal, which matches how GetHashCode formats them.
            return Equals(this.Referencia, outro.Referencia) && Equals(this.Produto.Codigo, outro.Produto.Codigo);
        }

        public override int GetHashCode()
        {
            // Requires Produto to be set; hashes the reference text and product code joined as one
            // separated string.
            return string.Format("{0}|{1}", this.Referencia, this.Produto.Codigo).GetHashCode();
        }
    }
}
