// Stand-in for the Fenix COM library's totals of a sales quotation: its discounts (OrcamentoVenda.oDesconto), insurance and financial addition, and its items' bonus and price simulation.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace fenix
{
    public partial class OrcamentoVenda
    {
        private ValorOuPercentual _seguro;

        public DescontoOrcamentoVenda oDesconto => Parte<DescontoOrcamentoVenda>();

        /// <summary>The delivery insurance, as a value or a percentage of the goods (the one given last is kept).</summary>
        public double nValorSeguro
        {
            get => Seguro.Valor;
            set => Seguro.DefinirValor(value);
        }

        public double nPercSeguro
        {
            get => Seguro.Percentual;
            set => Seguro.DefinirPercentual(value);
        }

        /// <summary>The financial addition (interest of the payment) the program hands in, added to the total.</summary>
        public double nValorAcrescimoFinanceiro { get; set; }

        private ValorOuPercentual Seguro => _seguro ?? (_seguro = new ValorOuPercentual(() => ValorTotal));

        /// <summary>
        /// The totals: the goods (each item's quantity times its price, all national: the items hold no origin), each
        /// discount, the insurance, the financial addition and the freight, and the total they give.
        /// </summary>
        public string ObterTotais()
        {
            var mercadorias = ValorTotal;
            var desconto = oDesconto;
            return Json(new
            {
                ValorTotalMercadorias = mercadorias, SubTotal = mercadorias, ValorTotalMercadoriasNacionais = desconto.MercadoriasNacionais,
                ValorTotalMercadoriasImportadas = desconto.MercadoriasImportadas,
                PercentualDesconto = desconto.nPercentualDesconto.Value, ValorDesconto = desconto.nValorDesconto.Value,
                ValorDescontoSobreMercadoriasNacionais = desconto.nValorDescontoSobreMercadoriasNacionais.Value,
                PercentualDescontoSobreMercadoriasNacionais = desconto.nPercentualDescontoSobreMercadoriasNacionais.Value,
                ValorDescontoSobreMercadoriasImportadas = desconto.nValorDescontoSobreMercadoriasImportadas.Value,
                PercentualDescontoSobreMercadoriasImportadas = desconto.nPercentualDescontoSobreMercadoriasImportadas.Value,
                DescontoAcumulado = desconto.DescontoAcumulado,
                PercentualDescontoAcumulado = mercadorias == 0 ? 0 : Math.Round(desconto.DescontoAcumulado / mercadorias * 100, 4),
                ValorSeguroEntrega = nValorSeguro, PercentualSeguroEntrega = nPercSeguro, ValorAcrescimoFinanceiro = nValorAcrescimoFinanceiro, ValorFrete = oFrete.Valor,
                ValorTotal = ValorTotalComDesconto
            });
        }

        /// <summary>The additional discounts the quotation was given (DefinirPercentualDescontoAdicional).</summary>
        public string ObterDescontosAdicionais() => oDesconto.DescontosAdicionais();

        internal double ValorTotal => oItens.Itens.Sum(i => i.ObterValorTotal());

        /// <summary>The goods' value less every discount, with the insurance, the financial addition and the freight: the quotation's total.</summary>
        internal double ValorTotalComDesconto => Math.Round(ValorTotal - oDesconto.Total + nValorSeguro + nValorAcrescimoFinanceiro + oFrete.Valor, 2);
    }

    /// <summary>A value over a base given as a value or as a percentage of it: the one given last is kept, the other follows the base.</summary>
    internal sealed class ValorOuPercentual
    {
        private readonly Func<double> _base;
        private double _percentual, _valor;
        private bool _porValor;

        public ValorOuPercentual(Func<double> @base) => _base = @base;

        public double Percentual => !_porValor ? _percentual : _base() == 0 ? 0 : Math.Round(_valor / _base() * 100, 4);
        public double Valor => _porValor ? _valor : Math.Round(_base() * _percentual / 100, 2);
        public bool PorValor => _porValor;

        public void DefinirPercentual(double percentual)
        {
            _percentual = percentual;
            _porValor = false;
        }

        public void DefinirValor(double valor)
        {
            _valor = valor;
            _porValor = true;
        }
    }

    /// <summary>
    /// The discounts on the quotation's goods: the discount, the discounts on the national and on the imported goods and
    /// the accumulated discount, each given as a percentage or as a value (none is 0; the one given last is kept and the
    /// other follows its goods), and the additional discounts (percentages compounded over the goods). One below zero or
    /// above its goods (a percentage above 100) is refused for the user and the discount stays.
    /// </summary>
    public partial class DescontoOrcamentoVenda : ClasseNegocio
    {
        private readonly OrcamentoVenda _orcamento;
        private ValorOuPercentual _desconto, _nacionais, _importadas, _acumulado;
        private double[] _adicionais;

        public DescontoOrcamentoVenda(OrcamentoVenda orcamento)
        {
            _orcamento = orcamento;
            LimparPropriedades();
        }

        internal double MercadoriasNacionais => _orcamento.ValorTotal;
        internal double MercadoriasImportadas => 0;

        public double? nPercentualDesconto
        {
            get => _desconto.Percentual;
            set => DefinirPercentual(_desconto, value);
        }

        public double? nValorDesconto
        {
            get => _desconto.Valor;
            set => DefinirValor(_desconto, value, _orcamento.ValorTotal, "mercadorias");
        }

        public double? nPercentualDescontoSobreMercadoriasNacionais
        {
            get => _nacionais.Percentual;
            set => DefinirPercentual(_nacionais, value);
        }

        public double? nValorDescontoSobreMercadoriasNacionais
        {
            get => _nacionais.Valor;
            set => DefinirValor(_nacionais, value, MercadoriasNacionais, "mercadorias nacionais");
        }

        public double? nPercentualDescontoSobreMercadoriasImportadas
        {
            get => _importadas.Percentual;
            set => DefinirPercentual(_importadas, value);
        }

        public double? nValorDescontoSobreMercadoriasImportadas
        {
            get => _importadas.Valor;
            set => DefinirValor(_importadas, value, MercadoriasImportadas, "mercadorias importadas");
        }

        public double nPercentualDescontoAcumulado
        {
            get => _acumulado.Percentual;
            set => DefinirPercentual(_acumulado, value);
        }

        public double nValorDescontoAcumulado
        {
            get => _acumulado.Valor;
            set => DefinirValor(_acumulado, value, _orcamento.ValorTotal, "mercadorias");
        }

        /// <summary>Whether the discount was given last as a value (else as a percentage).</summary>
        internal bool PorValor => _desconto.PorValor;

        /// <summary>
        /// The additional discounts (percentages): on the items with an offer, on those without (the stand-in's items have
        /// none), of the payment form, of the freight paid by the receiver and of the sale's value range.
        /// </summary>
        public bool DefinirPercentualDescontoAdicional(double comOferta, double semOferta, double formaPagamento, double freteFob, double faixaVenda)
        {
            var adicionais = new[] { comOferta, semOferta, formaPagamento, freteFob, faixaVenda };
            if (adicionais.Any(p => p < 0 || p > 100))
            {
                LogUsuario = "O percentual de desconto deve estar entre 0 e 100.";
                return false;
            }
            _adicionais = adicionais;
            return true;
        }

        /// <summary>The value of the additional discounts: those of the items without an offer compounded over the goods.</summary>
        internal double ValorAdicionais => Math.Round(_orcamento.ValorTotal * (1 - _adicionais.Skip(1).Aggregate(1d, (f, p) => f * (1 - p / 100))), 2);

        /// <summary>The accumulated discount with the additional ones.</summary>
        internal double DescontoAcumulado => Math.Round(_acumulado.Valor + ValorAdicionais, 2);

        internal double Total => _desconto.Valor + _nacionais.Valor + _importadas.Valor + DescontoAcumulado;

        internal string DescontosAdicionais() => OrcamentoVenda.Json(new
        {
            DescontoAdicionalProdutoComOferta = _adicionais[0], DescontoAdicionalProdutoSemOferta = _adicionais[1], DescontoMaximoFormaPagamento = _adicionais[2],
            DescontoFretePorContaDestinatario = _adicionais[3], DescontoPorFaixaValorVenda = _adicionais[4]
        });

        /// <summary>Takes every discount off.</summary>
        public bool LimparPropriedades()
        {
            _desconto = new ValorOuPercentual(() => _orcamento.ValorTotal);
            _nacionais = new ValorOuPercentual(() => MercadoriasNacionais);
            _importadas = new ValorOuPercentual(() => MercadoriasImportadas);
            _acumulado = new ValorOuPercentual(() => _orcamento.ValorTotal);
            _adicionais = new double[5];
            return true;
        }

        private void DefinirPercentual(ValorOuPercentual desconto, double? percentual)
        {
            if (percentual < 0 || percentual > 100)
                LogUsuario = "O percentual de desconto deve estar entre 0 e 100.";
            else
                desconto.DefinirPercentual(percentual ?? 0);
        }

        private void DefinirValor(ValorOuPercentual desconto, double? valor, double mercadorias, string quais)
        {
            if (valor < 0 || valor > mercadorias)
                LogUsuario = $"O valor do desconto deve estar entre 0 e o valor das {quais}.";
            else
                desconto.DefinirValor(valor ?? 0);
        }
    }

    public partial class ItemOrcamentoVenda
    {
        /// <summary>The bonus percentage the item is given.</summary>
        public double nBonificacao { get; set; }

        /// <summary>
        /// The price simulation of the item: the latest price research of its product that is in force and not a
        /// negotiation (PESQUISA by CODIGOEXTERNO, as PesquisaRepository.ObterUltimaPesquisaPreco takes it) with its
        /// supplier, payment form, unit and composition (COMPOSICAO, named in ITEM), beside the item's price; empty when
        /// the product has none.
        /// </summary>
        public string ObterSimulacaoPreco()
        {
            var pesquisa = BancoFenix.Ler(StringConexao,
                "select p.oid as \"OidPesquisa\", p.rfornecedor as \"OidFornecedor\", f.nome as \"Fornecedor\", p.rformadepagar as \"OidFormaDePagamento\", " +
                "fp.nome as \"FormaDePagamento\", p.runidade as \"OidUnidade\", u.simbolo as \"Unidade\", p.rinsumo as \"OidInsumo\", " +
                "p.descricaoinsumo as \"DescricaonInsumo\", p.codigoinsumo as \"CodigoInsumo\", p.validade as \"Validade\", " +
                "p.quantidademinima as \"QuantidadeMinimaCompra\", p.prazoentrega::int as \"PrazoEntrega\", p.valorfornecedor as \"PrecoLista\", " +
                "p.valorcompra as \"PrecoNotaFiscal\", p.valorsubsttrib as \"ValorSubstituicaoTributaria\", " +
                "p.valtribantecipada as \"ValorSubstituicaoTributariaAntecipada\", p.valorcusto as \"PrecoCusto\", p.valormargemzero as \"MargemZero\", " +
                "p.valorvenda as \"PrecoVenda\" from pesquisa p left join fornecedor_r f on f.oid = p.rfornecedor " +
                "left join formadepagar_r fp on fp.oid = p.rformadepagar left join unidade u on u.oid = p.runidade " +
                "where p.codigoexterno = @p0 and p.negociacao = 0 and p.desativada = 0 and p.oid > 7 order by p.oid desc limit 1", CodigoProduto);
            if (pesquisa.Count == 0) return "";

            var simulacao = BancoFenix.Objeto(pesquisa[0]);
            simulacao["PrecoVendaInformado"] = nPreco;
            simulacao["Composicao"] = JArray.Parse(LerLista(
                "select row_number() over (order by c.oid) as \"Index\", c.oid as \"Oid\", c.rtipopesquisa as \"OidTipoPesquisa\", " +
                "c.rcalculo as \"OidCalculo\", i.nome as \"Nome\", c.valor as \"Valor\" from composicao c left join item i on i.oid = c.rtipopesquisa " +
                "where c.rpesquisa = @p0 and c.oid > 7 order by c.oid", pesquisa[0]["OidPesquisa"]));
            return simulacao.ToString(Newtonsoft.Json.Formatting.None);
        }
    }
}
