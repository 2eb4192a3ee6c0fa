/*
 * Checks that saving a warehouse stock log writes a MULOGESTOQUEARMAZEM row with the integrated,
 * ERP and reserved quantities. It also checks that a contract without a positive
 * IdProdutoIntegrador is refused.
 */
using GalraRo.Comum.Servicos;
using GalraRo.Domain.Orcamento.Contracts.Comum;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class MuLogEstoqueArmazemServiceHostTests
    {
        private readonly HostFixture _banco;

        public MuLogEstoqueArmazemServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void SalvarAppendsTheStockLogOfTheWarehouseAndRefusesAProductIdOfZero()
        {
            Assert.Equal("MU Log Estoque E-Commerce Gravado com Sucesso!", HostFixture.Chamar<IMuLogEstoqueArmazemService>(s => s.Salvar(new MuLogEstoqueArmazemContract
            {
                OidPlataforma = 38729, CodigoProdutoERP = "P3550", CodigoInternoERP = "REF3550", IdProdutoIntegrador = 3551, CodigoArmazemIntegrador = "ARM3550",
                Estacao = "EST3550", QuantidadeDisponivelIntegrada = 4, QuantidadeDisponivelERP = 6, QuantidadeReservadaERP = 2
            }).Data));
            // CodigoInternoERP goes to CODIGOREF and IdProdutoIntegrador to IDSKU.
            // QuantidadeDisponivelIntegrada, QuantidadeDisponivelERP and QuantidadeReservadaERP go
            // to QUANT, QUANTBD and QTDRESERVBD, and each is cast to int so 4, 6 and 2 compare as
            // plain text.
            Assert.Equal("REF3550|3551|ARM3550|4|6|2", _banco.Executar("select codigoref || '|' || idsku || '|' || codigoarmazem || '|' || quant::int || '|' || quantbd::int || '|' || qtdreservbd::int " +
                                                                        "from mulogestoquearmazem where codpro = @p0 and rplataforma = 38729", "P3550"));
            // IdProdutoIntegrador is never set, so the contract fails the check that it be more
            // than 0 and Salvar returns this message.
            Assert.Equal("Valor da propriedade 'IdProdutoIntegrador' inválido. Não pode ser vazio e deve ser maior que 0.", HostFixture.Chamar<IMuLogEstoqueArmazemService>(s => s.Salvar(new MuLogEstoqueArmazemContract
                { OidPlataforma = 38729, CodigoProdutoERP = "P3552", CodigoArmazemIntegrador = "ARM3550", Estacao = "EST3550" }).Error.UserMessage));
        }
    }
}
