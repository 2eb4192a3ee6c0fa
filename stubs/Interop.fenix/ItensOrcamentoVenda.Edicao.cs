// Stand-in for what the Fenix COM library's items of a sales quotation are given one by one: product, description, delivery, taxes, markup, cost centre, the customer's order.
using System;
using System.Linq;

namespace fenix
{
    public partial class ItensOrcamentoVenda
    {
        internal OrcamentoVenda Orcamento => _orcamento;

        /// <summary>A new item without a product yet: it joins the quotation when DefinirProduto gives it one.</summary>
        public ItemOrcamentoVenda Adicionar() => _orcamento.Ligar(new ItemOrcamentoVenda(this));

        /// <summary>The item at that place (1 the first), or null.</summary>
        public ItemOrcamentoVenda Obter(int indice) => indice > 0 && indice <= Itens.Count ? Itens[indice - 1] : null;

        /// <summary>Gives every item that delivery forecast (true).</summary>
        public bool AlterarDataPrevisaoEntrega(DateTime data, bool somenteSemData)
        {
            Itens.Where(i => !somenteSemData || i.dPrevisaoEntrega == null).ToList().ForEach(i => i.Datar(() => i.dPrevisaoEntrega = data));
            return true;
        }

        /// <summary>Gives every item that delivery date (true).</summary>
        public bool AlterarDataEntregaMarcada(DateTime data, bool somenteSemData)
        {
            Itens.Where(i => !somenteSemData || i.dEntregaMarcada == null).ToList().ForEach(i => i.Datar(() => i.dEntregaMarcada = data));
            return true;
        }
    }

    public partial class ItemOrcamentoVenda
    {
        private double _aliquotaIPI, _linhaPedidoCompra;
        private int _comprarTotal;
        private string _pedidoCompra;
        private bool _ratearDespesas, _bloquearRegime;
        private int _encomenda;
        private ProdutoItemOrcamentoVenda _produto;
        private MarkUpItemOrcamentoVenda _markUp;

        /// <summary>
        /// Takes the product of that code (PRODUTOCAD) and joins the quotation, last (true); an unknown one, or an item that
        /// has its product already, is refused for the user.
        /// </summary>
        public bool DefinirProduto(string codigoProduto)
        {
            var produto = BancoFenix.Ler(StringConexao, ItensOrcamentoVenda.Produto, codigoProduto).FirstOrDefault();
            if (produto == null || CodigoProduto != null)
            {
                LogUsuario = produto == null ? $"Produto {codigoProduto} não cadastrado." : $"O item já é do produto {CodigoProduto}.";
                return false;
            }
            Lista.Incluir(this, produto);
            return true;
        }

        /// <summary>The item's product: its code and the description the item shows.</summary>
        public ProdutoItemOrcamentoVenda oProduto => _produto ?? (_produto = new ProdutoItemOrcamentoVenda(this));

        /// <summary>The free stock of the product at the quotation's branch (ITEMFILEST: QUANT - QTDERESERV).</summary>
        public double nQtdeDisponivel => Convert.ToDouble(BancoFenix.Valor(StringConexao,
            "select coalesce(e.quant, 0) - coalesce(e.qtdereserv, 0) from itemfilest e join filialcad f on f.filial = e.filial where e.codpro = @p0 and f.oid = @p1",
            CodigoProduto, Lista.Orcamento.oFilial.Oid) ?? 0d);

        /// <summary>The IPI rate (%) on the item's value, and the value it gives; a value given sets the rate it is of the item's value.</summary>
        public double nAliquotaIPI
        {
            get => _aliquotaIPI;
            set
            {
                _aliquotaIPI = value;
                Alterado = true;
            }
        }

        public double nValorIPI
        {
            get => Math.Round(ObterValorTotal() * _aliquotaIPI / 100, 2);
            set => nAliquotaIPI = ObterValorTotal() == 0 ? 0 : value / ObterValorTotal() * 100;
        }

        /// <summary>Whether to buy the whole quantity from the supplier (1) or not (0).</summary>
        public int nComprarTotal { get => _comprarTotal; set => Alterar(ref _comprarTotal, value); }

        /// <summary>Whether the item is sold to order (above 0; 2 when the program says so); sold from stock (0) until then.</summary>
        public bool DefinirEncomenda(int encomenda)
        {
            _encomenda = encomenda;
            Alterado = true;
            return true;
        }

        public int ObterEncomenda() => _encomenda;

