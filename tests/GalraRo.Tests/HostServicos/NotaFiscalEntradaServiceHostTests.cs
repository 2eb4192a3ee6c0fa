using System;
using System.Linq;
using GalraRo.Fiscal.Repositorios;
using GalraRo.Fiscal.Servicos;
using GalraRo.Integracao.Contratos;
using NHibernate;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // ListarNotaFiscalDevolucaoPedido finds the return note of an order's item (SELECT TOP 1 ... (NOLOCK)) and reads it
    // with its branch, operation type and customer (+ on strings, ISNULL); ListarItens loads the note (with its Cliente,
    // ClienteMap's formulas) and its items with their products (ProdutoMap's TextoTecnico) and returned notes.
    [Collection(nameof(HostCollection))]
    public class NotaFiscalEntradaServiceHostTests
    {
        private readonly HostFixture _banco;

        public NotaFiscalEntradaServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void ListsTheReturnNoteOfAnOrderAndItsItems()
        {
            _banco.Executar("insert into filialcad (oid, filial, nome) values (@p0, 'E864', 'Filial 864')", 86405);
            _banco.Executar("insert into pessoa (oid, identificador) values (@p0, '12345678909')", 86404);
            _banco.Executar("insert into item (oid, nome) values (@p0, 'Cliente 864')", 86404);
            _banco.Executar("insert into tpo_r (oid, hierarquianumero, hierarquiamascara, nome) values (@p0, '1.864', '1.864', 'Devolução')", 86406);
            _banco.Inserir("itemclicad", "numped, item, codpro", 86401, 86407, "P864");
            _banco.Executar("insert into nfsaidacad (numord, oiddocdeorigem, filial, numnota, serie) values (@p0, @p0, 'E864', ' 000777 ', '1')", 86402);
            _banco.Executar("insert into itnfsaicad (numord, item, itempedido, codpro) values (@p0, '001', 86407, 'P864')", 86402);
            _banco.Executar("insert into nfentracad (numord, oiddocdeorigem, filial, numnota, serie, tpo, codfor, espdoc, valcontab, atualiz, dtemis) " +
                            "values (@p0, @p0, 'E864', '000864', '1', '1.864', @p1, 'NF', 150.5, 1, @p2)", 86403, 86404, new DateTime(2026, 2, 3));
            _banco.Executar("insert into complementonfentra (numord, chavedeacessonfe, situacaonfe) values (@p0, 'CH864', 'A')", 86403);
            _banco.Executar("insert into itnfentcad (numord, item, codpro, quant, preco, filial, numorddev, itemdev) values (@p0, '001', 'P864', 2, 75.25, 'E864', @p1, '001')", 86403, 86402);
            _banco.Executar("insert into produtocad (codpro, descr, qtultcomp, icmultcomp) values ('P864', 'Tinta 864', 0, 0)");
            // The general parameter that says whether a product moves by its code (C) or its reference (R).
            _banco.Parametro(86410, "CHAVE_MOVIMENTACAO_ORCAMENTO", "C");

            Assert.Equal("86403 E864-Filial 864 000864-1 1.864 - Devolução 150.5 Cliente 864 12345678909 CH864 Envio-Falha de Comunicação Nota Fiscal E864/000777-1",
                HostFixture.Chamar<INotaFiscalEntradaService>(s => string.Join(",", s.ListarNotaFiscalDevolucaoPedido(86401).Select(n => FormattableString.Invariant(
                    $"{n.Codigo} {n.DescricaoFilial} {n.Numero}-{n.Serie} {n.DescricaoTpo} {n.ValorTotal} {n.NomeCliente} {n.CpfCnpj} {n.ChaveNFe} {n.SituacaoNFeDescricao} {n.TipoNFDescricao} {n.NotaFiscalSaidaDescricao}")))));
            Assert.Equal("001 P864 Tinta 864 2 75.25 000777-1", HostFixture.Chamar<INotaFiscalEntradaService>(s => string.Join(",", s.ListarItens(86403).Select(i => FormattableString.Invariant(
                $"{i.Codigo} {i.CodigoProduto} {i.DescricaoProduto} {i.Quantidade} {i.Preco} {i.NotaDevolvida?.Numero?.Trim()}-{i.NotaDevolvida?.Serie}")))));
        }

        // ListarCreditoDevolucao: the receivables of a return note that generates a credit, one of them a credit never printed
        // (no RELACIONANOTACREDITOORCAMENTO row).
        [Fact]
        public void ListarCreditoDevolucaoListsACreditNeverPrinted()
        {
            _banco.Inserir("nfentracad", "numord, oiddocdeorigem, situacaodevolucao, dtcancel", 38830, 38831, "1", DBNull.Value);
            _banco.Inserir("contaareceber", "oid, rdocdeorigem, vencimento, creditoacumulado", 38832, 38831, new DateTime(2026, 4, 1), 0d);
            _banco.Inserir("item_r", "oid, nome", 38832, "Credito 38832");
            _banco.Inserir("docdeorigem", "oid, valornamoeda1", 38832, 50d);

            Assert.Equal("2026-04-01 50", HostFixture.Chamar<INotaFiscalEntradaService>(s => string.Join(",", s.ListarCreditoDevolucao(38830)
                .Select(c => FormattableString.Invariant($"{c.DataVencimento:yyyy-MM-dd} {c.Valor}")))));
        }

        // ListarNotaComIntegracao (no operation of the service's contract, so its repository runs here on the host's session
        // factory) for D1 (38604) with the notes awaiting their lot, "(COALESCE(NF.SITLOTE, 1) = 1 OR COALESCE(NF.SITLOTE, 0)
        // = 0)" over the text SITLOTE, which SQL Server reads as a number (a blank as 0): the notes without conference ('')
        // and awaiting the lot ('1') are listed, with their value, the one in conference ('2') is not.
        [Fact]
        public void TheD1IntegrationListsTheNotesWithoutConferenceOrAwaitingTheLot()
        {
            _banco.Inserir("filialcad", "oid, filial, nome", 36200, "E362", "Filial 362");
            _banco.Inserir("dadoadicional", "oid, rtipo", 36201, 38588);
            _banco.Inserir("aditivo", "oid, ritem, rdefinicao", 36202, 36200, 36201);
            foreach (var (numord, sitlote) in new[] { (36203, ""), (36204, "1"), (36205, "2") })
            {
                _banco.Inserir("nfentracad", "numord, filial, tpo, dtcheg, sitlote, valcontab", numord, "E362", "1.362", new DateTime(2036, 3, 6), sitlote, numord / 100m);
                _banco.Inserir("logoperacaoentradasaida", "numoperacao, numord, datahora, sitnota", numord, numord, new DateTime(2036, 3, 6), "1");
            }

            var notas = new NotaFiscalEntradaRepository { SessionFactory = (ISessionFactory)_banco.SessionFactoryObject.GetObject() }.ListarNotaComIntegracao(
                new FiltroNotaFiscalEntradaIntegracaoContract
                {
                    OidIntegracao = 38604, ConsiderarNFAgLancamentoLote = true, DataInicial = new DateTime(2036, 3, 6), DataFinal = new DateTime(2036, 3, 6),
                    NumeroPagina = 1, TamanhoPagina = 50
                });

            Assert.Equal("36203 362.03,36204 362.04", string.Join(",", notas.Entities.OrderBy(n => n.Codigo).Select(n => FormattableString.Invariant($"{n.Codigo} {n.ValorTotal}"))));
        }
    }
}
