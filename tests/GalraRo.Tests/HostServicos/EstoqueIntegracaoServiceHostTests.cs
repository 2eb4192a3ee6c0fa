using GalraRo.Integracao.Contratos;
using GalraRo.Integracao.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class EstoqueIntegracaoServiceHostTests
    {
        // Past its checks, Gravar loads the branch (FilialOrcamentoMap's formulas are T-SQL: top 1) and the product
        // (ProdutoMap's TextoTecnico joins strings with +) and checks the depot with (NOLOCK); InserirInventario loads the
        // same branch and product. On PostgreSQL the job runs through the host as far as the contract's checks.
        [Fact]
        public void RefusesAStockRecordWithoutItsDepot()
        {
            Assert.Equal("ServiceLayerException: Código depósito não foi informado.", HostFixture.Chamar<IEstoqueIntegracaoService>(s => s.Gravar(new EstoqueIntegracaoContract
            {
                OidTipoIntegracao = 38604, OidFilial = 6201, CodigoProduto = "62020", QuantidadeExterna = 5
            }).ToString()));
        }
    }
}
