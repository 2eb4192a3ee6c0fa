// Stand-in for the Fenix COM library's storing of a sales quotation in the program's tables (PEDICLICAD, PEDICLICOMPLEMENTO, ITEMCLICAD, PREVCLICAD).
using System;
using System.Collections.Generic;
using System.Linq;
using Npgsql;

namespace fenix
{
    internal static class GravacaoOrcamentoVenda
    {
        /// <summary>
        /// Stores the quotation: a new one takes the next order number (above 7: the program keeps the codes up to 7 for none),
        /// a stored one is written over (its items and installments anew); one transaction. Gives the number. Its value
        /// (VALPED) is the goods' less the discount, which is kept as value, percentage and whether it was given as a
        /// percentage; the delivery's dates, shift, later delivery and express expedition, the notes, the customer's order,
        /// the purpose and the document type go in the columns the program's mappings (PedidoMap, OrcamentoImpressaoMap)
        /// read them from, each item's delivery type, forecast and load in ITEMCLICAD's (nothing of it delivered: QUANTENT 0), the installments in PREVCLICAD (each keyed by a new
        /// OID, its kind as TipoParcela's code, none given being "0": cash; OIDCLIENTE the document type).
        /// The carriers, the freight's kind and value (the loads' sum), the route, the deposit and
        /// destination branch go in PEDICLICAD's, the kind and an other outflow's data in PEDICLICOMPLEMENTO's; each save adds
        /// a line to the quotation's history (HISTORICOPEDIDO) and marks the pre-sales it took (PREVENDA.NUMPED).
        /// </summary>
        public static int Gravar(string stringConexao, OrcamentoVenda orcamento)
        {
            using (var conexao = new NpgsqlConnection(stringConexao))
            {
                conexao.Open();
                using (var transacao = conexao.BeginTransaction())
                {
                    var numero = orcamento.Numero;
                    var cliente = orcamento.oCliente.nOid == 0 ? null
                        : BancoFenix.Ler(stringConexao, "select nome, identificador from cliente_r where oid = @p0", orcamento.oCliente.nOid).FirstOrDefault();
                    var pedido = new Dictionary<string, object>
                    {
                        ["valped"] = orcamento.ValorTotalComDesconto,
                        ["desconto"] = orcamento.oDesconto.nValorDesconto,
                        ["perdescto"] = orcamento.oDesconto.nPercentualDesconto,
                        ["sitven"] = orcamento.cSituacaoOrcamento,
                        ["codclie"] = cliente == null ? (object)null : orcamento.oCliente.nOid,
                        ["razaocli"] = cliente?["nome"],
                        ["cgccli"] = cliente?["identificador"],
                        ["codvend"] = orcamento.oVendedor.Codigo,
                        ["filial"] = orcamento.oFilial.Codigo,
                        ["filialvend"] = orcamento.oFilial.Codigo,
                        ["rformadepagar"] = orcamento.oParcelamento.oFormaDePagamento.Codigo,
                        ["obs"] = orcamento.cObservacaoNF,
                        ["observ"] = orcamento.cObservacaoOrcamento,
                        ["referencia"] = orcamento.cNumeroPedidoCompraDoCliente,
                        ["prazomedio"] = orcamento.nPrazoMedio,
                        ["tpo"] = orcamento.oTpo.HierarquiaNumero,
                        ["dtvalidade"] = orcamento.dValidade,
                        ["dtprevent"] = orcamento.dPrevisaoEntrega,
                        ["dataatu"] = DateTime.Now,
                        ["codtran"] = orcamento.oTransportadora.Codigo,
                        ["codtran2"] = orcamento.oTransportadoraRedespacho.Codigo,
                        ["tipofrete"] = orcamento.oFrete.Tipo,
                        ["codrote"] = orcamento.oEndereco.ObterRoteiroEntrega(),
                        ["freteorc"] = orcamento.oFrete.Valores.Values.Sum(),
                        ["deporigem"] = orcamento.ObterDepositoOrigem(),
                        ["destino"] = (orcamento as OrcamentoTransferencia)?.cCodigoFilialDestino
                    };
                    var complemento = new Dictionary<string, object>
                    {
                        ["descontoporpercentual"] = orcamento.oDesconto.PorValor ? 0 : 1,
                        ["datamarcada"] = orcamento.dEntregaMarcada,
                        ["turno"] = orcamento.cTurnoEntrega,
                        ["entregaposterior"] = orcamento.ObterEntregaPosterior(),
                        ["expedicaoexpressa"] = orcamento.nExpedicaoExpressa,
                        ["finalidade"] = orcamento.Finalidade,
                        ["obsnftextolivre"] = orcamento.lUsaObservacaoTextoLivreNF ? 1 : 0,
                        ["rtipodocumento"] = orcamento.oParcelamento.oTipoDeDocumento.Codigo == 0 ? (object)null : orcamento.oParcelamento.oTipoDeDocumento.Codigo,
                        ["tipoorcamento"] = orcamento.ObterTipo(),
                        ["mercadoriacomretorno"] = (orcamento as OrcamentoOutraSaida)?.lMercadoriaComRetorno == true ? 1 : 0,
                        ["operacaotributada"] = (orcamento as OrcamentoOutraSaida)?.lOperacaoTributada == true ? 1 : 0,
                        ["codmensagemtributaria"] = (orcamento as OrcamentoOutraSaida)?.cCodigoMensagemTributaria,
                        ["depositodestino"] = (orcamento as OrcamentoOutraSaida)?.cCodigoDepositoDestino
                    };
                    if (numero == 0)
                    {
                        numero = Convert.ToInt32(Valor(conexao, "select greatest(coalesce(max(numped), 0), 7) + 1 from pediclicad"));
                        pedido["numped"] = numero;
                        pedido["dtpedido"] = DateTime.Now;
                        Inserir(stringConexao, conexao, "pediclicad", pedido);
                        complemento["numped"] = numero;
                        Inserir(stringConexao, conexao, "pediclicomplemento", complemento);
                    }
                    else
                    {
                        Atualizar(conexao, "pediclicad", numero, pedido);
                        Atualizar(conexao, "pediclicomplemento", numero, complemento);
                        Executar(conexao, "delete from itemclicad where numped = @p0", numero);
                        Executar(conexao, "delete from prevclicad where numped = @p0", numero);
                    }

                    var proximo = Convert.ToInt32(Valor(conexao, "select coalesce(max(item), 0) + 1 from itemclicad"));
                    foreach (var item in orcamento.oItens.Itens)
                        Inserir(stringConexao, conexao, "itemclicad", new Dictionary<string, object>
                        {
                            ["item"] = proximo++,
                            ["numped"] = numero,
                            ["codpro"] = item.CodigoProduto,
                            ["quant"] = item.nQuantidade,
                            ["quantent"] = 0,
                            ["preco"] = item.nPreco,
                            ["tipoentr"] = item.cTipoEntrega,
                            ["dtprevent"] = item.dPrevisaoEntrega,
                            ["numcarga"] = item.cCarga,
                            ["unid"] = item.Unidade,
                            ["filial"] = orcamento.oFilial.Codigo,
                            ["codvend"] = orcamento.oVendedor.Codigo
                        });
                    foreach (var parcela in orcamento.oParcelamento.oParcelas.Parcelas)
                        Inserir(stringConexao, conexao, "prevclicad", new Dictionary<string, object>
                        {
                            ["item"] = NovoOid(conexao),
                            ["numped"] = numero,
                            ["dtprev"] = parcela.dDataVencimento,
                            ["valprev"] = parcela.nValorParcela,
                            ["tipodoc"] = parcela.nOIDTipoDocumento,
                            ["oidcliente"] = parcela.nOIDTipoDocumento,
                            ["tipopar"] = string.IsNullOrEmpty(parcela.cTipoParcela) ? "0" : parcela.cTipoParcela,
                            ["numdoc"] = parcela.cNumeroDocumento ?? "",
                            ["compldoc"] = parcela.cNumeroBanco == null ? "" : $"{parcela.cNumeroBanco}-{parcela.cNumeroAgencia}-{parcela.cNumeroConta}",
                            ["codigobarra"] = parcela.cCodigoCMC7,
                            ["recdocentrega"] = parcela.lRecebimentoNaEntrega,
                            ["contaporta"] = parcela.nContaPortadora,
                            ["numparc"] = parcela.nQtdeParcelasCartao,
                            ["valparc"] = parcela.nValorParcelasCartao,
                            ["filial"] = orcamento.oFilial.Codigo,
                            ["tpo"] = orcamento.oTpo.HierarquiaNumero ?? ""
                        });
                    Inserir(stringConexao, conexao, "historicopedido", new Dictionary<string, object>
                    {
                        ["oid"] = NovoOid(conexao),
                        ["data"] = DateTime.Now,
                        ["numped"] = numero,
                        ["sitven"] = orcamento.cSituacaoOrcamento,
                        ["filial"] = orcamento.oFilial.Codigo,
                        ["codvend"] = orcamento.oVendedor.Codigo,
                        ["historico"] = orcamento.Numero == 0 ? "Orçamento incluído." : "Orçamento alterado."
                    });
                    foreach (var preVenda in orcamento.PreVendas)
                        Executar(conexao, "update prevenda set numped = @p1 where id = @p0", preVenda, numero);
                    transacao.Commit();
                    return numero;
                }
            }
        }

