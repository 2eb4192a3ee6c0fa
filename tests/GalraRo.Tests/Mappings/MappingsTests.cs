/*
 * Builds the program's NHibernate session factory over every mapping in the GalraRo assembly and
 * has the host's CriarBanco create the database in a dedicated PostgreSQL schema. Along the way it
 * records each table name from the create statements CriarBanco emits. One fixture instance serves
 * the whole collection, whose tests run without parallelism. The first test checks that every
 * recorded table exists and that a set of core tables is among them. The second saves enumeration
 * and flag properties and checks both the stored codes and the values read back. Executar opens a
 * new Npgsql connection on the same search path for each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Fiscal;
using GalraRo.Fiscal;
using GalraRo.Spring.Data.NHibernate;
using GalraRo.Venda.Orcamento.Host;
using NHibernate;
using Npgsql;
using Xunit;

namespace GalraRo.Tests.Mappings
{
    // The session factory object of the program (011) over all mappings of the GalraRo assembly, on the PostgreSQL
    // stand-in (stubs/sql/setup-db.sh), with the database made once by the host's own CriarBanco (SchemaExport, then
    // schema.sql). The tables go into a schema of their own (search path), apart from the schema "web" that mappings name.
    public class SchemaExportFixture
    {
        private const string Conexao = "Host=localhost;Database=galraro;Username=galraro;Password=galraro";
        /// <summary>
        /// Set before anything else runs; both the factory's connection string and Executar use it
        /// as the search path.
        /// </summary>
        private readonly string Schema;

        public FluentNHibernateLocalSessionFactoryObject SessionFactoryObject { get; }
        /// <summary>
        /// Filled by CriarBanco's callback, one name per create table statement, as written there;
        /// web tables come schema-qualified, as in WEB.USUARIO.
        /// </summary>
        public List<string> TabelasCriadas { get; } = new List<string>();

        public SchemaExportFixture() : this("galraro_mappings")
        {
        }

        /// <summary>
        /// Protected so a derived fixture can work in another schema.
        /// </summary>
        protected SchemaExportFixture(string schema)
        {
            Schema = schema;
            // The schema must exist before any connection uses it as its search path.
            Executar("create schema if not exists " + Schema);
            SessionFactoryObject = new FluentNHibernateLocalSessionFactoryObject
            {
                HibernateProperties = new Dictionary<string, string>
                {
                    ["dialect"] = "NHibernate.Dialect.PostgreSQL83Dialect",
                    ["connection.driver_class"] = "TSqlDriver.TSqlNpgsqlDriver, TSqlDriver",
                    ["connection.connection_string"] = Conexao + ";Search Path=" + Schema,
                },
                FluentNHibernateMappingAssemblies = new[] { "GalraRo" },
            };
            // AfterPropertiesSet builds the factory from the properties above, and CriarBanco
            // needs it built.
            SessionFactoryObject.AfterPropertiesSet();
            Program.CriarBanco(SessionFactoryObject, sql =>
            {
                // Takes the first token after a leading 'create table', so 'create table
                // web.usuario (...)' gives web.usuario; other statements are ignored.
                var tabela = Regex.Match(sql, @"^\s*create table (\S+)");
                if (tabela.Success) TabelasCriadas.Add(tabela.Groups[1].Value);
            });
        }

        public object Executar(string sql, params object[] valores)
        {
            // Parameters are named p0, p1 and so on in argument order, matching @p0, @p1 in the
            // SQL.
            using (var conexao = new NpgsqlConnection(Conexao + ";Search Path=" + Schema))
            using (var comando = new NpgsqlCommand(sql, conexao))
            {
                for (var i = 0; i < valores.Length; i++)
                    comando.Parameters.AddWithValue("p" + i, valores[i]);
                conexao.Open();
                // ExecuteScalar gives the first column of the first row: DBNull for a SQL null,
                // null when there is no row.
                return comando.ExecuteScalar();
            }
        }
    }

    /// <summary>
    /// DisableParallelization keeps this collection from running alongside others.
    /// </summary>
    [CollectionDefinition(nameof(SchemaExportCollection), DisableParallelization = true)]
    public class SchemaExportCollection : ICollectionFixture<SchemaExportFixture>
    {
    }

    // SchemaExport drops and creates the tables of the schema "web" too, so these run apart from other tests.
    [Collection(nameof(SchemaExportCollection))]
    public class MappingsTests
    {
        private readonly SchemaExportFixture _banco;

        public MappingsTests(SchemaExportFixture banco) => _banco = banco;

        [Fact]
        public void SchemaExportCreatesTheTablesOfAllMappings()
        {
            // to_regclass gives null for a name that does not resolve on the search path, which
            // comes back as DBNull; each such table is listed in the failure.
            var faltando = _banco.TabelasCriadas.Where(t => _banco.Executar("select to_regclass(@p0)::text", t) is DBNull).ToList();

            Assert.Empty(faltando);
            // Names are uppercased before the comparison because the create statements may use
            // either case.
            Assert.Subset(new HashSet<string>(_banco.TabelasCriadas.Select(t => t.ToUpperInvariant())),
                new HashSet<string> { "PEDICLICAD", "ITEMCLICAD", "PRODUTOCAD", "VENDEDOCAD", "FILIALCAD", "WEB.USUARIO" });
        }

        [Fact]
        public void EnumsAndFlagsAreStoredAsTheirCodesAndReadBack()
        {
            // A random ten-character code keeps repeated runs from colliding on primary keys.
            var codigo = Guid.NewGuid().ToString("N").Substring(0, 10);
            var sessionFactory = (ISessionFactory)_banco.SessionFactoryObject.GetObject();
            using (var sessao = sessionFactory.OpenSession())
            {
                sessao.Save(new MensagemFiscal { Codigo = codigo, Nome = "m", Tipo = TipoMensagemFiscal.IPI, Utilizacao = UtilizacaoMensagemFiscal.SubstituicaoTributaria });
                sessao.Save(new TipoDeposito { Codigo = codigo, Descricao = "d", AtualizaReserva = true });
                // Flush sends the inserts before the session closes, so the plain SQL below can
                // see them.
                sessao.Flush();
            }

            // IPI should be stored as 'P', SubstituicaoTributaria as 'S' and the true flag as 'S'.
            Assert.Equal("P S S", $"{_banco.Executar("select TIPO from TABMENSCAD where CM = @p0", codigo)} " +
                $"{_banco.Executar("select USOMENS from TABMENSCAD where CM = @p0", codigo)} " +
                $"{_banco.Executar("select ATUALRES from TIPODEPCAD where CODTIPO = @p0", codigo)}");
            // A second session, so Get reads from the database rather than from the first
            // session's cache.
            using (var sessao = sessionFactory.OpenSession())
            {
                var mensagem = sessao.Get<MensagemFiscal>(codigo);
                Assert.Equal((TipoMensagemFiscal.IPI, UtilizacaoMensagemFiscal.SubstituicaoTributaria, true),
                    (mensagem.Tipo, mensagem.Utilizacao, sessao.Get<TipoDeposito>(codigo).AtualizaReserva));
            }
        }
    }
}
