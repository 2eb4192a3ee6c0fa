using GalraRo.Comum;
using GalraRo.Domain.Orcamento.Contracts.Venda.AreaVenda;
using GalraRo.Venda.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // The branch's company sets, in the parameter OBTER_AREAVEN_UTILIZADOPOR, whose sales area counts first: the
    // user's (datum 20001), the customer's (17832), the branch's (29661, else 17832) or the seller's.
    [Collection(nameof(HostCollection))]
    public class AreaVendaServiceHostTests
    {
        private readonly HostFixture _banco;

        public AreaVendaServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void ObterAreaVendaGivesTheAreaOfTheFirstInTheCompanysOrderThatHasOne()
        {
            _banco.Executar("insert into filialcad (oid, filial, nome, oidempresa) values (@p0, @p1, 'Filial 831', @p2)", 83101, "F831", 83100);
            _banco.Parametro(83110, "OBTER_AREAVEN_UTILIZADOPOR", "U,C,F", 83100, TipoParametro.Empresa);
            _banco.Executar("insert into aditivo (oid, ritem, rdefinicao, nvalor) values (@p0, @p1, 17832, 15), (@p2, @p3, 17832, 12)",
                83111, 83103, 83112, 83101);

            Assert.Equal("15", HostFixture.Chamar<IAreaVendaService>(s => s.ObterAreaVenda(new FiltroAreaVendaContract
                { CodigoFilial = "F831", CodigoUsuario = 83102, CodigoCliente = 83103, TipoOrcamento = "ORC" }).ToString()));
        }
    }
}
