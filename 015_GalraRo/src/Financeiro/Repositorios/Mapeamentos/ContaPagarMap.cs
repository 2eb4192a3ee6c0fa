/*
 * Maps a payable entity onto three tables for NHibernate: the CONTAAPAGAR row plus one ITEM_R row
 * and one DOCDEORIGEM row, all sharing the same OID value. Each foreign key is mapped twice: a
 * writable scalar property holds the raw code, and a read-only reference or enum view reads that
 * same column. Loading one payable therefore costs a single joined select. Each referenced entity
 * costs a separate select the first time it is touched.
 */
using FluentNHibernate.Mapping;
using GalraRo.Comum;
using GalraRo.Data.NHibernate.Mapping;
using GalraRo.Data.NHibernate.Mapping.EnumMapper;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Financeiro;

namespace GalraRo.Financeiro.Repositorios.Mapeamentos
{
    public class ContaPagarMap : ClassMap<ContaPagar>
    {
        public ContaPagarMap()
        {
            // Tabela
            Table("CONTAAPAGAR");

            // The generated UPDATE lists only properties whose values changed since load, not
            // every mapped column.
            DynamicUpdate();

            // Chave
            Id(m => m.Oid, "OID")
                .GeneratedBy.Assigned();

            // Every query through this mapping gets this filter appended, so rows with OID 7 or
            // lower are never loaded as payables.
            Where("OID > 7");

            //Colunas
            Map(m => m.OidDocumentoOrigem, "RDOCDEORIGEM");
            Map(m => m.DataPagamento, "PAGAMENTO");
            Map(m => m.DataVencimento, "VENCIMENTO");
            Map(m => m.ValorPago, "CREDITOACUMULADO");
            Map(m => m.CodigoSituacaoPrevisao, "SITUACAOPREVISAO");
            // SITUACAOPREVISAO is also mapped just above as a plain code. Marking this enum view
            // read-only keeps the column out of INSERT and UPDATE, so it is written once, through
            // CodigoSituacaoPrevisao.
            Map(m => m.SituacaoPrevisao, "SITUACAOPREVISAO")
                .CustomType<TypeUserType<SituacaoPrevisao>>()
                .ReadOnly();
            Map(m => m.OidGrupoDeBorderoAPagar, "RGRUPODEBORDERO");
            Map(m => m.CodigoInterno, "CODIGOINTERNO");
            // This scalar is what gets persisted. The TipoVencimento reference below reads the
            // same column read-only and resolves to null if no matching row exists.
            Map(m => m.OidTipoVencimento, "RTIPODEVENCIMENTO");
            Map(m => m.OidPortador, "RPORTADOR");

            //Bancos
            References(m => m.TipoVencimento, "RTIPODEVENCIMENTO")
                .LazyLoad()
                .ReadOnly()
                .NotFound.Ignore()
                .Cascade.None()
                .Fetch.Select();

            //Jointure
            Join("ITEM_R", j =>
            {
                // Fetched by inner join in the main select, so a payable without an ITEM_R row is
                // not returned. Not optional also means the joined row is inserted even when all
                // its properties are null.
                j.Fetch.Join().Not.Optional();
                j.KeyColumn("OID");
                j.Map(m => m.CodigoItem, "CODIGO");
                j.Map(m => m.Nome, "NOME");
                j.Map(m => m.CID, "CID");
                j.Map(m => m.Escopo, "RESCOPO");
                j.Map(m => m.CriadoEm, "CRIADOEM");
                j.Map(m => m.CriadoPor, "CRIADOPOR");
                j.Map(m => m.AtualizadoEm, "ATUALIZADOEM");
                j.Map(m => m.AtualizadoPor, "ATUALIZADOPOR");
                j.Map(m => m.Observacao, "OBSERVACAO");
            });

            // Joined on the payable's own OID, independently of the RDOCDEORIGEM value mapped
            // above.
            Join("DOCDEORIGEM", j =>
            {
                j.Fetch.Join().Not.Optional();
                j.KeyColumn("OID");
                j.Map(m => m.TipoOperacao, "RTPO");
                j.Map(m => m.CodigoSituacao, "RSITUACAO");
                j.Map(m => m.CodigoDestinatario, "RDESTINATARIO");
                j.Map(m => m.CodigoEmitente, "REMITENTE");
                j.Map(m => m.CodigoTipo, "RTIPO");
                j.Map(m => m.CodigoRepresentante, "RREPRESENTANTE");
                j.Map(m => m.CodigoFormaPagar, "RFORMADEPAGAR");
                j.Map(m => m.CodigoFornecedor, "RFORNECEDOR");
                j.Map(m => m.CodigoEndereco, "RENDERECO");
                j.Map(m => m.CodigoCliente, "RCLIENTE");
                j.Map(m => m.Valor, "VALORNAMOEDA1");
                j.Map(m => m.ValorNaMoeda2, "VALORNAMOEDA2");
                j.Map(m => m.Moeda1, "RMOEDA1");
                j.Map(m => m.Moeda2, "RMOEDA2");
                j.Map(m => m.DataChegada, "CHEGADA");
                j.Map(m => m.DataEmissao, "EMISSAO");
                j.Map(m => m.Serie, "SERIE");
                j.Map(m => m.Formula, "FORMULA");
                j.Map(m => m.Direto, "DIRETO");
                j.Map(m => m.StatusEmissao, "STATUSEMISSAO");
                j.Map(m => m.CodigoDeBarra, "CODIGOBARRA");
                j.Map(m => m.Programacao, "PROGRAMACAO");

                // Bancos
                j.References(m => m.Emitente, "REMITENTE")
                    .LazyLoad()
                    .ReadOnly()
                    .NotFound.Ignore()
                    .Cascade.None()
                    .Fetch.Select();

                // Each reference reuses a column already mapped as a code and is read-only, so
                // changing it is done through the code property. Each loads lazily by its own
                // select.
                j.References(m => m.Destinatario, "RDESTINATARIO")
                    .LazyLoad()
                    .ReadOnly()
                    .NotFound.Ignore()
                    .Cascade.None()
                    .Fetch.Select();

                j.References(m => m.Situacao, "RSITUACAO")
                    .LazyLoad()
                    .ReadOnly()
                    .NotFound.Ignore()
                    .Cascade.None()
                    .Fetch.Select();

                j.References(m => m.TipoDocumento, "RTIPO")
                    .LazyLoad()
                    .ReadOnly()
                    .NotFound.Ignore()
                    .Cascade.None()
                    .Fetch.Select();
            });
        }
    }
}
