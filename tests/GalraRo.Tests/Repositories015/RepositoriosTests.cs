/*
 * Checks three repository queries against the shared PostgreSQL schema. Each test inserts rows
 * with raw SQL through the fixture, then reads them back through NHibernate sessions from the
 * fixture's factory. All keys derive from the random _n, which makes clashes with rows left by
 * earlier runs or by other classes in the same collection unlikely. Each test builds its
 * repository on Sessoes and compares the result as a sequence or as a tuple of several calls.
 */
using System;
using System.Linq;
using GalraRo.Cliente.Contratos;
using GalraRo.Comum;
using GalraRo.Dominio.Repositorios;
using GalraRo.Produto.Contratos.Lote;
using GalraRo.Produto.Repositorios.Lote;
using GalraRo.Tests.Mappings;
using GalraRo.Tests.Sql;
using GalraRo.Venda.Repositorios;
using NHibernate;
using Xunit;

namespace GalraRo.Tests.Repositories015
{
    // 015's repositories on the session factory of the mappings' fixture (PostgreSQL, tables by SchemaExport).
    [Collection(nameof(SchemaExportCollection))]
    public class RepositoriosTests
    {
        private readonly SchemaExportFixture _banco;
        /// <summary>
        /// Random base key between 100000 and 99999999; tests add up to 3 to it, well below
        /// int.MaxValue.
        /// </summary>
        private readonly int _n = new Random().Next(100000, 100000000);

        public RepositoriosTests(SchemaExportFixture banco) => _banco = banco;

        /// <summary>
        /// GetObject returns object, hence the cast to ISessionFactory.
        /// </summary>
        private ISessionFactory Sessoes => (ISessionFactory)_banco.SessionFactoryObject.GetObject();

        // Notes of a sales order item (AcompanhamentoService.PesquisarAcompanhamento): only that item's notes of the
        // order-item type, newest first.
        [Fact]
        public void PesquisarAcompanhamentoListsTheItemsOrderItemNotesNewestFirst()
        {
            const string inserir = "insert into ACOMPANHAMENTO (OID, RTIPO, RITEM, DATA, OBSERVACAO) values (@p0, @p1, @p2, @p3, @p4)";
            // Two notes match on both type ItemPedidoVenda and item _n; one differs only by type
            // and one only by item, so the query must filter on both.
            _banco.Executar(inserir, _n, (int)TipoAcompanhamento.ItemPedidoVenda, _n, new DateTime(2026, 1, 1), "antiga");
            _banco.Executar(inserir, _n + 1, (int)TipoAcompanhamento.ItemPedidoVenda, _n, new DateTime(2026, 2, 1), "nova");
            _banco.Executar(inserir, _n + 2, (int)TipoAcompanhamento.Aprovar, _n, new DateTime(2026, 3, 1), "outro tipo");
            _banco.Executar(inserir, _n + 3, (int)TipoAcompanhamento.ItemPedidoVenda, _n + 1, new DateTime(2026, 3, 1), "outro item");
            var repositorio = new AcompanhamentoRepository { SessionFactory = Sessoes };

            var notas = repositorio.PesquisarAcompanhamento(new PesquisarAcompanhamentoContract { OidItem = _n });

            // "nova" carries the later date, so it comes first.
            Assert.Equal(new[] { "nova", "antiga" }, notas.Select(a => a.Observacao));
        }

        // Totals of the lot query: blocked lots add up their shipped (updated) quantities, released lots their
        // reservations.
        [Fact]
        public void LotTotalsTakeShipmentsOfBlockedLotsAndReservationsOfReleasedLots()
        {
            string filial = "F" + _n, produto = "P" + _n;
            // The person, branch and product rows are inserted ahead of the lot, shipment and
            // reservation rows that name the branch and product.
            _banco.Executar("insert into PESSOA (OID) values (@p0)", _n);
            _banco.Executar("insert into FILIALCAD (OID, FILIAL) values (@p0, @p1)", _n, filial);
            _banco.Executar("insert into PRODUTOCAD (CODPRO, QTULTCOMP, ICMULTCOMP) values (@p0, 0, 0)", produto);
            const string lote = "insert into LOTE (FILIAL, CODPRO, LOTEINTERNO, SITUACAO) values (@p0, @p1, @p2, @p3)";
            // Lot A goes in with SITUACAO "1" and lot B with "0"; the expected totals treat A as
            // blocked and B as released.
            _banco.Executar(lote, filial, produto, "A", "1");
            _banco.Executar(lote, filial, produto, "B", "0");
            const string saida = "insert into SAIDALOTE (ID, FILIAL, CODPRO, LOTEINTERNO, QUANT, ATUALIZADO) values (@p0, @p1, @p2, @p3, @p4, @p5)";
            _banco.Executar(saida, _n, filial, produto, "A", 5m, 1);
            _banco.Executar(saida, _n + 1, filial, produto, "A", 3m, 0);
            _banco.Executar(saida, _n + 2, filial, produto, "B", 7m, 1);
            const string reserva = "insert into RESERVALOTE (ID, FILIAL, CODPRO, LOTEINTERNO, QUANT) values (@p0, @p1, @p2, @p3, @p4)";
            _banco.Executar(reserva, _n, filial, produto, "A", 4d);
            _banco.Executar(reserva, _n + 1, filial, produto, "B", 2d);
            _banco.Executar(reserva, _n + 2, filial, produto, "B", 6d);
            var repositorio = new LoteProdutoRepository { SessionFactory = Sessoes };
            var filtros = new FiltrosListarLotesProdutoConsultaContract { Filial = filial, CodigoProduto = produto };

            // Blocked total 5: only lot A's shipment with ATUALIZADO 1, while its 3 with
            // ATUALIZADO 0 and lot B's 7 are left out. Reservation total 8: lot B's 2 + 6, while
            // lot A's 4 is left out.
            Assert.Equal((5d, 8d), (repositorio.ObterTotalBloqueado(filtros), repositorio.ObterTotalReserva(filtros)));
        }

        // A customer's open orders (an item still to deliver) with several sellers: one seller alone is not several.
        [Fact]
        public void OpenOrdersOfASingleSellerAreNotOfMultipleSellers()
        {
            // Each order gets SITVEN "1", a complement row and one item with 2 ordered and 0
            // delivered, so every order here is still open.
            void Pedido(int numero, int cliente, string vendedor)
            {
                _banco.Inserir("PEDICLICAD", ("NUMPED", numero), ("SITVEN", "1"), ("CODCLIE", cliente), ("CODVEND", vendedor));
                _banco.Inserir("PEDICLICOMPLEMENTO", ("NUMPED", numero));
                _banco.Inserir("ITEMCLICAD", ("ITEM", numero), ("NUMPED", numero), ("QUANT", 2m), ("QUANTENT", 0m));
            }
            // Customer _n has two orders, both from seller A; customer _n + 1 has one order from A
            // and one from B.
            Pedido(_n, _n, "A");
            Pedido(_n + 1, _n, "A");
            Pedido(_n + 2, _n + 1, "A");
            Pedido(_n + 3, _n + 1, "B");
            var repositorio = new PedidoRepository { SessionFactory = Sessoes };

            Assert.Equal((false, true), (repositorio.PossuiPedidosEmAbertoParaMultiplosVendedores(_n), repositorio.PossuiPedidosEmAbertoParaMultiplosVendedores(_n + 1)));
        }
    }
}
