using System;
using System.Linq;
using System.Text;
using GalraRo.Compra.Contratos;
using GalraRo.Compra.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class OrdemCompraServiceHostTests
    {
        private readonly HostFixture _banco;

        public OrdemCompraServiceHostTests(HostFixture banco) => _banco = banco;

        // With the role "visto" (PAPEL_NA_APROVACAO_DA_ORDEM_DE_COMPRA 38398), the user's search lists the open orders
        // (ORDEMDECOMPRA_R situation 27459) of the branches the user may use whose value (lines truncated to cents) lies
        // between the minimum and maximum and in a band of the branch's company (ALCADA) that still needs a sign-off, and
        // that the user has not signed yet; each with its requester, supplier, branch, band and people responsible.
        [Fact]
        public void PesquisarOrdemCompraListsTheOrdersTheUserStillHasToSign()
        {
            _banco.Parametro(4860, "PAPEL_NA_APROVACAO_DA_ORDEM_DE_COMPRA", "38398");
            _banco.Parametro(4861, "VALOR_MINIMO_PARA_APROVACAO_DE_OC", "10");
            _banco.Parametro(4862, "VALOR_MAXIMO_PARA_APROVACAO_DE_OC", "5000");
            _banco.Executar("insert into item (oid, nome, rescopo) values (@p0, 'Fornecedor 4864', 0), (@p1, 'Solicitante 4865', 0), (@p2, 'Filial 4866', @p3), " +
                            "(@p4, 'Responsável 4867', 0)", 4864, 4865, 4866, 4863, 4867);
            _banco.Executar("insert into item_r (oid, nome) values (@p0, 'Responsável 4867')", 4867);
            _banco.Executar("insert into utilizacao (oid, runidade, rutilizado, ritem) values (@p0, 10449, @p1, @p2)", 4868, 4866, 4869);
            _banco.Executar("insert into alcada (oid, ritem, rtipo, valor, visto, aprovacao) values (@p0, @p1, 38401, 1000, 2, 1), (@p2, @p1, 38401, 9000, 3, 2)", 4870, 4863, 4871);
            foreach (var (ordem, custo) in new[] { (4872, 10.005m), (4873, 700m), (4874, 1m), (4875, 20m) })
            {
                _banco.Executar("insert into ordemdecompra (oid, rsituacao, rfilial, rfornecedor, rsolicitante, data) values (@p0, 27459, @p1, @p2, @p3, '2026-04-01')", ordem, 4866, 4864, 4865);
                _banco.Executar("insert into item (oid, nome) values (@p0, @p1)", ordem, "OC" + ordem);
                _banco.Executar("insert into detalhesolicitacao (oid, rinsumo, runidade, nome) values (@p0, 9, 9, 'Tinta')", ordem + 100);
                _banco.Executar("insert into detalheordem (oid, rordemdecompra, rdetalhesolicitacao, quantidade, custo) values (@p0, @p1, @p2, 3, @p3)", ordem + 200, ordem, ordem + 100, custo);
            }
            _banco.Executar("insert into acompanhamento (oid, ritem, rusuario, rtipo) values (@p0, @p1, @p2, 38441)", 4876, 4875, 4869);
            _banco.Executar("insert into responsabilidade (ritem, rpapel, rresponsavel) values (@p0, 22507, @p1)", 4872, 4867);

            Assert.Equal("2: OC4872 30.01 Solicitante 4865 Fornecedor 4864 Filial 4866 2/1 Responsável 4867, OC4873 2100 Solicitante 4865 Fornecedor 4864 Filial 4866 3/2 ",
                HostFixture.Chamar<IOrdemCompraService>(s =>
                {
                    var ordens = s.PesquisarOrdemCompra(new PesquisarOrdemCompraContract { UsuarioId = 4869 });
                    return ordens.RowsCount + ": " + string.Join(", ", ordens.Entities.Select(o => FormattableString.Invariant(
                        $"{o.NumeroOrdemCompra} {o.ValorOrdemCompra:0.##} {o.SolicitanteOrdemCompra} {o.FornecedorOrdemCompra} {o.FilialOrdemCompra} {o.Visto}/{o.Aprovacao} {o.ResponsavelOrdemCompra}")));
                }));
        }

        // An order's attachments (ANEXO_R) that have a file (ITEMEXTERNO_R) are listed; the Fenix component's attachment
        // class writes the attachment's file into the configured folder for the service to read; an attachment without a
        // file is the program's own message.
        [Fact]
        public void ObterListaDeAnexosListsTheAttachmentsWithAFileAndObterAnexoGivesTheFile()
        {
            _banco.Executar("insert into itemexterno_r (oid, codigo, dadotexto, atualizadoem) values (@p0, 'pedido4881.txt', @p1, now())", 4881, Convert.ToBase64String(Encoding.UTF8.GetBytes("Pedido 4881 aprovado")));
            _banco.Executar("insert into anexo_r (oid, ritem, ranexo) values (@p0, @p1, @p2), (@p3, @p1, @p4)", 4882, 4880, 4881, 4883, 4889);

            Assert.Equal("4882 pedido4881.txt", HostFixture.Chamar<IOrdemCompraService>(s => string.Join(",",
                s.ObterListaDeAnexos(new ObterListaDeAnexosContract { OrdemCompraOid = 4880 }).Select(a => a.Oid + " " + a.NomeArquivo))));
            Assert.Equal("Pedido 4881 aprovado", HostFixture.Chamar<IOrdemCompraService>(s => Encoding.UTF8.GetString(s.ObterAnexo(new ObterAnexoContract { AnexoOid = 4882 }))));
            Assert.Equal("DomainLayerException: Não foi encontrada uma imagem para essa nota.",
                HostFixture.Chamar<IOrdemCompraService>(s => s.ObterAnexo(new ObterAnexoContract { AnexoOid = 4883 }).Length.ToString()));
        }
    }
}
