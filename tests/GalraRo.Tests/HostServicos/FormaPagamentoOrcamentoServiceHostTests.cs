using System;
using System.Linq;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.ItemOrcamento;
using GalraRo.Venda.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // The payment forms of a quotation of the Fenix stand-in: those of FORMADEPAGAR_R, and the one the quotation keeps.
    [Collection(nameof(HostCollection))]
    public class FormaPagamentoOrcamentoServiceHostTests
    {
        private readonly HostFixture _banco;

        public FormaPagamentoOrcamentoServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void ListsThePaymentFormsAndGivesTheOneTheQuotationKeeps()
        {
            var identificador = OrcamentoNoHost.Iniciar(_banco);

            Assert.Equal("True, none", OrcamentoNoHost.Chamar<IFormaPagamentoOrcamentoService>(identificador, (id, s) =>
                s.ListarFormasPagamento(id).Any(f => f.Codigo == OrcamentoNoHost.FormaPagamento && f.Nome == "A vista 16") + ", " +
                (s.ObterFormaPagamento(id)?.Nome ?? "none")));

            OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
                s.AtualizarFormaPagamentoOrcamento(id, OrcamentoNoHost.FormaPagamento, null, false).CodigoFormaPagamento.ToString());

            Assert.Equal("1620 A vista 16", OrcamentoNoHost.Chamar<IFormaPagamentoOrcamentoService>(identificador, (id, s) =>
            {
                var forma = s.ObterFormaPagamento(id);
                return forma.Codigo + " " + forma.Nome;
            }));
        }

        // With validar true, once the form's installments are made, the quotation's payment is checked (the stand-in's
        // ParcelamentoOrcamentoVenda.Validar) and answered as with false.
        [Fact]
        public void ValidarTrueAnswersAsFalseOnAQuotationWhoseInstallmentsMeetItsTotal()
        {
            Assert.Equal("43010 43014 10 5,5 | 43010 43014 10 5,5", OrcamentoNoHost.Chamar<IOrcamentoService>(ComParcelasDaForma(), (id, s) =>
                string.Join(" | ", new[] { s.AtualizarFormaPagamentoOrcamento(id, Forma, Documento, false), s.AtualizarFormaPagamentoOrcamento(id, Forma, Documento, true) }
                    .Select(r => $"{r.CodigoFormaPagamento} {r.CodigoTipoDocumento} {r.ValorTotal} {string.Join(",", s.ObterOrcamento(id).ParcelasFormaPagamento.Select(p => p.Valor))}"))));
        }

        // An item added after the installments were made: they no longer meet the total, and validar true is refused.
        [Fact]
        public void ValidarTrueRefusesInstallmentsThatNoLongerMeetTheTotal()
        {
            Assert.Equal("DomainLayerException: A soma das parcelas (10.00) difere do total do orçamento (12.50).", OrcamentoNoHost.Chamar<IOrcamentoService>(ComParcelasDaForma(), (id, s) =>
            {
                s.AdicionarItens(id, new[] { new CriarItemOrcamentoContract { Codigo = OrcamentoNoHost.Porca, Quantidade = 2 } });
                return s.AtualizarFormaPagamentoOrcamento(id, Forma, Documento, true).ValorTotal.ToString();
            }).TrimEnd());
        }

        private const int Forma = 43010, Documento = 43014;

        /// <summary>
        /// A quotation of 4 of the first product (10) with a payment form of two installments of 50% and a document type on
        /// term (rows put in once), its installments made.
        /// </summary>
        private string ComParcelasDaForma()
        {
            if (Convert.ToInt32(_banco.Executar("select count(*) from formadepagar_r where oid = @p0", Forma)) == 0)
            {
                _banco.Inserir("formadepagar_r", "oid, nome", Forma, "30/60 43");
                _banco.Executar("insert into parcela (oid, rformadepagar, rtipo, rdatabase, rdeslocamento, rtipodedias, dias, percentual, ordem) values " +
                                "(@p0, @p2, 2311, 0, 0, 0, 30, 50, 1), (@p1, @p2, 2311, 0, 0, 0, 60, 50, 2)", 43011, 43012, Forma);
                _banco.Inserir("categoria_r", "oid, nome", Documento, "Boleto 43");
                _banco.Inserir("tipodedocumento", "oid, rfontedovalor, rtratamento, vistaprazo", Documento, 0, 0, "PRAZO");
            }
            var identificador = OrcamentoNoHost.Iniciar(_banco);
            OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
            {
                s.AdicionarItens(id, new[] { new CriarItemOrcamentoContract { Codigo = OrcamentoNoHost.Parafuso, Quantidade = 4 } });
                s.AtualizarFormaPagamentoOrcamento(id, Forma, Documento, false);
                s.GerarParcelas(id);
                return "";
            });
            return identificador;
        }
    }
}
