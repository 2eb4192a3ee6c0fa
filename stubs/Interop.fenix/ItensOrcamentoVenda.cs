// Stand-in for the Fenix COM library's items of a sales quotation (OrcamentoVenda.oItens and each item): product, quantity, price.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace fenix
{
    /// <summary>The quotation's items, in the order they were added.</summary>
    public partial class ItensOrcamentoVenda : ClasseNegocio
    {
        private readonly OrcamentoVenda _orcamento;

        public ItensOrcamentoVenda(OrcamentoVenda orcamento) => _orcamento = orcamento;

        internal List<ItemOrcamentoVenda> Itens { get; } = new List<ItemOrcamentoVenda>();

        /// <summary>The columns of a product (PRODUTOCAD) that an item takes, by its code.</summary>
        internal const string Produto = "select codpro, descr, unid1, precoven, pesounit, precocomp from produtocad where codpro = @p0";

        /// <summary>
        /// A new item of the product of that code, at its sale price (PRODUTOCAD.PRECOVEN) and quantity 1; an unknown
        /// product is refused in Log and gives null.
        /// </summary>
        public ItemOrcamentoVenda Adicionar(string codigoProduto)
        {
            var produto = BancoFenix.Ler(StringConexao, Produto, codigoProduto)
                .FirstOrDefault();
            if (produto == null)
            {
                Log = $"Produto {codigoProduto} não cadastrado.";
                return null;
            }
            return Incluir(_orcamento.Ligar(new ItemOrcamentoVenda(this)), produto);
        }

        /// <summary>The item, on that product, placed last in the quotation.</summary>
        internal ItemOrcamentoVenda Incluir(ItemOrcamentoVenda item, Dictionary<string, object> produto)
        {
            item.DefinirProduto(produto, Itens.Count == 0 ? 1 : Itens.Max(i => i.Ordem) + 1);
            Itens.Add(item);
            return item;
        }

        /// <summary>A stored item of the quotation being opened, at its stored quantity, price, delivery type, forecast and load.</summary>
        internal void Abrir(string codigoProduto, double quantidade, double preco, string tipoEntrega, DateTime? previsaoEntrega, string carga)
        {
            var item = Adicionar(codigoProduto);
            if (item == null) return;
            item.nQuantidade = quantidade;
            item.nPreco = preco;
            item.cTipoEntrega = tipoEntrega;
            item.dPrevisaoEntrega = previsaoEntrega;
            item.cCarga = carga;
        }

        /// <summary>
        /// Adds the products of the list "code;quantity;delivery type|..." (ambiente names where they go); a quantity not
        /// above zero leaves the item's 1, as the program's own single add does. The refusals of the unknown products
        /// gather in Log; true when all were added.
        /// </summary>
        public bool AdicionarVarios(string produtos, string ambiente)
        {
            var recusas = new List<string>();
            foreach (var entrada in produtos.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var partes = entrada.Split(';');
                var item = Adicionar(partes[0]);
                if (item == null)
                {
                    recusas.Add(Log);
                    continue;
                }
                if (partes.Length > 1 && double.TryParse(partes[1], NumberStyles.Float, CultureInfo.CurrentCulture, out var quantidade) && quantidade > 0)
                    item.nQuantidade = quantidade;
                if (partes.Length > 2 && partes[2].Length > 0)
                    item.cTipoEntrega = partes[2];
                item.cAmbiente = string.IsNullOrEmpty(ambiente) ? null : ambiente;
            }
            Log = recusas.Count == 0 ? null : string.Join(Environment.NewLine, recusas);
            return recusas.Count == 0;
        }

        public ItemOrcamentoVenda ObterPorId(int identificador) => Itens.FirstOrDefault(i => i.IdObjeto == identificador);

        /// <summary>
        /// The items of the identifiers of the list ("3,7,"); null, the first unknown one refused in Log, when one is not
        /// an item of the quotation.
        /// </summary>
        private List<ItemOrcamentoVenda> PorListaID(string lista)
        {
            var itens = new List<ItemOrcamentoVenda>();
            foreach (var id in (lista ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var item = int.TryParse(id.Trim(), out var identificador) ? ObterPorId(identificador) : null;
                if (item == null)
                {
                    Log = $"Item {id.Trim()} não encontrado no orçamento.";
                    return null;
                }
                itens.Add(item);
            }
            return itens;
        }

        /// <summary>Removes the items of the comma-terminated list of identifiers ("3,7,"); none when one is unknown (false).</summary>
        public bool RemoverPorListaID(string lista)
        {
            var itens = PorListaID(lista);
            itens?.ForEach(i => Itens.Remove(i));
            return itens != null;
        }

        /// <summary>Gives the items of the comma-terminated list of identifiers that delivery type; none when one is unknown (false).</summary>
        public bool AlterarTipoEntregaPorListaID(string lista, string tipoEntrega)
        {
            var itens = PorListaID(lista);
            itens?.ForEach(i => i.cTipoEntrega = tipoEntrega);
            return itens != null;
        }

        /// <summary>
        /// Gives the items the orders of the list "identifier,order|..." ("3,1|7,2|") and keeps them in that order; none
        /// when one is unknown (false).
        /// </summary>
        public bool ReordenarItensOrcamento(string lista)
        {
            var pares = (lista ?? "").Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split(',')).ToList();
            var itens = PorListaID(string.Join(",", pares.Select(p => p[0])));
            if (itens == null) return false;
            for (var i = 0; i < itens.Count; i++)
                itens[i].Ordem = int.Parse(pares[i][1]);
            var ordenados = Itens.OrderBy(i => i.Ordem).ToList();
            Itens.Clear();
            Itens.AddRange(ordenados);
            return true;
        }

        /// <summary>The items added or changed since the last time they were listed, as the program's ItemOrcamento.</summary>
        public string ObterListaItensAlterados()
        {
            var alterados = Itens.Where(i => i.Alterado).ToList();
            alterados.ForEach(i => i.Alterado = false);
            return OrcamentoVenda.Json(alterados.Select(i => i.Dados()));
        }

        /// <summary>The items (only the one of that identifier when it is given), as the program's ItemOrcamento.</summary>
        public string ObterListaItens(bool somenteAlterados, int identificador = 0) =>
            OrcamentoVenda.Json(Itens.Where(i => (identificador == 0 || i.IdObjeto == identificador) && (!somenteAlterados || i.Alterado)).Select(i => i.Dados()));

        /// <summary>All items, as the program's item grid reads them (filiais: the branches whose stock it shows).</summary>
        public string ObterListaItensModal(string filiais) => OrcamentoVenda.Json(Itens.Select(i => i.Dados()));
    }

    /// <summary>One item of the quotation: its product, quantity and price.</summary>
    public partial class ItemOrcamentoVenda : ClasseNegocio
    {
        private double _quantidade = 1;
        private double _preco;
        private string _tipoEntrega;

        internal ItemOrcamentoVenda(ItensOrcamentoVenda itens) => Lista = itens;

        /// <summary>The items it is one of.</summary>
        internal ItensOrcamentoVenda Lista { get; }

        /// <summary>Takes the product (a row of ItensOrcamentoVenda.Produto) at its sale price, and its place.</summary>
        internal void DefinirProduto(Dictionary<string, object> produto, int ordem)
        {
            CodigoProduto = (string)produto["codpro"];
            Descricao = (string)produto["descr"];
            Unidade = (string)produto["unid1"];
            _preco = PrecoTabela = Convert.ToDouble(produto["precoven"] ?? 0d);
            PesoUnitario = Convert.ToDouble(produto["pesounit"] ?? 0d);
            Custo = Convert.ToDouble(produto["precocomp"] ?? 0d);
            _ordem = ordem;
        }

        public int IdObjeto { get; } = OrcamentoVenda.NovoIdObjeto();
        internal string CodigoProduto { get; private set; }
        internal string Unidade { get; private set; }
        internal double PesoUnitario { get; private set; }

        /// <summary>The product's sale price (PRODUTOCAD.PRECOVEN) the item was added at: its table price.</summary>
        internal double PrecoTabela { get; private set; }

        /// <summary>The product's cost (PRODUTOCAD.PRECOCOMP), on which the markup is figured.</summary>
        internal double Custo { get; private set; }

        private string _descricao;

        /// <summary>The product's description, or the one the item is given.</summary>
        internal string Descricao
        {
            get => _descricao;
            set
            {
                _descricao = value;
                Alterado = true;
            }
        }
        private int _ordem;

        /// <summary>The item's place in the quotation.</summary>
        internal int Ordem
        {
            get => _ordem;
            set
            {
                _ordem = value;
                Alterado = true;
            }
        }
        private string _ambiente;

        /// <summary>The room (environment) of the customer's the item goes to.</summary>
        public string cAmbiente
        {
            get => _ambiente;
            set
            {
                _ambiente = value;
                Alterado = true;
            }
        }

        /// <summary>Whether the item changed since the items were last listed.</summary>
        internal bool Alterado { get; set; } = true;

        /// <summary>The quantity; one not above zero is refused for the user and the item keeps its own.</summary>
        public double nQuantidade
        {
            get => _quantidade;
            set
            {
                if (value <= 0)
                {
                    LogUsuario = $"A quantidade do produto {CodigoProduto} deve ser maior que zero.";
                    return;
                }
                _quantidade = value;
                Alterado = true;
            }
        }

        public double nPreco
        {
            get => _preco;
            set
            {
                _preco = value;
                Alterado = true;
            }
        }

        public string cTipoEntrega
        {
            get => _tipoEntrega;
            set
            {
                _tipoEntrega = value;
                Alterado = true;
            }
        }

        public int ObterIDObjeto() => IdObjeto;

        public double ObterValorTotal() => Math.Round(_quantidade * _preco, 2);


        internal object Dados() => new
        {
            Identificador = IdObjeto,
            Codigo = CodigoProduto,
            CodigoProduto,
            DescricaoProduto = Descricao,
            Produto = new { Codigo = CodigoProduto, Descricao },
            Unidade,
            Quantidade = _quantidade,
            PrecoProduto = _preco,
            ValorTotal = ObterValorTotal(),
            Peso = Math.Round(PesoUnitario * _quantidade, 3),
            Classe = "ItemPedidoVenda",
            OrdemItem = Ordem,
            CodigoTipoEntrega = _tipoEntrega,
            Ambiente = _ambiente,
            DataPrevisaoEntrega = dPrevisaoEntrega,
            DataMarcadaEntrega = dEntregaMarcada,
            TurnoEntrega = cTurnoEntrega == "M" ? 0 : cTurnoEntrega == "T" ? 1 : (int?)null,
            EntregaPosterior,
            PrecoUnitarioTabela = PrecoTabela,
            AliquotaIPI = nAliquotaIPI,
            ValorIPI = nValorIPI,
            PercentualMarkUp = oMarkUpItem.nPercentualMarkUpReal,
            IdClienteCentroCusto = IdCentroCusto,
            NomeCentroCusto,
            PedidoCompra = cPedidoCompraNoCliente,
            DespesasInclusas = lRatearOutrasDespesas,
            AdquirirQuantidadeTotal = nComprarTotal == 1,
            VendaSobEncomenda = ObterEncomenda() > 0,
            CodigoFilialRetirada = FilialRetirada,
            CodigoFilialTransferencia = FilialTransferencia,
            TipoFaturamento,
            OfertaSelecionada,
            DesativaRegimeEspecial,
            BloquearRegimeEspecial = lBloquearRegimeEspecial,
            CodigoTinta = IdTinta ?? 0,
            IDProdutoTinta = IdTinta == null ? null : CodigoProduto,
            CodigoCorTinta = CorTinta,
            PrecoTinta = IdTinta == null ? 0 : _preco,
            QuantidadeEstoque = nQtdeDisponivel
        };
    }
}
