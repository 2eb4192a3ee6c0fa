using System;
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

        // The search first reads the parameter PAPEL_NA_APROVACAO_DA_ORDEM_DE_COMPRA (visa or approval), whose value is
        // read by T-SQL (NOLOCK, ISNUMERIC) that PostgreSQL cannot run; its own SQL reads tables no mapping makes
        // (ORDEMDECOMPRA_R, ALCADA ...). With the parameter not set up, the parameter's own error.
        [Fact]
        public void PesquisarOrdemCompraWithoutItsParameterGivesTheParameterError()
        {
            Assert.Equal("DomainLayerException: Erro ao obter parâmetro PAPEL_NA_APROVACAO_DA_ORDEM_DE_COMPRA - Parâmetro não encontrado.",
                HostFixture.Chamar<IOrdemCompraService>(s => s.PesquisarOrdemCompra(new PesquisarOrdemCompraContract { UsuarioId = 2100 }).RowsCount.ToString()));
        }

        // The Fenix component's attachment class writes the attachment's file (ITEMEXTERNO_R) into the configured folder
        // for the service to read; an attachment without a file is the program's own message.
        [Fact]
        public void ObterAnexoGivesTheFileOfAnAttachment()
        {
            _banco.Executar("insert into itemexterno_r (oid, codigo, dadotexto) values (@p0, 'pedido4881.txt', @p1)", 4881, Convert.ToBase64String(Encoding.UTF8.GetBytes("Pedido 4881 aprovado")));
            _banco.Executar("insert into anexo_r (oid, ritem, ranexo) values (@p0, @p1, @p2), (@p3, @p1, @p4)", 4882, 4880, 4881, 4883, 4889);

            Assert.Equal("Pedido 4881 aprovado", HostFixture.Chamar<IOrdemCompraService>(s => Encoding.UTF8.GetString(s.ObterAnexo(new ObterAnexoContract { AnexoOid = 4882 }))));
            Assert.Equal("DomainLayerException: Não foi encontrada uma imagem para essa nota.",
                HostFixture.Chamar<IOrdemCompraService>(s => s.ObterAnexo(new ObterAnexoContract { AnexoOid = 4883 }).Length.ToString()));
        }
    }
}