        /// <summary>What the order to the supplier needs: the item's product, as the program's DadosEncomendaProduto reads it.</summary>
        public string ObterDadosParaEncomenda() => OrcamentoVenda.Json(new[] { new { Produto = $"{CodigoProduto} - {Descricao}" } });

        /// <summary>Clears the item's date of that name (dPrevisaoEntrega, dEntregaMarcada) (true); another name is refused in Log.</summary>
        public bool LimparData(string nome)
        {
            if (nome == nameof(dPrevisaoEntrega)) dPrevisaoEntrega = null;
            else if (nome == nameof(dEntregaMarcada)) dEntregaMarcada = null;
            else
            {
                Log = $"O item não tem a data {nome}.";
                return false;
            }
            Alterado = true;
            return true;
        }

        /// <summary>Gives the item a date and marks it changed.</summary>
        internal void Datar(Action datar)
        {
            datar();
            Alterado = true;
        }

        /// <summary>The cost centre of the customer's (CLIENTECENTROCUSTO) the item is charged to.</summary>
        internal int IdCentroCusto { get; private set; }
        internal string NomeCentroCusto { get; private set; }

        /// <summary>Charges the item to the customer's cost centre of that identifier (true); one the customer has not is refused in Log.</summary>
        public bool DefinirIdCentroCusto(int idCentroCusto)
        {
            var nome = BancoFenix.Valor(StringConexao, "select nomecentrocusto from clientecentrocusto where id_clientecentrocusto = @p0 and oidcliente = @p1",
                idCentroCusto, Lista.Orcamento.oCliente.nOid) as string;
            if (nome == null)
            {
                Log = $"Centro de custo {idCentroCusto} não cadastrado para o cliente.";
                return false;
            }
            IdCentroCusto = idCentroCusto;
            NomeCentroCusto = nome;
            Alterado = true;
            return true;
        }

        /// <summary>The customer's purchase order the item is bought on, and its line.</summary>
        public string cPedidoCompraNoCliente { get => _pedidoCompra; set => Alterar(ref _pedidoCompra, value); }
        public double nLinhaOrdemCompraCliente { get => _linhaPedidoCompra; set => Alterar(ref _linhaPedidoCompra, value); }

        /// <summary>Whether the quotation's other expenses are shared out on the item.</summary>
        public bool lRatearOutrasDespesas { get => _ratearDespesas; set => Alterar(ref _ratearDespesas, value); }

        /// <summary>The offer the item is sold on (0 none).</summary>
        internal int OfertaSelecionada { get; private set; }

        public bool DefinirFlagOferta(int ofertaSelecionada)
        {
            OfertaSelecionada = ofertaSelecionada;
            Alterado = true;
            return true;
        }

        /// <summary>Whether the special tax regime is switched off for the item, and whether it is barred.</summary>
        internal bool DesativaRegimeEspecial { get; private set; }
        public bool lBloquearRegimeEspecial { get => _bloquearRegime; set => Alterar(ref _bloquearRegime, value); }

        public bool DefinirDesativaRegimeEspecial(bool desativa)
        {
            DesativaRegimeEspecial = desativa;
            Alterado = true;
            return true;
        }

        /// <summary>The branch the goods are picked up at and the one they are transferred from; none until given.</summary>
        internal string FilialRetirada { get; private set; }
        internal string FilialTransferencia { get; private set; }
        internal int? TipoFaturamento { get; private set; }

        public bool DefinirFilialRetirada(string filial) => DefinirFilial(filial, f => FilialRetirada = f);

        public bool DefinirFilialTransferencia(string filial) => DefinirFilial(filial, f => FilialTransferencia = f);

        public string ObterFilialRetirada() => FilialRetirada;

        /// <summary>Takes the branch of that code (FILIALCAD) (true); an unknown one is refused for the user.</summary>
        private bool DefinirFilial(string filial, Action<string> definir)
        {
            if (BancoFenix.Valor(StringConexao, "select filial from filialcad where filial = @p0", filial) == null)
            {
                LogUsuario = $"Filial {filial} não cadastrada.";
                return false;
            }
            definir(filial);
            Alterado = true;
            return true;
        }

        /// <summary>How the picked-up item is invoiced (the program's TiposFaturamentoItemOrcamento); only an item picked up at a branch takes one.</summary>
        public bool DefinirTipoFaturamento(int? tipoFaturamento)
        {
            if (FilialRetirada == null)
            {
                LogUsuario = "Não é possível definir o tipo de faturamento para item sem filial de retirada.";
                return false;
            }
            TipoFaturamento = tipoFaturamento;
            Alterado = true;
            return true;
        }