        /// <summary>
        /// Writes one row: the given columns take the given values, every other column that takes no null and has no
        /// default its type's empty value.
        /// </summary>
        private static void Inserir(string stringConexao, NpgsqlConnection conexao, string tabela, Dictionary<string, object> valores)
        {
            var colunas = new Dictionary<string, object>(valores);
            foreach (var coluna in BancoFenix.Ler(stringConexao,
                         "select column_name, data_type from information_schema.columns where table_schema = current_schema() and table_name = @p0 " +
                         "and is_nullable = 'NO' and column_default is null", tabela))
            {
                var nome = (string)coluna["column_name"];
                if (!colunas.ContainsKey(nome))
                    colunas[nome] = Vazio((string)coluna["data_type"]);
            }
            Executar(conexao, $"insert into {tabela} ({string.Join(", ", colunas.Keys)}) values ({string.Join(", ", colunas.Keys.Select((c, i) => "@p" + i))})",
                colunas.Values.ToArray());
        }

        /// <summary>Writes the given columns of the quotation's row of that table over.</summary>
        private static void Atualizar(NpgsqlConnection conexao, string tabela, int numero, Dictionary<string, object> valores) =>
            Executar(conexao, $"update {tabela} set " + string.Join(", ", valores.Keys.Select((c, i) => $"{c} = @p{i + 1}")) + " where numped = @p0",
                new object[] { numero }.Concat(valores.Values).ToArray());

