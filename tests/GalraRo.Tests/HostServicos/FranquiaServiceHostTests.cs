/*
 * Checks the franchise service through the host against seeded rows: the message code of an NCM,
 * and the open loads of a franchise's sales area together with the log row that each listing
 * writes. Each test inserts its rows through the shared HostFixture, calls the service and
 * compares a string built from the answer.
 */
using System.Linq;
using GalraRo.Empresa.Franquia.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    /// <summary>
    /// Classes in the same xUnit collection share one HostFixture and are not run in parallel with
    /// each other.
    /// </summary>
    [Collection(nameof(HostCollection))]
    public class FranquiaServiceHostTests
    {
        private readonly HostFixture _banco;

        public FranquiaServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void BuscarCodigoMensagemGivesTheMessageCodeOfTheNcm()
        {
            // The row links CM MSG7101 to NCM 7101.10.00, and the lookup passes that same NCM
            // text.
            _banco.Executar("insert into relacionamentofranquia (id, cm, ncm) values (@p0, @p1, @p2)", 7101, "MSG7101", "7101.10.00");

            Assert.Equal("MSG7101", HostFixture.Chamar<IFranquiaService>(s => s.BuscarCodigoMensagem("7101.10.00")));
        }

        // The loads still open of the franchise's sales area (ADITIVO 38076 of the person with its CNPJ), each logged for the
        // signed-in user who asked; a franchise without one is the program's answer.
        [Fact]
        public void ListarCargasValidasGivesTheOpenLoadsOfTheFranchisesSalesAreaAndLogsThem()
        {
            _banco.Executar("insert into pessoa (oid, identificador) values (@p0, '27.401.401/0001-01'); insert into aditivo (oid, ritem, rdefinicao, nvalor) values (@p0, @p0, 38076, @p1); " +
                            "insert into areavencad (areavend) values (@p1)", 27401, 27402);
            // Both loads in area 27402 are marked to be sent, but one is due tomorrow and the
            // other was due yesterday, so only the first is expected.
            _banco.Executar("insert into cargafranquia (enviar, datalimite, nome, rareavenda) values (true, @p0, 'Carga aberta 274', @p1), (true, @p2, 'Carga vencida 274', @p1)",
                System.DateTime.Today.AddDays(1), 27402, System.DateTime.Today.AddDays(-1));

            Assert.Equal("Carga aberta 274:27402", ClienteUsuario.Chamar<IFranquiaService>(27403, s =>
                string.Join(",", s.ListarCargasValidas("27.401.401/0001-01").Select(c => $"{c.Nome}:{c.CodigoAreaVenda}"))));
            // RUSUARIO in the log row is the user 27403 that ClienteUsuario called as, since the
            // request itself carries no user.
            Assert.Equal(27403, _banco.Executar("select max(rusuario)::int from logcargafranquia where cnpjfranquia = '27.401.401/0001-01'"));
            // No person has CNPJ 27.409, so the service throws and the call gives the exception's
            // type and message instead of a count.
            Assert.Equal("DomainLayerException: Área de venda não encontrada para o CNPJ: 27.409", ClienteUsuario.Chamar<IFranquiaService>(27403, s =>
                s.ListarCargasValidas("27.409").Count.ToString()));
        }
    }
}
