using System;
using System.Linq;
using System.Text.RegularExpressions;
using GalraRo.Financeiro.Servicos.Spec;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class AutorizacaoContasPagarServiceHostTests
    {
        private readonly HostFixture _banco;

        public AutorizacaoContasPagarServiceHostTests(HostFixture banco) => _banco = banco;

        // The follow-ups of purchase note 5801, newest first.
        [Fact]
        public void ListsTheFollowUpsOfANoteAndRequiresTheObservationOfANewOne()
        {
            _banco.Executar("insert into acompanhamento (oid, data, observacao, rtipo, rusuario, ritem) values (@p0, @p2, 'visto 5801', 0, 1, @p1), (@p0 + 1, @p3, 'alerta 5801', 0, 1, @p1)",
                5801, 5801, new DateTime(2026, 4, 1), new DateTime(2026, 4, 2));

            Assert.Equal("2: alerta 5801,visto 5801", HostFixture.Chamar<IAutorizacaoContasPagarService>(s =>
            {
                var pagina = s.ConsultarAcompanhamentoNota(5801, 1, 10);
                return pagina.RowsCount + ": " + string.Join(",", pagina.Entities.Select(a => a.Observacao));
            }));
            Assert.Equal("DomainLayerException: O campo \"Observação\" é obrigatório.", HostFixture.Chamar<IAutorizacaoContasPagarService>(s =>
                s.InserirAcompanhamento(5801, "").RowsCount.ToString()));
        }

        private static readonly Func<IAutorizacaoContasPagarService, string> NotasDeMaio = s => string.Join(",",
            s.ConsultarNotaNaoAutorizada(new DateTime(2026, 5, 1), new DateTime(2026, 5, 28), 0, 32102, 1, 10).Entities
                .Select(n => $"{n.Codigo} {n.Fornecedor} {n.Tpo} {n.Vencimento:dd/MM} {n.Aprovacao_necessarios}"));

        // Purchase note 32111 of supplier 32107 to branch 32102 (company 32103, whose approval band asks one approval), with
        // payables 32112 and 32113, for user 32101, an approver (38399): it awaits authorisation in its branch and the period
        // of its first due date, not in a period with none; its duplicates come by due date; once approved it waits no more.
        [Fact]
        public void ListsTheNotesAwaitingAuthorisationWithTheirDuplicatesUntilApproved()
        {
            _banco.UsuarioNaFilial(32101, 32102, "F321", 32103);
            foreach (var (oid, nome, valor) in new[] { (32104, "PAPEL_NA_APROVACAO_DO_DOCUMENTO_DE_ORIGEM_A_PAGAR", "38399"),
                         (32105, "VALOR_MAXIMO_PERMITIDO_PARA_AUTORIZAR_CONTA_A_PAGAR", "10000"), (32106, "VALOR_MINIMO_PERMITIDO_PARA_AUTORIZAR_CONTA_A_PAGAR", "0"),
                         (32109, "EXIGIR_AUTORIZACAO_DE_PAGAMENTO_POR_CENTRO_DE_CUSTO", "N") })
                _banco.Parametro(oid, nome, valor);
            _banco.Executar("insert into empresa_r (oid, nome) values (@p0, 'Empresa 3210'); insert into alcada (oid, ritem, rtipo, valor, visto, aprovacao) values (@p0, @p0, 38400, 10000, 0, 1); " +
                            "insert into pessoa (oid) values (@p1); insert into item (oid, nome) values (@p1, 'Fornecedor 3210'); " +
                            "insert into tpo_r (oid, nome) values (@p2, 'Compra 3210'); insert into tpointerferencia (oid, rtpo, rtpointegracao, valor) values (@p2, @p2, 37536, 'S')",
                32103, 32107, 32108);
            _banco.Executar("insert into item (oid, codigo) values (@p0, 'NF3211'); insert into docdeorigem (oid, rtpo, rdestinatario, remitente, valornamoeda1, serie, chegada) " +
                            "values (@p0, @p1, @p2, @p3, 500, '1', @p4)", 32111, 32108, 32102, 32107, new DateTime(2026, 5, 2));
            foreach (var (oid, codigo, vencimento) in new[] { (32112, "NF3211/2", new DateTime(2026, 5, 20)), (32113, "NF3211/1", new DateTime(2026, 5, 10)) })
                _banco.Executar("insert into item (oid, codigo) values (@p0, @p1); insert into item_r (oid, codigo) values (@p0, @p1); " +
                                "insert into docdeorigem (oid, rsituacao, rtipo, valornamoeda1) values (@p0, 2347, 0, 250); " +
                                "insert into contaapagar (oid, rdocdeorigem, vencimento, situacaoprevisao, rgrupodebordero, creditoacumulado) values (@p0, @p2, @p3, 0, 0, 0)",
                    oid, codigo, 32111, vencimento);

            Assert.Equal("NF3211 Fornecedor 3210 Compra 3210 10/05 1", ClienteUsuario.Chamar(32101, NotasDeMaio));
            Assert.Equal("RegisterNotFoundException: Registro não encontrado.", ClienteUsuario.Chamar<IAutorizacaoContasPagarService>(32101, s =>
                s.ConsultarNotaNaoAutorizada(new DateTime(2026, 6, 1), new DateTime(2026, 6, 28), 0, 32102, 1, 10).RowsCount.ToString()));
            Assert.Equal("NF3211/1 10/05 250, NF3211/2 20/05 250", HostFixture.Chamar<IAutorizacaoContasPagarService>(s => string.Join(", ",
                s.ConsultarDuplicataNota(32111).Entities.Select(d => $"{d.Numero} {d.DataVencimento:dd/MM} {d.Valor}"))));
            Assert.Equal("Nota de Compra aprovada com sucesso.<br><br>Nota de Compra foi autorizada!", ClienteUsuario.Chamar<IAutorizacaoContasPagarService>(32101, s =>
                s.AutorizarPagamentoDuplicata(32111, 0, 1)));
            Assert.Equal("RegisterNotFoundException: Registro não encontrado.", ClienteUsuario.Chamar(32101, NotasDeMaio));
        }

        // The Fenix component's side of the run, for purchase note 32121 of supplier 32122: a follow-up the alert service
        // inserts is listed after; the note's PDF attachment; the SMTP settings (ADITIVO 37541 ...); the payables due that
        // await authorisation, with the e-mail of the employee responsible for the note's cost centre.
        [Fact]
        public void InsertsAFollowUpAndGivesTheAttachmentTheEmailSettingsAndTheAlerts()
        {
            _banco.Executar("insert into anexo_r (oid, ritem, ranexo) values (@p0, @p1, @p0); insert into itemexterno_r (oid, codigo, dadotexto) values (@p0, 'nota3212.pdf', @p2)",
                32120, 32121, Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes("%PDF-3212")));
            foreach (var (definicao, valor) in new[] { (37541, "smtp.q3212"), (37544, "587"), (37547, "alerta"), (37550, "s3212"), (37553, "Notas 3212"), (37556, "adm@q3212") })
                _banco.Executar("delete from aditivo where rdefinicao = @p0; insert into aditivo (oid, ritem, rdefinicao, svalor) values (@p1, 1, @p0, @p2)", definicao, definicao - 5000, valor);
            _banco.Executar("insert into pessoa (oid) values (@p1); insert into item (oid, nome) values (@p1, 'Fornecedor 3212'); insert into docdeorigem (oid, remitente, valornamoeda1) values (@p0, @p1, 90); " +
                            "insert into item (oid, codigo) values (@p0 + 2, 'NF3212/1'); insert into docdeorigem (oid, valornamoeda1) values (@p0 + 2, 90); " +
                            "insert into contaapagar (oid, rdocdeorigem, vencimento, situacaoprevisao, rgrupodebordero, creditoacumulado) values (@p0 + 2, @p0, @p2, 0, 0, 0); " +
                            "insert into movimentogerencial_r (oid, rorigem) values (@p0 + 3, @p0); insert into fatogerencial (oid, rmovimentogerencial) values (@p0 + 4, @p0 + 3); " +
                            "insert into filtroderateio (rfatogerencial, rcontacontabil) values (@p0 + 4, @p0 + 5); " +
                            "insert into aditivo (oid, ritem, rdefinicao, nvalor) values (@p0 + 6, @p0 + 5, 37537, @p0 + 7); " +
                            "insert into comunicacao (oid, ritem, rtipo, valor) values (@p0 + 8, @p0 + 7, 1073, 'resp@q3212')", 32121, 32122, DateTime.Today.AddDays(-1));

            Assert.Equal("1: alerta 3212", HostFixture.Chamar<IAutorizacaoContasPagarService>(s =>
            {
                s.InserirAcompanhamentoServico(32121, "alerta 3212");
                var pagina = s.ConsultarAcompanhamentoNota(32121, 1, 10);
                return pagina.RowsCount + ": " + string.Join(",", pagina.Entities.Select(a => a.Observacao));
            }));
            Assert.Equal("%PDF-3212", HostFixture.Chamar<IAutorizacaoContasPagarService>(s => System.Text.Encoding.ASCII.GetString(s.ConsultarImagemNota(32121))));
            Assert.Equal("smtp.q3212 587 alerta Notas 3212 adm@q3212", HostFixture.Chamar<IAutorizacaoContasPagarService>(s =>
                s.ConsultarConfiguracaoEmail() is var c ? $"{c.Servidor} {c.Porta} {c.Usuario} {c.Assunto} {c.EmailAdministrador}" : null));
            Assert.Equal("1: NF3212/1 Fornecedor 3212 90 resp@q3212", HostFixture.Chamar<IAutorizacaoContasPagarService>(s => s.ConsultarNotaEnvioAlerta() is var p
                ? p.RowsCount + ": " + string.Join(",", p.Entities.Select(n => $"{n.Codigo} {n.Fornecedor} {n.Valor} {n.Email}")) : null));
        }

        // EnviarAlertaNotas through the mail stand-in (stubs/smtp) at the financial e-mail settings (ADITIVO 37541 ... 37556):
        // purchase notes 40431 and 40441 (cost centre account 40412, whose responsible employee 40413 is resp40a) and 40451
        // (account 40422, employee 40423, resp40b) of supplier 40402, under a kind of operation asking authorisation by cost
        // centre (40403), classified 2472 and below their address's limit (ADITIVO 37538), each with a payable due yesterday:
        // each address gets one mail listing its own notes, each payable a follow-up naming the address, and the
        // administrator the summary of all. A follow-up reads the kinds that need no observation (ORCAMENTO_OID_ACOMPANHAMENTO_*).
        [Fact]
        public void EnviarAlertaNotasMailsEachResponsibleTheirNotesWritesTheFollowUpsAndSendsTheSummary()
        {
            foreach (var (oid, definicao, valor) in new[] { (40461, 37541, "localhost"), (40462, 37544, "25025"), (40463, 37547, "alerta40"), (40464, 37550, "senha40"),
                         (40465, 37553, "Notas 4040"), (40466, 37556, "adm40@galraro.example") })
                _banco.Executar("delete from aditivo where rdefinicao = @p0; insert into aditivo (oid, ritem, rdefinicao, svalor) values (@p1, 1, @p0, @p2)", definicao, oid, valor);
            foreach (var (oid, nome) in new[] { (40467, "ORCAMENTO_OID_ACOMPANHAMENTO_APROVACAO_MOBILE"), (40468, "ORCAMENTO_OID_ACOMPANHAMENTO_ORCAMENTO_MOBILE"),
                         (40469, "ORCAMENTO_OID_ACOMPANHAMENTO_PAGAMENTO"), (40470, "ORCAMENTO_OID_ACOMPANHAMENTO_FATURADO") })
                _banco.Parametro(oid, nome, (oid + 10).ToString());
            _banco.Inserir("fornecedor_r", "oid, nome", 40402, "Fornecedor 4040");
            _banco.Executar("insert into pessoa (oid) values (@p0); insert into item (oid, nome) values (@p0, 'Fornecedor 4040'); " +
                            "insert into tpointerferencia (oid, rtpo, rtpointegracao, valor) values (@p1, @p1, 37536, 'S')", 40402, 40403);
            foreach (var (conta, funcionario, email) in new[] { (40412, 40413, "resp40a@galraro.example"), (40422, 40423, "resp40b@galraro.example") })
            {
                _banco.Inserir("contacontabil_r", "oid", conta);
                _banco.Executar("insert into aditivo (oid, ritem, rdefinicao, nvalor) values (@p0, @p0, 37537, @p1); " +
                                "insert into comunicacao (oid, ritem, rtipo, valor, rendereco) values (@p1, @p1, 1073, @p2, @p1 + 1); " +
                                "insert into aditivo (oid, ritem, rdefinicao, svalor) values (@p1 + 1, @p1 + 1, 37538, '1000,00')", conta, funcionario, email);
            }
            foreach (var (nota, conta) in new[] { (40431, 40412), (40441, 40412), (40451, 40422) })
                _banco.Executar("insert into item (oid, codigo) values (@p0, @p3); insert into docdeorigem (oid, rtpo, remitente, valornamoeda1) values (@p0, 40403, 40402, 150); " +
                                "insert into classificacao (oid, ritem, rcategoria) values (@p0, @p0, 2472); " +
                                "insert into item (oid, codigo) values (@p0 + 1, @p3 || '/1'); insert into docdeorigem (oid, rsituacao, rtipo, valornamoeda1) values (@p0 + 1, 2347, 0, 150); " +
                                "insert into contaapagar (oid, rdocdeorigem, vencimento, situacaoprevisao, rgrupodebordero, creditoacumulado) values (@p0 + 1, @p0, @p2, 0, 0, 0); " +
                                "insert into movimentogerencial_r (oid, rorigem) values (@p0 + 2, @p0); insert into fatogerencial (oid, rmovimentogerencial) values (@p0 + 3, @p0 + 2); " +
                                "insert into filtroderateio (rfatogerencial, rcontacontabil) values (@p0 + 3, @p1)", nota, conta, DateTime.Today.AddDays(-1), "NF" + nota);

            var smtp = ServidorEmail.Iniciar("alerta40", "senha40", out var pasta);
            try
            {
                Assert.Equal("", HostFixture.Chamar<IAutorizacaoContasPagarService>(s =>
                {
                    s.EnviarAlertaNotas();
                    return "";
                }));
            }
            finally
            {
                if (!smtp.HasExited) smtp.Kill();
            }

            var recebidas = ServidorEmail.Recebidas(pasta);
            string Notas(string para) => string.Join(" | ", recebidas.Where(m => m.Cabecalhos["to"] == para).Select(m =>
                m.Cabecalhos["subject"] + ": " + string.Join(",", Regex.Matches(m.Corpo, @"NF404\d1/1").Cast<Match>().Select(n => n.Value))));
            Assert.Equal("Notas 4040: NF40431/1,NF40441/1", Notas("resp40a@galraro.example"));
            Assert.Equal("Notas 4040: NF40451/1", Notas("resp40b@galraro.example"));
            Assert.Equal("Serviço de Alerta está ativo.: NF40431/1,NF40441/1,NF40451/1", Notas("adm40@galraro.example"));
            Assert.Contains($"<tr><td>NF40451/1</td><td>Fornecedor 4040</td><td>150.00</td><td>{DateTime.Today.AddDays(-1):dd/MM/yyyy}</td><td>resp40b@galraro.example</td></tr>",
                recebidas.Single(m => m.Cabecalhos["to"] == "resp40b@galraro.example").Corpo);
            Assert.Equal("40432 resp40a@galraro.example, 40442 resp40a@galraro.example, 40452 resp40b@galraro.example", _banco.Executar(
                "select string_agg(ritem || ' ' || observacao, ', ' order by ritem) from acompanhamento where rtipo = 37560 and ritem in (40432, 40442, 40452)"));
        }
    }
}