        /// <summary>A new OID from the system's counter (CONTROLAOID), from which the program's ControlaOIDRepository takes them too.</summary>
        private static int NovoOid(NpgsqlConnection conexao) => Convert.ToInt32(Valor(conexao, "update controlaoid set ultimooid = ultimooid + 1 returning ultimooid"));

        private static object Vazio(string tipo)
        {
            switch (tipo)
            {
                case "boolean": return false;
                case "character varying":
                case "character":
                case "text": return "";
                case "date":
                case "timestamp without time zone": return DateTime.Today;
                default: return 0;
            }
        }

        private static object Valor(NpgsqlConnection conexao, string sql, params object[] valores)
        {
            using (var comando = Comando(conexao, sql, valores))
                return comando.ExecuteScalar();
        }

        private static void Executar(NpgsqlConnection conexao, string sql, params object[] valores)
        {
            using (var comando = Comando(conexao, sql, valores))
                comando.ExecuteNonQuery();
        }

        private static NpgsqlCommand Comando(NpgsqlConnection conexao, string sql, object[] valores)
        {
            var comando = new NpgsqlCommand(sql, conexao);
            for (var i = 0; i < valores.Length; i++)
                comando.Parameters.AddWithValue("p" + i, valores[i] ?? DBNull.Value);
            return comando;
        }

        /// <summary>One transaction on the program's database for the component's other writes: confirmed by Confirmar, else undone.</summary>
        internal sealed class Banco : IDisposable
        {
            private readonly NpgsqlConnection _conexao;
            private readonly NpgsqlTransaction _transacao;

            public Banco(string stringConexao)
            {
                _conexao = new NpgsqlConnection(stringConexao);
                _conexao.Open();
                _transacao = _conexao.BeginTransaction();
            }

            public object Valor(string sql, params object[] valores) => GravacaoOrcamentoVenda.Valor(_conexao, sql, valores);

            public void Executar(string sql, params object[] valores) => GravacaoOrcamentoVenda.Executar(_conexao, sql, valores);

            /// <summary>A new OID from the system's counter (CONTROLAOID), from which the program's ControlaOIDRepository takes them too.</summary>
            public int NovoOid() => GravacaoOrcamentoVenda.NovoOid(_conexao);

            /// <summary>The person's contacts of those kinds (COMUNICACAO.RTIPO) become the values given, an empty one none.</summary>
            public void GravarComunicacoes(int ritem, Dictionary<string, string> valores)
            {
                foreach (var comunicacao in valores)
                {
                    Executar("delete from comunicacao where ritem = @p0 and rtipo = @p1", ritem, comunicacao.Key);
                    if (!string.IsNullOrEmpty(comunicacao.Value))
                        Executar("insert into comunicacao (oid, ritem, rtipo, valor) values (@p0, @p1, @p2, @p3)", NovoOid(), ritem, comunicacao.Key, comunicacao.Value);
                }
            }

            public void Confirmar() => _transacao.Commit();

            public void Dispose()
            {
                _transacao.Dispose();
                _conexao.Dispose();
            }
        }
    }
}
