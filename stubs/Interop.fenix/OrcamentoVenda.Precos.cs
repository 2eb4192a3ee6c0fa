// Stand-in for the Fenix COM library's discount of a sales quotation (OrcamentoVenda.oDesconto) and its items' bonus and price simulation.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace fenix
{
    public partial class OrcamentoVenda
    {
        public DescontoOrcamentoVenda oDesconto => Parte<DescontoOrcamentoVenda>();

        /// <summary>The totals of the items (each item's quantity times its price), less the discount.</summary>
        public string ObterTotais()
        {
            var mercadorias = ValorTotal;
            return Json(new
            {
                ValorTotalMercadorias = mercadorias, SubTotal = mercadorias, PercentualDesconto = oDesconto.nPercentualDesconto.Value, ValorDesconto = oDesconto.nValorDesconto.Value,
                ValorTotal = ValorTotalComDesconto
            });
        }

        internal double ValorTotal => oItens.Itens.Sum(i => i.ObterValorTotal());

        /// <summary>The goods' value less the discount: the quotation's total.</summary>
        internal double ValorTotalComDesconto => Math.Round(ValorTotal - oDesconto.nValorDesconto.Value, 2);
    }

    /// <summary>
    /// The discount on the quotation's goods, given as a percentage or as a value (none is 0): the one given last is kept
    /// and the other follows the goods' total. One below zero or above the goods is refused for the user and the discount
    /// stays.
    /// </summary>
    public partial class DescontoOrcamentoVenda : ClasseNegocio
    {
        private readonly OrcamentoVenda _orcamento;
        private double _percentual;
        private double _valor;
        private bool _porValor;

        public DescontoOrcamentoVenda(OrcamentoVenda orcamento) => _orcamento = orcamento;

        public double? nPercentualDesconto
        {
            get => !_porValor ? _percentual : _orcamento.ValorTotal == 0 ? 0 : Math.Round(_valor / _orcamento.ValorTotal * 100, 4);
            set
            {
                if (value < 0 || value > 100)
                {
                    LogUsuario = "O percentual de desconto deve estar entre 0 e 100.";
                    return;
                }
                _percentual = value ?? 0;
                _porValor = false;
            }
        }

        public double? nValorDesconto
        {
            get => _porValor ? _valor : Math.Round(_orcamento.ValorTotal * _percentual / 100, 2);
            set
            {
                if (value < 0 || value > _orcamento.ValorTotal)
                {
                    LogUsuario = "O valor do desconto deve estar entre 0 e o valor das mercadorias.";
                    return;
                }
                _valor = value ?? 0;
                _porValor = true;
            }
        }

        /// <summary>Whether the discount was given last as a value (else as a percentage).</summary>
        internal bool PorValor => _porValor;

        /// <summary>Takes the discount off.</summary>
        public bool LimparPropriedades()
        {
            _percentual = _valor = 0;
            _porValor = false;
            return true;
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
