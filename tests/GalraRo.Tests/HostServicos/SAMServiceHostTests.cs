using System.Collections.Generic;
using GalraRo.Domain.Orcamento.Contracts.Integracao;
using GalraRo.Integracao.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class SAMServiceHostTests
    {
        // A found invoice loads its branch at once (NotaFiscalSaidaMap's Filial is a property-ref reference) and
        // FilialOrcamentoMap's formulas are T-SQL (top 1); the ticket's products are checked with (NOLOCK) SQL. On
        // PostgreSQL the job runs through the host as far as the invoice lookup.
        [Fact]
        public void RefusesATicketForAnInvoiceTheClientDoesNotHave()
        {
            Assert.Equal("ServiceLayerException: Nota Fiscal de Saida não encontrada.", HostFixture.Chamar<ISAMService>(s => s.Gravar(new FichaSamContract
            {
                OidCliente = 6212, CodigoFilial = "62", NumeroNota = "6219", SerieNota = "1", ProdutosSam = new List<ProdutoSamContract>()
            }).ToString()));
        }
    }
}
