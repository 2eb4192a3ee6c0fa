using System;
using GalraRo.Comum.Servicos;
using GalraRo.Domain.Orcamento.Contracts.Comum;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class EstoqueArmazemECommerceServiceHostTests
    {
        private readonly HostFixture _banco;

        public EstoqueArmazemECommerceServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void SalvarOverwritesTheQuantityOfTheProductInTheWarehouseAndRefusesWarehouseZero()
        {
            _banco.Executar("insert into estoque_armazem_ecommerce (id, rarmazem, codpro, quantidade, dataenvio) values (@p0, @p1, @p2, 1, @p3)",
                3400, 3401, "P3400", new DateTime(2026, 11, 1));

            Assert.Equal("Estoque Armazem E-Commerce Gravado com Sucesso!", HostFixture.Chamar<IEstoqueArmazemECommerceService>(s => s.Salvar(new EstoqueArmazemECommerceContract
                { CodigoProdutoERP = "P3400", IdArmazemERP = 3401, QuantidadeDisponivelIntegrada = 7, DataEnvio = new DateTime(2026, 12, 1) }).Data));
            Assert.Equal(1L, _banco.Executar("select count(*) from estoque_armazem_ecommerce where codpro = @p0 and quantidade = 7 and dataenvio = @p1", "P3400", new DateTime(2026, 12, 1)));
            Assert.Equal("Valor da propriedade 'IdArmazemERP' inválido. Não pode ser vazio e deve ser maior que 0.", HostFixture.Chamar<IEstoqueArmazemECommerceService>(s => s.Salvar(new EstoqueArmazemECommerceContract
                { CodigoProdutoERP = "P3400", DataEnvio = new DateTime(2026, 12, 1) }).Error.UserMessage));
        }
    }
}
