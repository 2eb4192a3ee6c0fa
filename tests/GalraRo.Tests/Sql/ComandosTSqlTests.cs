using System;
using GalraRo.Application.Orcamento.CasosDeUso.ControleIntegracao;
using GalraRo.Comum;
using GalraRo.Dominio.Repositorios;
using GalraRo.Fiscal.Repositorios;
using GalraRo.Seguranca.Repositorios;
using GalraRo.Tests.Mappings;
using NHibernate;
using Xunit;

namespace GalraRo.Tests.Sql
{
    // Given T-SQL commands (dates, batches, bits, sequences) through the program's repositories and use cases on the
    // mappings' fixture with the T-SQL driver (stubs/sql/TSqlDriver).
    [Collection(nameof(SchemaExportCollection))]
    public class ComandosTSqlTests
    {
        private readonly SchemaExportFixture _banco;
        private readonly ISessionFactory _sessoes;
        private readonly int _n = new Random().Next(100000, 100000000);

        public ComandosTSqlTests(SchemaExportFixture banco)
        {
            _banco = banco;
            _sessoes = banco.Sessoes();
        }

        // UsuarioRepository.RenovaSessaoAplicativo: "INSERT INTO dbo.SESSAOAPLICATIVOATIVAS ... dateadd(minute,+3,GETDATE())"
        // for a new session, then "UPDATE dbo.SESSAOAPLICATIVOATIVAS SET DataExpiracao = dateadd(minute,+1,GETDATE())".
        // No mapping makes the table, so the test makes it.
        [Fact]
        public void RenewingASessionPutsItsExpiryMinutesAhead()
        {
            _banco.Executar("create table if not exists sessaoaplicativoativas (codigosessaoaplicativo int, dataexpiracao timestamp)");
            var repositorio = new UsuarioRepository { SessionFactory = _sessoes };
            const string minutos = "select round(extract(epoch from dataexpiracao - getdate()) / 60)::int from sessaoaplicativoativas where codigosessaoaplicativo = @p0";

            Assert.True(repositorio.RenovaSessaoAplicativo(_n));
            var primeira = _banco.Executar(minutos, _n);
            Assert.True(repositorio.RenovaSessaoAplicativo(_n));

            Assert.Equal((3, 1), (primeira, _banco.Executar(minutos, _n)));
        }

        // ExcluirRegistrosControleIntegracaoDesnecessarios: "DATAOPERACAO <= GETDATE() - :diasParaLimpezaTabela", a
        // number of days taken from the date: a processed control older than that goes, a newer one stays.
        [Fact]
        public void ControlsOlderThanTheDaysGiven()
        {
            foreach (var (dias, chave) in new[] { (40, "velho" + _n), (10, "novo" + _n) })
                _banco.Inserir("CONTROLEINTEGRACAO", ("CHAVEPRIMARIA", chave), ("DATAOPERACAO", DateTime.Now.AddDays(-dias)),
                    ("OIDSTATUS", (int)SituacaoIntegracaoSistema.ProcessadoComSucesso));

            using (var sessao = _sessoes.OpenSession())
                Assert.False(new ExcluirRegistrosControleIntegracaoDesnecessarios()
                    .Executar(new ExcluirRegistrosControleIntegracaoDesnecessariosInput { NumeroDeDias = 30 }, sessao).Falhou);

            Assert.Equal("novo" + _n, _banco.Executar("select string_agg(chaveprimaria, ',') from controleintegracao where chaveprimaria in (@p0, @p1)", "velho" + _n, "novo" + _n));
        }

        // ControleExclusividadeRepository.ExcluirRegistrosPendentes: a T-SQL batch of statements without ';' ("DELETE ...
        // (DTINICIO < GETDATE() - 1)DELETE ... WITH (NOLOCK) ...UPDATE PEDICLICAD ..."), after closing the REST sessions
        // of two days ago. Locks older than a day and those of ended sessions go, the others stay; an order keeps its
        // maintenance flag only while a lock on it is left. ExcluirRegistroPendenteOrcamento: "delete
        // CONTROLEEXCLUSIVIDADE where ..." (no FROM) frees one order.
        [Fact]
        public void PendingLocksAreCleared()
        {
            _banco.Inserir("SESSAOAPLICATIVO", ("OID", _n), ("RSESSAODEUSO", 7), ("RAPLICATIVO", 15892), ("EXECUTAVEL", "REST-1"), ("INICIO", DateTime.Now.AddDays(-3)));
            _banco.Inserir("SESSAOAPLICATIVO", ("OID", _n + 1), ("RSESSAODEUSO", 7), ("RAPLICATIVO", 15892), ("EXECUTAVEL", "REST-1"), ("INICIO", DateTime.Now));
            foreach (var (pedido, sessao, inicio) in new[] { (_n, _n + 1, -2), (_n + 1, _n, 0), (_n + 2, _n + 1, 0), (_n + 3, _n + 1, 0) })
            {
                _banco.Inserir("PEDICLICAD", ("NUMPED", pedido), ("SITMANUT", "Y"));
                _banco.Inserir("CONTROLEEXCLUSIVIDADE", ("OIDTABELA", pedido.ToString()), ("NOMETABELA", "PEDICLICAD"), ("RSESSAOAPLICATIVO", sessao), ("DTINICIO", DateTime.Now.AddDays(inicio)));
            }
            var repositorio = new ControleExclusividadeRepository { SessionFactory = _sessoes };

            Assert.True(repositorio.ExcluirRegistrosPendentes());
            repositorio.ExcluirRegistroPendenteOrcamento(_n + 3);

            Assert.Equal(($"{_n + 2}", $"{_n + 2}", 1L), (_banco.Executar("select string_agg(oidtabela, ',') from controleexclusividade where oidtabela::int between @p0 and @p1", _n, _n + 3),
                _banco.Executar("select string_agg(numped::text, ',') from pediclicad where sitmanut = 'Y' and numped between @p0 and @p1", _n, _n + 3),
                _banco.Executar("select count(*) from sessaoaplicativo where termino is not null and oid in (@p0, @p1)", _n, _n + 1)));
        }

        // NotaFiscalEntradaRepository.GravarComoConfirmada: "Update nfentracad set atualiz = 1 WHERE atualiz != 1", a bit
        // column (boolean here) set and compared with numbers.
        [Fact]
        public void ConfirmingAnIncomingInvoiceSetsItsBit()
        {
            _banco.Inserir("NFENTRACAD", ("NUMORD", _n), ("ATUALIZ", false));

            new NotaFiscalEntradaRepository { SessionFactory = _sessoes }.GravarComoConfirmada(_n);

            Assert.Equal(true, _banco.Executar("select atualiz from nfentracad where numord = @p0", _n));
        }

        // ControlaOIDRepository.ObterNovoOID: the probe "SELECT CAST('2003-12-31' AS datetime)", the classes with a
        // sequence from "SYS.SEQUENCES (NOLOCK) WHERE NAME LIKE 'SEQ_%'", then "SELECT NEXT VALUE FOR SEQ_<class>". No
        // mapping makes a sequence SEQ_, so the test makes one.
        [Fact]
        public void ANewOidComesFromTheClassSequence()
        {
            _banco.Executar($"create sequence seq_tsql{_n} start {_n}");

            var oids = (new ControlaOIDRepository { SessionFactory = _sessoes }.ObterNovoOID("TSql" + _n),
                new ControlaOIDRepository { SessionFactory = _sessoes }.ObterNovoOID("TSql" + _n));

            Assert.Equal((_n, _n + 1), oids);
        }
    }
}
