// Stand-in for the Fenix COM library's lots and paints of a sales quotation's items (OrcamentoVenda.oControleLote, ObterListaProdutosComLote, oItens.oControleTinta): the lots of the product at the quotation's branch (LOTE, SAIDALOTE, RESERVALOTE) each item reserves, and the items of a paint colour.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace fenix
{
    public partial class ItemOrcamentoVenda
    {
        /// <summary>What the item reserves of each lot, by the lot's identifier (LOTE.ID).</summary>
        internal Dictionary<int, double> Lotes { get; } = new Dictionary<int, double>();

        /// <summary>The paint the item is (its identifier and colour code); none for an item of another product.</summary>
        internal int? IdTinta { get; set; }
        internal string CorTinta { get; set; }

        public int ObterIDTinta() => IdTinta ?? 0;
    }

    public partial class OrcamentoVenda
    {
        /// <summary>
        /// The items whose product has lot control at the quotation's branch (ITEMFILEST.CONTROLELOTE), with what they reserve
        /// of its lots, as the program's ProdutoControleLote reads them (one page: nTamanhoDaPagina, nNumeroDaPagina); empty
        /// when there are none.
        /// </summary>
        public string ObterListaProdutosComLote()
        {
            var comLote = BancoFenix.Ler(StringConexao, "select e.codpro from itemfilest e join filialcad f on f.filial = e.filial " +
                                                        "where f.oid = @p0 and e.controlelote and e.codpro = any(@p1)",
                oFilial.Oid, oItens.Itens.Select(i => i.CodigoProduto).ToArray()).Select(l => (string)l["codpro"]).ToList();
            var itens = oItens.Itens.Where(i => comLote.Contains(i.CodigoProduto)).ToList();
            var pagina = nTamanhoDaPagina > 0 ? itens.Skip(Math.Max(nNumeroDaPagina - 1, 0) * nTamanhoDaPagina).Take(nTamanhoDaPagina) : itens;
            return itens.Count == 0 ? "" : Json(pagina.Select(i => new
            {
                idfilial = oFilial.Oid, iditem = i.IdObjeto, idproduto = i.CodigoProduto, produto = i.Descricao, item = i.Ordem, qtdepedido = i.nQuantidade,
                qtdereservalote = i.Lotes.Values.Sum(), RowsCount = itens.Count
            }));
        }
    }

    /// <summary>The lots the quotation's items reserve.</summary>
    public class ControleLoteOrcamentoVenda : ClasseNegocio
    {
        private readonly OrcamentoVenda _orcamento;

        public ControleLoteOrcamentoVenda(OrcamentoVenda orcamento) => _orcamento = orcamento;

        /// <summary>
        /// The lots of the item's product at the quotation's branch, by internal code, as the program's LoteProdutoOrcamento
        /// reads them: what left each (SAIDALOTE), what the orders reserve of it (RESERVALOTE), what is free of it less
        /// what this quotation's items reserve, and what the item reserves. An unknown item is refused in Log.
        /// </summary>
        public string ObterListaLancamentoDeLote(int idItem)
        {
            var item = Item(idItem);
            return item == null ? "" : new JArray(Lotes(item).Select(l => l.Value)).ToString(Newtonsoft.Json.Formatting.None);
        }

        /// <summary>
        /// Reserves that quantity of the lot (its identifier) for the item (true; 0 takes the reservation off). An unknown
        /// item or a lot not of its product at the branch is refused in Log; more than the lot has free is refused for the user.
        /// </summary>
        public bool ReservarLote(int idItem, int codigoLote, double quantidade)
        {
            var item = Item(idItem);
            if (item == null) return false;
            if (!Lotes(item).TryGetValue(codigoLote, out var lote))
            {
                Log = $"Lote {codigoLote} não encontrado para o produto {item.CodigoProduto}.";
                return false;
            }
            var livre = (double)lote["qtdedisponivel"] + (double)lote["quantreservada"];
            if (quantidade < 0 || quantidade > livre)
            {
                LogUsuario = $"A quantidade a reservar do lote {lote["lote"]} deve estar entre 0 e {livre}.";
                return false;
            }
            if (quantidade == 0) item.Lotes.Remove(codigoLote);
            else item.Lotes[codigoLote] = quantidade;
            return true;
        }

        /// <summary>What the item reserves of all lots; an unknown item is refused in Log (0).</summary>
        public double ObterTotalJaReservado(int idItem) => Item(idItem)?.Lotes.Values.Sum() ?? 0;

        private ItemOrcamentoVenda Item(int idItem)
        {
            var item = _orcamento.oItens.ObterPorId(idItem);
            if (item == null) Log = $"Item {idItem} não encontrado no orçamento.";
            return item;
        }

        /// <summary>The lots of the item's product at the quotation's branch, by their identifier.</summary>
        private Dictionary<int, JObject> Lotes(ItemOrcamentoVenda item)
        {
            var lotes = new Dictionary<int, JObject>();
            foreach (var linha in BancoFenix.Ler(StringConexao,
                         "select l.id as idlote, l.filial, l.loteinterno, l.lote, l.validade as \"Validade\", coalesce(s.quant, 0) as \"QuantidadeSaidaLote\", " +
                         "coalesce(r.quant, 0) as \"QuantidadeReservaLote\" from lote l join filialcad f on f.filial = l.filial and f.oid = @p1 " +
                         "left join (select filial, codpro, loteinterno, sum(quant) as quant from saidalote group by filial, codpro, loteinterno) s " +
                         "on s.filial = l.filial and s.codpro = l.codpro and s.loteinterno = l.loteinterno " +
                         "left join (select filial, codpro, loteinterno, sum(quant) as quant from reservalote group by filial, codpro, loteinterno) r " +
                         "on r.filial = l.filial and r.codpro = l.codpro and r.loteinterno = l.loteinterno where l.codpro = @p0 order by l.loteinterno",
                         item.CodigoProduto, _orcamento.oFilial.Oid))
            {
                var id = Convert.ToInt32(linha["idlote"]);
                var lote = BancoFenix.Objeto(linha);
                var reservado = _orcamento.oItens.Itens.Sum(i => i.Lotes.TryGetValue(id, out var q) ? q : 0);
                lote["qtdedisponivel"] = Convert.ToDouble(linha["QuantidadeSaidaLote"]) - Convert.ToDouble(linha["QuantidadeReservaLote"]) - reservado;
                lote["quantreservada"] = item.Lotes.TryGetValue(id, out var doItem) ? doItem : 0d;
                lotes[id] = lote;
            }
            return lotes;
        }
    }

    public partial class ItensOrcamentoVenda
    {
        private ControleTintaOrcamentoVenda _tintas;

        /// <summary>The quotation's paint items.</summary>
        public ControleTintaOrcamentoVenda oControleTinta => _tintas ?? (_tintas = _orcamento.Ligar(new ControleTintaOrcamentoVenda(this)));
    }

    /// <summary>The quotation's paint items: an item of a paint product in a colour, at the price the paint is given.</summary>
    public class ControleTintaOrcamentoVenda : ClasseNegocio
    {
        private readonly ItensOrcamentoVenda _itens;

        internal ControleTintaOrcamentoVenda(ItensOrcamentoVenda itens) => _itens = itens;

        /// <summary>The paint items, as this class reaches them too.</summary>
        public ControleTintaOrcamentoVenda oItens => this;

        /// <summary>A new item of the paint product of that code in that colour, at the product's price; an unknown product is refused in Log (null).</summary>
        public ItemOrcamentoVenda Adicionar(string codigoProduto, string codigoCor)
        {
            var item = _itens.Adicionar(codigoProduto);
            if (item == null)
            {
                Log = _itens.Log;
                return null;
            }
            item.IdTinta = OrcamentoVenda.NovoIdObjeto();
            item.CorTinta = codigoCor;
            return item;
        }

        /// <summary>Gives the paint of that identifier that price (true); an unknown paint is refused in Log.</summary>
        public bool InformarPrecoTinta(int idTinta, double preco)
        {
            var item = Tinta(idTinta);
            if (item != null) item.nPreco = preco;
            return item != null;
        }

        /// <summary>The price of the paint of that identifier; an unknown paint is refused in Log (0).</summary>
        public double ObterPrecoTinta(int idTinta) => Tinta(idTinta)?.nPreco ?? 0;

        private ItemOrcamentoVenda Tinta(int idTinta)
        {
            var item = _itens.Itens.FirstOrDefault(i => i.IdTinta == idTinta);
            if (item == null) Log = $"Tinta {idTinta} não encontrada no orçamento.";
            return item;
        }
    }
}
