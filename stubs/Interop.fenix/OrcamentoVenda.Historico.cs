// Stand-in for the Fenix COM library's situations of a sales quotation, its seller's password, the leaving of it, and the enquiries of stored quotations: their history (ctrClassConsultarHistoricoOrcamento) and their search (ctrClassPesquisarPedidos).
using System;
using System.Collections.Generic;
using System.Linq;

namespace fenix
{
    public partial class OrcamentoVenda
    {
        /// <summary>The sale situations (PEDICLICAD.SITVEN) the component knows: code and description.</summary>
        private static readonly (string Codigo, string Descricao)[] Situacoes =
        {
            ("0", "Aguardando liberação"), ("1", "Aguardando faturamento"), ("2", "Faturado"), ("3", "Cancelado"), ("4", "Não aprovado"),
            ("5", "Pendente"), ("A", "Apenas orçando, não faz reserva de estoque")
        };

        /// <summary>The sale situations as the program's SituacaoVenda reads them.</summary>
        public string ObterListaSituacoesVenda() => Json(Situacoes.Select(s => new { situacao = s.Codigo, descricao = s.Descricao }));

        /// <summary>
        /// The situations the quotation may be saved in, as the program's SituacaoOrcamento reads them: only quoting ("A"),
        /// and to be invoiced ("1") when nothing holds it, or awaiting release ("0") when an error or a pendency does.
        /// </summary>
        public string ObterListaSituacoes() => Json(new[] { "A", Validar() ? "1" : "0" }
            .Select(c => Array.FindIndex(Situacoes, s => s.Codigo == c))
            .Select(i => new { Codigo = i, situacao = Situacoes[i].Codigo, descricao = Situacoes[i].Descricao }));

        /// <summary>The seller whose password (VENDEDOCAD.SENHAVEN) opens the quotation; none until given.</summary>
        public string SenhaVendedor { get; private set; }

        /// <summary>Takes the password of the seller who opens the quotation (true); one of no seller is refused for the user.</summary>
        public bool DefinirSenhaVendedor(string senha)
        {
            if (BancoFenix.Valor(StringConexao, "select codvend from vendedocad where senhaven = @p0", senha) == null)
            {
                LogUsuario = "Senha de vendedor inválida.";
                return false;
            }
            SenhaVendedor = senha;
            return true;
        }

        /// <summary>Takes off the quotation the pendency of that permission (true when it had it).</summary>
        public bool RemoverPendencia(string tipoPermissao) => Pendencias.Lista.RemoveAll(p => p.Codigo == tipoPermissao) > 0;

        /// <summary>Takes the release off the quotation's pendency of that permission: it is pending again (true when it was released).</summary>
        public bool RemoverLiberacao(string tipoPermissao)
        {
            var liberadas = Pendencias.Lista.Where(p => p.Codigo == tipoPermissao && p.Autorizado).ToList();
            liberadas.ForEach(p => p.Autorizado = false);
            return liberadas.Count > 0;
        }

        /// <summary>The application that made the quotation (its OID), and the date it was made, when the program gives them.</summary>
        public int AplicativoCriador { get; private set; }
        public DateTime? dDataPedido { get; set; }

        public object DefinirAplicativoCriador(int aplicativo) => AplicativoCriador = aplicativo;

        /// <summary>Lets go of the quotation the user leaves (true): the object is empty again.</summary>
        public bool LiberarOrcamentoAoSair() => LimparPropriedades();

        /// <summary>The password that released the load capacity: the stand-in keeps no capacity release, so none.</summary>
        public string ObterSenhaLiberacao() => null;

        /// <summary>The pre-sales (PreVenda) whose items the quotation took; saved, they are marked with its number.</summary>
        internal List<int> PreVendas { get; } = new List<int>();

        /// <summary>
        /// Takes the items of the pre-sales of those ids (ItemPreVenda: product, quantity, delivery type) into the quotation
        /// (true); a pre-sale that is not stored, or one another quotation took, is refused for the user.
        /// </summary>
        public bool DefinirPreVendas(string ids)
        {
            foreach (var id in (ids ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse))
            {
                if (BancoFenix.Valor(StringConexao, "select id from prevenda where id = @p0 and coalesce(numped, 0) = 0", id) == null)
                {
                    LogUsuario = $"Pré-venda {id} não encontrada ou já usada em outro orçamento.";
                    return false;
                }
                foreach (var linha in BancoFenix.Ler(StringConexao, "select codigoproduto, quantidade, tipoentrega from itemprevenda where idprevenda = @p0 order by id", id))
                {
                    var item = oItens.Adicionar((string)linha["codigoproduto"]);
                    if (item == null)
                    {
                        Log = oItens.Log;
                        return false;
                    }
                    item.nQuantidade = Convert.ToDouble(linha["quantidade"]);
                    item.cTipoEntrega = (string)linha["tipoentrega"];
                }
                PreVendas.Add(id);
            }
            return true;
        }

