using System.Linq;
using GalraRo.Comum.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class AditivoServiceHostTests
    {
        private readonly HostFixture _banco;

        public AditivoServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void ObterAditivosPorDadoAdicionalReturnsTheItemsValuesAndRefusesADataCodeOfZero()
        {
            _banco.Executar("insert into aditivo (oid, svalor, nvalor, ritem, rdefinicao) values (@p0, @p1, 0, @p2, @p3), (@p4, @p5, 0, @p6, @p3)",
                3200, "VIP3200", 3201, 3202, 3203, "OUTRO3200", 3204);

            Assert.Equal("Parâmentro oidDadoAdicional deve ser maior que 0", HostFixture.Chamar<IAditivoService>(s => s.ObterAditivosPorDadoAdicional(0, 3201).Error.UserMessage));
            Assert.Equal("VIP3200", HostFixture.Chamar<IAditivoService>(s => string.Join(",", s.ObterAditivosPorDadoAdicional(3202, 3201).Data.Select(a => a.ValorTexto))));
        }
    }
}