        /// <summary>The item's price (true); one not above zero is refused for the user and the item keeps its own.</summary>
        public bool DefinirPreco(double preco)
        {
            if (preco <= 0)
            {
                LogUsuario = $"O preço do produto {CodigoProduto} deve ser maior que zero.";
                return false;
            }
            nPreco = preco;
            return true;
        }

        /// <summary>How the item is delivered (the program's modality) and the point it is picked up at.</summary>
        internal int ModalidadeEntrega { get; private set; }
        internal int PontoRetirada { get; private set; }

        public bool DefinirModalidadeEntrega(int modalidade, int pontoRetirada)
        {
            ModalidadeEntrega = modalidade;
            PontoRetirada = pontoRetirada;
            return true;
        }

        /// <summary>
        /// Whether a price below the product's sale price (PRODUTOCAD.PRECOVEN) leaves a discount to be released (the
        /// bonus is asked of ObterBonificacaoPendente).
        /// </summary>
        public bool ObterDescontoPendente(double preco, double bonificacao) => preco < PrecoVenda;

        /// <summary>Whether a bonus leaves a release pending: any bonus above zero does.</summary>
        public bool ObterBonificacaoPendente(double percentualBonificacao) => percentualBonificacao > 0;

        /// <summary>Whether an offer item is sold below its price: the item's price under the sale price on an offer.</summary>
        public bool ObterDescontoItemOfertaPendente() => OfertaSelecionada != 0 && _preco < PrecoVenda;

        private double PrecoVenda => Convert.ToDouble(BancoFenix.Valor(StringConexao, "select precoven from produtocad where codpro = @p0", CodigoProduto) ?? 0d);

        /// <summary>The item's markup: its price over its product's cost.</summary>
        public MarkUpItemOrcamentoVenda oMarkUpItem => _markUp ?? (_markUp = new MarkUpItemOrcamentoVenda(this));

        /// <summary>
        /// Gives the item the price its product's cost takes at that markup (%), to the cent (true); none when no markup is
        /// given, and a product without a cost is refused for the user.
        /// </summary>
        public bool CalcularPrecoVendaPeloMarkUp(double? markUp)
        {
            if (markUp == null) return false;
            if (Custo <= 0)
            {
                LogUsuario = $"O produto {CodigoProduto} não tem custo para calcular o preço pelo markup.";
                return false;
            }
            nPreco = Math.Round(Custo * (1 + markUp.Value / 100), 2);
            return true;
        }

        /// <summary>Sets what the item keeps and marks it changed.</summary>
        private void Alterar<T>(ref T campo, T valor)
        {
            campo = valor;
            Alterado = true;
        }

        /// <summary>The item as the program's ItemOrcamento reads it (a list of one).</summary>
        public string Ler() => OrcamentoVenda.Json(new[] { Dados() });
    }

    /// <summary>The product of an item of the quotation.</summary>
    public class ProdutoItemOrcamentoVenda : ClasseNegocio
    {
        private readonly ItemOrcamentoVenda _item;

        internal ProdutoItemOrcamentoVenda(ItemOrcamentoVenda item) => _item = item;

        public string ObterIdProduto() => _item.CodigoProduto;

        public string ObterDescricaoProduto() => _item.Descricao;

        /// <summary>The description the item shows on this quotation (ObterDescricaoTemporaria).</summary>
        public string ObterDescricao() => _item.Descricao;

        /// <summary>The description the item shows from now on.</summary>
        public bool DefinirNovaDescricao(string descricao) => DefinirDescricaoTemporaria(descricao);

        /// <summary>The description the item shows on this quotation (the product keeps its own); an empty one keeps the item's.</summary>
        public bool DefinirDescricaoTemporaria(string descricao)
        {
            if (string.IsNullOrWhiteSpace(descricao)) return false;
            _item.Descricao = descricao;
            return true;
        }
    }

    /// <summary>The markup of an item: how far (%) its price is above its product's cost (PRODUTOCAD.PRECOCOMP); 0 without a cost.</summary>
    public class MarkUpItemOrcamentoVenda : ClasseNegocio
    {
        private readonly ItemOrcamentoVenda _item;

        internal MarkUpItemOrcamentoVenda(ItemOrcamentoVenda item) => _item = item;

        public double nPercentualMarkUpReal => OrcamentoVenda.MarkUp(_item.nPreco, _item.Custo);
    }
}
