/*
 * Maps DocumentoOrigem onto the DOCDEORIGEM_VIEW view and, through the same OID, onto table ITEM,
 * so each entity spans one row of each. Plain code columns such as REMITENTE carry the stored
 * values. The read-only references over the same columns give lazy access to the related rows.
 * Every query for this entity keeps only rows with OID above 7. With DynamicUpdate, updates write
 * only the changed columns.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Financeiro;

namespace GalraRo.Financeiro.Repositorios.Mapeamentos
{
    internal class DocumentoOrigemMap : ClassMap<DocumentoOrigem>
    {
        public DocumentoOrigemMap()
        {
            Table("DOCDEORIGEM_VIEW");
            DynamicUpdate();
            LazyLoad();

            // Assigned means NHibernate generates no key, so Oid must be set before the entity is
            // saved.
            Id(m => m.Oid, "OID").GeneratedBy.Assigned();
            // This filter is added to every load and query of DocumentoOrigem. For example, OID 7
            // never appears and OID 8 does.
            Where("OID > 7");
            
            this.Map(m => m.TipoOperacao, "RTPO");
            this.Map(m => m.CodigoSituacao, "RSITUACAO");
            this.Map(m => m.CodigoDestinatario, "RDESTINATARIO");
            this.Map(m => m.CodigoEmitente, "REMITENTE");
            this.Map(m => m.CodigoTipo, "RTIPO");
            this.Map(m => m.CodigoRepresentante, "RREPRESENTANTE");
            this.Map(m => m.CodigoFormaPagar, "RFORMADEPAGAR");
            this.Map(m => m.CodigoFornecedor, "RFORNECEDOR");
            this.Map(m => m.CodigoEndereco, "RENDERECO");
            this.Map(m => m.CodigoCliente, "RCLIENTE");

            this.Map(m => m.Valor, "VALORNAMOEDA1");
            this.Map(m => m.ValorNaMoeda2, "VALORNAMOEDA2");
            this.Map(m => m.Moeda1, "RMOEDA1");
            this.Map(m => m.Moeda2, "RMOEDA2");
            
            this.Map(m => m.DataChegada, "CHEGADA");
            this.Map(m => m.DataEmissao, "EMISSAO");

            this.Map(m => m.Serie, "SERIE");
            this.Map(m => m.Formula, "FORMULA");
            this.Map(m => m.Direto, "DIRETO");
            this.Map(m => m.StatusEmissao, "STATUSEMISSAO");
            this.Map(m => m.ValorDeducao, "VALORDEDUCAO");
            this.Map(m => m.NFEletronica, "NFELETRONICA");

            // Fetch.Join reads ITEM in the same select. Not.Optional makes this an inner join, so
            // a document without an ITEM row of the same OID is not loaded.
            this.Join("ITEM", j =>
            {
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

            // ReadOnly keeps this reference out of inserts and updates. The code column is written
            // only through CodigoEmitente.
            this.References(m => m.Emitente, "REMITENTE")
               .LazyLoad()
               .ReadOnly()
               .NotFound.Ignore()
               .Cascade.None()
               .Fetch.Select();

            // The same pattern holds here and for Situacao and TipoDocumento. Each reference
            // shares its column with the code property mapped above, and a code with no matching
            // row gives null.
            this.References(m => m.Destinatario, "RDESTINATARIO")
                .LazyLoad()
                .ReadOnly()
                .NotFound.Ignore()
                .Cascade.None()
                .Fetch.Select();

            this.References(m => m.Situacao, "RSITUACAO")
                .LazyLoad()
                .ReadOnly()
                .NotFound.Ignore()
                .Cascade.None()
                .Fetch.Select();

            this.References(m => m.TipoDocumento, "RTIPO")
                .LazyLoad()
                .ReadOnly()
                .NotFound.Ignore()
                .Cascade.None()
                .Fetch.Select();
        }
    }
}
