/*
 * Calls the payment-form service through HostFixture.Chamar against rows each test inserts, and
 * checks the result flattened into one string. Each test filters by its own code range, so rows
 * that other tests in the shared host collection leave in the database are ignored.
 */
using System.Collections.Generic;
using System.Linq;
using GalraRo.Financeiro.Contratos;
using GalraRo.Financeiro.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class FormaPagamentoServiceHostTests
    {
        private readonly HostFixture _banco;

        public FormaPagamentoServiceHostTests(HostFixture banco) => _banco = banco;

        // The Fenix component's payment form class lists FORMADEPAGAR_R by name.
        [Fact]
        public void ListarGivesThePaymentFormsByName()
        {
            // The names are inserted out of alphabetical order. The expected "9502 before 9501"
            // therefore shows the list is sorted by name and not by OID.
            _banco.Executar("insert into formadepagar_r (oid, nome) values (@p0, 'Boleto 9501'), (@p1, 'A vista 9502')", 9501, 9502);

            // Integer division keeps only codes 9500 to 9599; for example, 9502 / 100 = 95.
            Assert.Equal("9502:A vista 9502,9501:Boleto 9501", HostFixture.Chamar<IFormaPagamentoService>(s =>
                string.Join(",", s.Listar().Where(f => f.Codigo / 100 == 95).Select(f => f.Codigo + ":" + f.Nome))));
        }

        // The Fenix component's document type class, through the Fenix wrapper process (the repository's only form): all
        // document types (TIPODEDOCUMENTO, named in CATEGORIA_R), those a payment form's plans are paid with, and of these
        // the ones that take Cielo LIO transactions (additional datum 39490); for several payment forms, each form's.
        [Fact]
        public void ListarTiposDocumentoGivesTheDocumentTypesOfThePaymentFormsPlans()
        {
            // All three types share the parent category 9517, which comes back as each type's
            // Tipo.
            _banco.Executar("insert into categoria_r (oid, nome, rsuper) values (@p0, 'Boleto 9511', @p3), (@p1, 'Cartão 9512', @p3), (@p2, 'Cheque 9513', @p3)", 9511, 9512, 9513, 9517);
            _banco.Executar("insert into tipodedocumento (oid, rfontedovalor, rtratamento) values (@p0, 0, 0), (@p1, 0, 0), (@p2, 0, 0)", 9511, 9512, 9513);
            // Only 9511 and 9512 belong to a plan of form 9510. Form 9510 itself is never
            // inserted, so the plans point at it by OID alone.
            _banco.Inserir("planodepagamento", "oid, rformadepagar, rtipodedocumento", 9514, 9510, 9511);
            _banco.Inserir("planodepagamento", "oid, rformadepagar, rtipodedocumento", 9515, 9510, 9512);
            // Only type 9512 gets the additional datum 39490, with value 3. It is the only type
            // the true filter keeps, and 3 becomes its OidTransacaoCieloLio.
            _banco.Executar("insert into aditivo (oid, ritem, rdefinicao, nvalor) values (@p0, @p1, 39490, 3)", 9516, 9512);

            // 9513 has no plan but is still listed, so this call returns every document type,
            // whatever form is passed.
            Assert.Equal("9511 Boleto 9511 9517, 9512 Cartão 9512 9517, 9513 Cheque 9513 9517", HostFixture.Chamar<IFormaPagamentoService>(s =>
                string.Join(", ", s.ListarTiposDocumento(9510).Where(t => t.Codigo / 100 == 95).Select(t => $"{t.Codigo} {t.Descricao} {t.Tipo}"))));
            Assert.Equal("9512 3", HostFixture.Chamar<IFormaPagamentoService>(s =>
                string.Join(", ", s.ListarTiposDocumentoPorFormaPagamento(9510, true).Select(t => $"{t.Codigo} {t.OidTransacaoCieloLio}"))));
            // The list repeats 9510 and includes 9519, which has no plans. Each element gets its
            // own entry, in order, and 9519's entry is empty. The null-coalescing fallback covers
            // an entry whose TipoDocumentoList is null.
            Assert.Equal("9510: 9511 9512; 9519: ; 9510: 9511 9512", HostFixture.Chamar<IFormaPagamentoService>(s =>
                string.Join("; ", s.ListarTiposDocumentoPorFormaPagamentos(new List<int> { 9510, 9519, 9510 }, false)
                    .Select(l => $"{l.OidFormaDePagamento}: " + string.Join(" ", l.TipoDocumentoList?.Select(t => t.Codigo) ?? new int[0])))));
        }

        // The e-commerce mapping's own check of the platform.
        [Fact]
        public void RejectsAnUnknownECommercePlatformInTheMapping()
        {
            Assert.Equal("True: Plataforma de integração ecommerce inexistente, desativada ou não integra produtos via API para o OidPlataforma [5401] informado.",
                HostFixture.Chamar<IFormaPagamentoService>(s =>
                {
                    var resultado = s.ObterMapeamentoFormaPagamentoTipoDocumentoECommerce(new FiltroMapeamentoFormaPagamentoTipoDocumentoECommerceContract { OidPlataforma = 5401 });
                    // The expected message names the OID it was given, 5401, in brackets.
                    return resultado.HasError + ": " + resultado.Error.UserMessage;
                }));
        }
    }
}
