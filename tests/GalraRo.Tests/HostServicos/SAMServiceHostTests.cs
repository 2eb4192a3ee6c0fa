using System;
using System.Collections.Generic;
using GalraRo.Domain.Orcamento.Contracts.Integracao;
using GalraRo.Integracao.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class SAMServiceHostTests
    {
        private readonly HostFixture _banco;

        public SAMServiceHostTests(HostFixture banco) => _banco = banco;

        // Gravar finds the client's invoice with its branch (NotaFiscalSaidaMap's and FilialOrcamentoMap's formulas), the
        // users and the reason, kind and origin categories, checks each product against the invoice's items ((NOLOCK))
        // and writes the ticket and its products, a product sent without quantity taking the invoice's.
        [Fact]
        public void WritesTheTicketOfAnInvoiceWithItsProducts()
        {
            _banco.Executar("insert into filialcad (oid, filial, nome) values (@p0, 'Q6', 'Filial 865')", 86508);
            _banco.Executar("insert into nfsaidacad (numord, oiddocdeorigem, filial, numnota, serie, codclie) values (@p0, @p0, 'Q6', '000865', '1', @p1)", 86502, 86501);
            _banco.Executar("insert into itnfsaicad (numord, item, itempedido, codpro, quant) values (@p0, '001', 1, 'P865', 4), (@p0, '002', 2, 'Q865', 6)", 86502);
            _banco.Executar("insert into usuario (oid) values (@p0), (@p1)", 86503, 86504);
            _banco.Executar("insert into categoria_r (oid, nome, rsuper) values (@p0, 'Avaria', 35816), (@p1, 'Entrega', 35810), (@p2, 'Cliente', 35813)", 86505, 86506, 86507);

            Assert.Equal("True", HostFixture.Chamar<ISAMService>(s => s.Gravar(new FichaSamContract
            {
                OidCliente = 86501, CodigoFilial = "Q6", NumeroNota = "000865", SerieNota = "1", OidUsuarioCriadoPor = 86503, OidUsuarioResponsavel = 86504,
                OidMotivo = 86505, OidTipoOcorrencia = 86506, OidGeracaoOcorrencia = 86507, Descricao = "Lata amassada", DataOcorrencia = new DateTime(2026, 4, 6),
                ProdutosSam = new List<ProdutoSamContract> { new ProdutoSamContract { CodigoProduto = "P865", ItemPedido = 1 }, new ProdutoSamContract { CodigoProduto = "Q865", ItemPedido = 2, Quantidade = 1 } }
            }).ToString()));
            Assert.Equal("Lata amassada Q6 000865-1 86505/86506/86507 86503/86504 P865 1 4.00000, Q865 2 1.00000", _banco.Executar(
                "select f.descricao || ' ' || f.filial || ' ' || f.numnota || '-' || f.serie || ' ' || f.motivo || '/' || f.tipoocorrencia || '/' || f.geracaoocorrencia || ' ' || " +
                "f.criadopor || '/' || f.funcionario_hist || ' ' || string_agg(p.codpro || ' ' || p.itempedido || ' ' || p.quantidade, ', ' order by p.codpro) " +
                "from mu_ficha f join mu_ficha_produtocad p on p.numficha = f.numficha where f.cliente = @p0 group by f.numficha", 86501));
        }
    }
}
