// Stand-in for the Fenix COM library's figures of a sales quotation's items: their markup over the products' cost, the product search's markup and advanced discounts, the expenses, the answers to its questions.
using System;
using System.Collections.Generic;
using System.Linq;

namespace fenix
{
    public partial class OrcamentoVenda
    {
        private readonly Dictionary<string, bool> _respostas = new Dictionary<string, bool>();

        /// <summary>How far (%) a price is above a cost, to the cent; 0 without a cost.</summary>
        internal static double MarkUp(double preco, double custo) => custo <= 0 ? 0 : Math.Round((preco - custo) / custo * 100, 2);

        /// <summary>The other expenses the quotation's value includes.</summary>
        public double nValorDespesasInclusas { get; set; }

        /// <summary>The paint items of the quotation (those of a colour).</summary>
        public ControleTintaOrcamentoVenda oControleTinta => oItens.oControleTinta;

        /// <summary>The lots the quotation's items reserve.</summary>
        public ControleLoteOrcamentoVenda oControleLote => Parte<ControleLoteOrcamentoVenda>();

        /// <summary>
        /// The markup of the items (each price over its product's cost, PRODUTOCAD.PRECOCOMP: before the discount, and
        /// real, after its share of it) and of the quotation (its value, before and less the discount, over the items' cost), as the program's Markup reads it. It shows the cost: only the
        /// quotation's seller's password (VENDEDOCAD.SENHAVEN) opens it; another is refused as a wrong password (501).
        /// </summary>
        public string ObterMarkup(string senha)
        {
            if (senha == null || !Equals(BancoFenix.Valor(StringConexao, "select senhaven from vendedocad where codvend = @p0", oVendedor.Codigo), senha))
                throw Recusar(501, "Senha do vendedor inválida.");
            var custo = oItens.Itens.Sum(i => i.Custo * i.nQuantidade);
            var liquido = ValorTotalComDesconto;
            return Json(new
            {
                retorno1 = oItens.Itens.Select(i => new
                {
                    codigoproduto = i.CodigoProduto, descricao = i.Descricao, Unidade = i.Unidade, iditem = i.Ordem, idobjeto = i.IdObjeto, quantidade = i.nQuantidade,
                    precoatual = i.nPreco, custoatual = i.Custo, markupbruto = MarkUp(i.nPreco, i.Custo),
                    markupreal = MarkUp(ValorTotal == 0 ? 0 : i.nPreco * liquido / ValorTotal, i.Custo),
                    margemlucro = i.nPreco == 0 ? 0 : Math.Round((i.nPreco - i.Custo) / i.nPreco * 100, 2)
                }),
                retorno2 = new
                {
                    CustoOrcamento = Math.Round(custo, 2), PrecoVendaLiquida = liquido, MarkupBruto = MarkUp(ValorTotal, custo), MarkupReal = MarkUp(liquido, custo),
                    MargemLucro = liquido == 0 ? 0 : Math.Round((liquido - custo) / liquido * 100, 2)
                }
            });
        }

        /// <summary>
        /// The quotation's markup (its value less the discount) over the cost of its items by the latest price research of
        /// each product in force (PESQUISA.VALORCUSTO, as ObterSimulacaoPreco takes it; the product's cost where it has
        /// none). The stand-in keeps no freight cost: with or without it is the same.
        /// </summary>
        public double ObterTotalMarkupRealPorUltimaPesquisaPreco(bool semCustoFrete)
        {
            var custo = oItens.Itens.Sum(i => i.nQuantidade * Convert.ToDouble(BancoFenix.Valor(StringConexao,
                "select valorcusto from pesquisa where codigoexterno = @p0 and negociacao = 0 and desativada = 0 and oid > 7 order by oid desc limit 1",
                i.CodigoProduto) ?? i.Custo));
            return MarkUp(ValorTotalComDesconto, custo);
        }

        /// <summary>The markup of each product of the list "code,code" at its sale price over its cost (PRODUTOCAD), as the program's Produto reads it; none without a cost.</summary>
        public string CalcularMarkupPesquisaProduto(string listaProdutos) =>
            LerLista("select codpro as \"CodigoProduto\", codpro as \"Codigo\", case when coalesce(precocomp, 0) > 0 then round(((precoven - precocomp) / precocomp * 100)::numeric, 2) end " +
                     "as \"MarkupCalculado\" from produtocad where codpro = any(string_to_array(@p0, ',')) order by codpro", Codigos(listaProdutos));

        /// <summary>
        /// The advanced maximum discount and bonus of each product of the list "code,code": the stand-in has no rules for
        /// them by payment form or customer segment, so each product of the list that exists gives none (0).
        /// </summary>
        public string CalcularDescontosBonificacoesListaProdutos(string listaProdutos) =>
            LerLista("select codpro as \"CodigoProduto\", 0 as \"PercentualDescontoMaximoAvancado\", 0 as \"PercentualBonificacaoMaximaAvancada\" " +
                     "from produtocad where codpro = any(string_to_array(@p0, ',')) order by codpro", Codigos(listaProdutos));

        private static string Codigos(string lista) => string.Join(",", (lista ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(c => c.Trim()));

        /// <summary>Keeps the answer to the validation question of that code (true).</summary>
        public bool ResponderPerguntaValidacacao(string codigo, bool resposta)
        {
            _respostas[codigo] = resposta;
            return true;
        }
    }

    public partial class IndicadorOrcamentoVenda
    {
        /// <summary>The indicator of that code as Ler gives it, without taking it; empty for a code of no indicator.</summary>
        public string ObterValores(int codigo)
        {
            var indicador = BancoFenix.Ler(StringConexao, ProfissionalLista.Indicadores + " and c.oid = @p0", codigo).FirstOrDefault();
            return indicador == null ? "" : OrcamentoVenda.Json(new { Codigo = codigo, Nome = (string)indicador["nome"], Identificador = (string)indicador["identificador"] });
        }
    }
}
