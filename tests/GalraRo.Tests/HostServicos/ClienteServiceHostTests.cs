using System;
using System.Linq;
using GalraRo.Cliente.Contratos;
using GalraRo.Cliente.Servicos;
using GalraRo.Domain.Orcamento.Contracts.Cliente;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class ClienteServiceHostTests
    {
        private readonly HostFixture _banco;

        public ClienteServiceHostTests(HostFixture banco) => _banco = banco;

        // Getting and searching clients go to the Fenix system (InvokeContext), whose stand-in holds no clients: the
        // client's credit limit history is the listing that reads the database.
        [Fact]
        public void ListsTheCreditLimitHistoryOfAClientNewestFirst()
        {
            _banco.Executar("insert into item (oid, nome) values (@p0, 'Gerente 6182')", 6182);
            _banco.Executar("insert into senhvencad (codsen, nomeaut) values (@p0, 'Diretor')", "6184");
            _banco.Executar("insert into fichadecredito (oid, limitedata, limitedecredito, limitemensal, tipodecredito, observacao, rusuario, usulib, rpessoa) values " +
                            "(@p0, @p1, 1000, 200, '1', 'abertura', @p2, null, @p3), (@p4, @p5, 1500, 300, '2', 'atraso', @p2, @p6, @p3)",
                6181, new DateTime(2026, 1, 5), 6182, 6183, 6185, new DateTime(2026, 2, 5), "6184");

            Assert.Equal("6185:1500:Bloqueado:atraso:Gerente 6182:Diretor,6181:1000:Normal:abertura:Gerente 6182:", HostFixture.Chamar<IClienteService>(s => string.Join(",",
                s.ListarHistoricoLimiteCredito(new ListarHistoricoLimiteCreditoContract { CodigoCliente = 6183, NumeroPagina = 1, TamanhoPagina = 10 }).Entities
                    .Select(h => $"{h.Codigo}:{h.Limite}:{h.DescricaoTipo}:{h.Observacao}:{h.Usuario}:{h.SenhaLiberacao}"))));
            Assert.Equal("ServiceLayerException: O campo Cpf/Cnpj é obrigatório.", HostFixture.Chamar<IClienteService>(s =>
                s.CadastroSimplificado(new CadastroClienteSimplificadoContract { Nome = "Sem documento" }).ToString()));
        }
    }
}
