using System;
using System.Linq;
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
                _banco.Executar("delete from aditivo where rdefinicao = @p0; insert into aditivo (oid, ritem, rdefinicao, svalor, codigopessoa) values (@p1, 1, @p0, @p2, '')", definicao, definicao - 5000, valor);
            _banco.Executar("insert into pessoa (oid) values (@p1); insert into item (oid, nome) values (@p1, 'Fornecedor 3212'); insert into docdeorigem (oid, remitente, valornamoeda1) values (@p0, @p1, 90); " +
                            "insert into item (oid, codigo) values (@p0 + 2, 'NF3212/1'); insert into docdeorigem (oid, valornamoeda1) values (@p0 + 2, 90); " +
                            "insert into contaapagar (oid, rdocdeorigem, vencimento, situacaoprevisao, rgrupodebordero, creditoacumulado) values (@p0 + 2, @p0, @p2, 0, 0, 0); " +
                            "insert into movimentogerencial_r (oid, rorigem) values (@p0 + 3, @p0); insert into fatogerencial (oid, rmovimentogerencial) values (@p0 + 4, @p0 + 3); " +
                            "insert into filtroderateio (rfatogerencial, rcontacontabil) values (@p0 + 4, @p0 + 5); " +
                            "insert into aditivo (oid, ritem, rdefinicao, nvalor, codigopessoa) values (@p0 + 6, @p0 + 5, 37537, @p0 + 7, ''); " +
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
    }
}
