// Stand-in for the Fenix COM library's delivery dates of a sales quotation and of its items (their shift and later delivery too), and the items' loads by delivery type.
using System;
using System.Linq;

namespace fenix
{
    public partial class OrcamentoVenda
    {
        private DatasEntregaOrcamentoVenda Datas => Parte<DatasEntregaOrcamentoVenda>();

        /// <summary>The delivery dates and shift ("M" morning, "T" afternoon) the quotation is given; none until then.</summary>
        public DateTime? dPrevisaoEntrega { get => Datas.Previsao; set => Datas.Previsao = value; }
        public DateTime? dEntregaMarcada { get => Datas.Marcada; set => Datas.Marcada = value; }
        public string cTurnoEntrega { get => Datas.Turno; set => Datas.Turno = value; }

        /// <summary>Whether the goods go out in an express dispatch (1), and whether that was asked (1).</summary>
        public int nExpedicaoExpressa { get => Datas.ExpedicaoExpressa; set => Datas.ExpedicaoExpressa = value; }
        public int nControleExpedicaoExpressa { get => Datas.ControleExpedicaoExpressa; set => Datas.ControleExpedicaoExpressa = value; }

        public bool LimparPrevisaoEntrega()
        {
            dPrevisaoEntrega = null;
            return true;
        }

        public bool LimparEntregaMarcada()
        {
            dEntregaMarcada = null;
            return true;
        }

        /// <summary>Whether the goods are delivered later (1) or not (0).</summary>
        public bool DefinirEntregaPosterior(int entregaPosterior, string senha)
        {
            Datas.EntregaPosterior = entregaPosterior;
            return true;
        }

        public int ObterEntregaPosterior() => Datas.EntregaPosterior;

        /// <summary>
        /// Whether the goods may go out in an express dispatch (1) or not (0): the quotation has items and none left for a
        /// later delivery. Asked without the seller's say (0), the quotation takes the answer as its express flag.
        /// </summary>
        public double ValidarExpedicaoExpressa(int somenteValidar)
        {
            var pode = oItens.Itens.Count > 0 && ObterEntregaPosterior() == 0 ? 1 : 0;
            if (somenteValidar == 0) nExpedicaoExpressa = pode;
            return pode;
        }

        /// <summary>
        /// The items with their delivery type, expedition option and load (one page of them: nTamanhoDaPagina,
        /// nNumeroDaPagina), by delivery type and order, as the program's TipoEntregaOrcamento reads them; empty when there
        /// are no items.
        /// </summary>
        public string ObterListaCargaPorTipoEntrega()
        {
            var itens = oItens.Itens.OrderBy(i => i.cTipoEntrega, StringComparer.Ordinal).ThenBy(i => i.Ordem).ToList();
            var pagina = nTamanhoDaPagina > 0 ? itens.Skip(Math.Max(nNumeroDaPagina - 1, 0) * nTamanhoDaPagina).Take(nTamanhoDaPagina) : itens;
            return itens.Count == 0 ? "" : Json(pagina.Select(i => new
            {
                carga = i.cCarga,
                codigo = i.CodigoProduto,
                idobjetoitem = i.IdObjeto,
                descricao = i.Descricao,
                tipoentrega = i.cTipoEntregaExpedicao,
                pesototal = Math.Round(i.PesoUnitario * i.nQuantidade, 3),
                quantidade = i.nQuantidade,
                entrega = i.cTipoEntrega,
                RowsCount = itens.Count
            }));
        }
    }

    public partial class OrcamentoVenda
    {
        /// <summary>The load an item goes in: its own, or while it has none, its delivery type's.</summary>
        internal static string Carga(ItemOrcamentoVenda item) => item.cCarga ?? item.cTipoEntrega ?? "";

        /// <summary>
        /// The loads of the items, each with its weight, delivery type, and the freight value and ticket given to it, as the
        /// program's Frete reads them (one page: nTamanhoDaPagina, nNumeroDaPagina); empty when there are no items.
        /// </summary>
        public string ObterListaFretePorCarga()
        {
            var cargas = oItens.Itens.GroupBy(Carga).OrderBy(g => g.Key, StringComparer.Ordinal).ToList();
            var pagina = nTamanhoDaPagina > 0 ? cargas.Skip(Math.Max(nNumeroDaPagina - 1, 0) * nTamanhoDaPagina).Take(nTamanhoDaPagina) : cargas;
            return cargas.Count == 0 ? "" : Json(pagina.Select(c => new
            {
                carga = c.Key,
                pesototal = Math.Round(c.Sum(i => i.PesoUnitario * i.nQuantidade), 3),
                ticket = oFrete.ObterTicketCarga(c.Key),
                tipoentrega = c.First().cTipoEntrega,
                valor = oFrete.ObterValorCarga(c.Key),
                RowsCount = cargas.Count
            }));
        }

        /// <summary>Spreads the freight's cost over the quotation: it becomes the freight's cost (true).</summary>
        public bool DefinirRatearCustoFrete(double valor)
        {
            oFrete.ValorCusto = valor;
            return true;
        }
    }

    public partial class ItensOrcamentoVenda
    {
        /// <summary>The item of that identifier, as the delivery type and load of an item ask for it; null when there is none.</summary>
        public ItemOrcamentoVenda ObterPorID(int identificador) => ObterPorId(identificador);

        /// <summary>Gives every item the marked delivery date, which becomes its forecast too (true); none clears the marked one.</summary>
        public bool SubstituirDataMarcadaDataPrevisaoEntregaItens(DateTime? dataMarcada)
        {
            foreach (var item in Itens)
            {
                item.dEntregaMarcada = dataMarcada;
                if (dataMarcada.HasValue) item.dPrevisaoEntrega = dataMarcada;
            }
            return true;
        }
    }

    public partial class ItemOrcamentoVenda
    {
        /// <summary>The item's own delivery dates; none until it is given some.</summary>
        public DateTime? dPrevisaoEntrega { get; set; }
        public DateTime? dEntregaMarcada { get; set; }

        private string _turno;

        /// <summary>The item's delivery shift ("M" morning, "T" afternoon); none until it is given one.</summary>
        public string cTurnoEntrega { get => _turno; set => Alterar(ref _turno, value); }

        /// <summary>Whether the item is delivered later (1) or not (0).</summary>
        internal int EntregaPosterior { get; private set; }

        public bool DefinirEntregaPosterior(int entregaPosterior)
        {
            EntregaPosterior = entregaPosterior;
            Alterado = true;
            return true;
        }

        /// <summary>How the expedition delivers the item, and the load it goes in.</summary>
        public string cTipoEntregaExpedicao { get; set; }
        public string cCarga { get; set; }
    }
}
