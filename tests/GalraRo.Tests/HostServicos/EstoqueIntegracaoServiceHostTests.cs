using System;
using GalraRo.Integracao.Contratos;
using GalraRo.Integracao.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class EstoqueIntegracaoServiceHostTests
    {
        private readonly HostFixture _banco;

        public EstoqueIntegracaoServiceHostTests(HostFixture banco) => _banco = banco;

        // Gravar loads the branch (FilialOrcamentoMap's formulas) and the product (ProdutoMap's TextoTecnico), checks the
        // depot ((NOLOCK)) and writes the external quantity beside the internal one: the branch's stock less what the depot
        // holds. InserirInventario loads the same branch, product and its stock at the branch and writes the count line
        // of the logged user (Inventario.Usuario, by the credential's OidUsuario).
        [Fact]
        public void GravarWritesTheExternalAndInternalStockAndInserirInventarioTheUsersCount()
        {
            _banco.Executar("insert into filialcad (oid, filial, nome) values (@p0, '866', 'Filial 866')", 86601);
            _banco.Executar("insert into produtocad (codpro, descr, qtultcomp, icmultcomp) values ('86602', 'Tinta 866', 0, 0)");
            _banco.Executar("insert into depfechcad (deposito, nome) values ('D6', 'Depósito 866')");
            _banco.Inserir("itemfilest", "id, codpro, filial, quant", 86603, "86602", "866", 10.0);
            _banco.Inserir("itemdepest", "id, codpro, filial, deposito, quant", 86604, "86602", "866", "D6", 3.0);

            Assert.Equal("True", HostFixture.Chamar<IEstoqueIntegracaoService>(s => s.Gravar(new EstoqueIntegracaoContract
            {
                OidTipoIntegracao = 38604, OidFilial = 86601, CodigoDeposito = "D6", CodigoProduto = "86602", QuantidadeExterna = 5, DataAtualizacao = new DateTime(2026, 4, 7)
            }).ToString()));
            Assert.Equal("38604 5.000 7.000 2026-04-07", _banco.Executar("select oidtipointegracao || ' ' || quantidadeexterna || ' ' || quantidadeinterna || ' ' || dataatualizacaoexterna::date " +
                                                                 "from estoqueintegracao where oidfilial = @p0 and codigodeposito = 'D6' and codigoproduto = '86602'", 86601));

            _banco.Executar("insert into usuario (oid) values (@p0)", 86605);
            Assert.Equal("True", ClienteUsuario.Chamar<IEstoqueIntegracaoService>(86605, s => s.InserirInventario(new InventarioIntegracaoContract
            {
                OidFilial = 86601, CodigoProduto = "86602", QuantidadeConferida = 9, DataInventario = new DateTime(2026, 4, 8)
            }).ToString()));
            Assert.Equal("866 9", _banco.Executar("select filial || ' ' || quant::int from inventariocoletor where codpro = '86602'"));
        }
    }
}