        /// <summary>
        /// Moves the stored quotation of that number to the branch of that code (FILIALCAD) (true), noted in its history; an
        /// unknown number or branch is refused for the user.
        /// </summary>
        public bool TrocarFilial(int numero, string codigoFilial, string senhaAutorizacao)
        {
            if (BancoFenix.Valor(StringConexao, "select filial from filialcad where filial = @p0", codigoFilial) == null)
                LogUsuario = $"Filial {codigoFilial} não cadastrada.";
            else if (BancoFenix.Valor(StringConexao, "select numped from pediclicad where numped = @p0", numero) == null)
                LogUsuario = $"Orçamento {numero} não encontrado.";
            else
            {
                using (var banco = new GravacaoOrcamentoVenda.Banco(StringConexao))
                {
                    banco.Executar("update pediclicad set filial = @p1 where numped = @p0", numero, codigoFilial);
                    banco.Executar("update itemclicad set filial = @p1 where numped = @p0", numero, codigoFilial);
                    banco.Executar("insert into historicopedido (oid, data, numped, sitven, filial, historico) select @p1, @p2, numped, sitven, filial, @p3 from pediclicad where numped = @p0",
                        numero, banco.NovoOid(), DateTime.Now, $"Orçamento transferido para a filial {codigoFilial}.");
                    banco.Confirmar();
                }
                return true;
            }
            return false;
        }
    }

    /// <summary>The history of a stored quotation (HistoricoPedido): one line each time it was saved or its situation changed.</summary>
    public class ctrClassConsultarHistoricoOrcamento : ClasseNegocio
    {
        public string cFiltroFilialPedido { get; set; }
        public string cSenhaVendedor { get; set; }
        public int nNumeroPedido { get; set; }

        /// <summary>
        /// One page of the history lines of the quotation of that number (of the branch, when given), the oldest first, as
        /// the program's HistoricoOrcamento reads them; empty when there are none.
        /// </summary>
        public string Consultar() => Listar(
            "select h.oid, h.data, h.filial, h.historico, h.sitven, h.sitven as codsitven, h.codsen, h.sitconf as codsitconf, h.numped, " +
            "coalesce(v.nome, h.codvend) as usuario from historicopedido h left join vendedocad v on v.codvend = h.codvend",
            "q.numped = @p0 and (@p1::varchar is null or q.filial = @p1)", "q.data, q.oid", nNumeroPedido, string.IsNullOrEmpty(cFiltroFilialPedido) ? null : cFiltroFilialPedido);
    }

    /// <summary>The search of stored quotations (PEDICLICAD) by customer, branch, seller, dates, number, customer's order, situation and kind.</summary>
    public class ctrClassPesquisarPedidos : ClasseNegocio
    {
        public int nFiltroCliente { get; set; }
        public string cFiltroFilialPedido { get; set; }
        public string cFiltroVendedor { get; set; }
        public string cVendedorLogado { get; set; }
        public string cSenhaVendedor { get; set; }
        public DateTime? dFiltroDataInicial { get; set; }
        public DateTime? dFiltroDataFinal { get; set; }
        public int nNumeroPedido { get; set; }
        public string cPedidoCompra { get; set; }
        public string cSituacao { get; set; }
        public string cTipoOrcamento { get; set; }

        /// <summary>
        /// One page of the stored quotations that meet the filters given (an empty one leaves its field free), the newest
        /// first, as the program's OrcamentoLista reads them; empty when none does.
        /// </summary>
        public string Consultar()
        {
            var condicoes = new Condicoes()
                .E(nFiltroCliente > 0, "q.codclie = {0}", nFiltroCliente)
                .E(!string.IsNullOrEmpty(cFiltroFilialPedido), "q.filial = {0}", cFiltroFilialPedido)
                .E(!string.IsNullOrEmpty(cFiltroVendedor), "q.codvend = {0}", cFiltroVendedor)
                .E(dFiltroDataInicial.HasValue, "q.dtpedido >= {0}", dFiltroDataInicial?.Date)
                .E(dFiltroDataFinal.HasValue, "q.dtpedido < {0}", dFiltroDataFinal?.Date.AddDays(1))
                .E(nNumeroPedido > 0, "q.numped = {0}", nNumeroPedido)
                .E(!string.IsNullOrEmpty(cPedidoCompra), "q.referencia = {0}", cPedidoCompra)
                .E(!string.IsNullOrEmpty(cSituacao), "q.sitven = {0}", cSituacao)
                .E(!string.IsNullOrEmpty(cTipoOrcamento), "q.\"TipoOrcamento\" = {0}", Convert.ToInt32(cTipoOrcamento));
            return Listar("select p.numped, p.dtpedido, p.dtvalidade, p.dtprevent, p.filial, p.codclie, p.razaocli, p.sitven, p.valped, p.codvend, p.referencia, " +
                          "v.nome as vendedo, c.tipoorcamento as \"TipoOrcamento\", c.expedicaoexpressa::int as entregaexpressa " +
                          "from pediclicad p join pediclicomplemento c on c.numped = p.numped left join vendedocad v on v.codvend = p.codvend",
                condicoes.Texto, "q.dtpedido desc, q.numped desc", condicoes.Valores);
        }
    }
}
