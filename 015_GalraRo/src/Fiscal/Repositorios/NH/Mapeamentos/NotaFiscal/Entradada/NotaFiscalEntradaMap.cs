/*
 * Maps NotaFiscalEntrada onto the NFENTRACAD table and fills extra fields from two optional side
 * tables that share its NUMORD key. Several columns (CODFOR, CFO, FILIAL, TPO, FILTRANSF) back
 * both a scalar property and a reference that never writes, so the scalar property is what gets
 * saved. Items are the only collection the note cascades to. Other collections and most references
 * are fetched lazily by separate selects.
 */
using System;
using FluentNHibernate.Mapping;
using EnumMapper = GalraRo.Data.NHibernate.Mapping.EnumMapper;
using GalraRo.Domain.Orcamento.Entities.Fiscal.NotaFiscal;
using GalraRo.Domain.Orcamento.Entities.Integracao;
using GalraRo.Entidades.Cliente;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Financeiro;
using GalraRo.Entidades.Fiscal;
using GalraRo.Entidades.Fiscal.NotaFiscal;
using GalraRo.Entidades.Fiscal.NotaFiscal.Entrada;
using GalraRo.Entidades.Fiscal.NotaFiscal.Saida;
using GalraRo.Entidades.Fornecedor;

namespace GalraRo.Fiscal.Repositorios.NH.Mapeamentos.NotaFiscal.Entradada
{
    public class NotaFiscalentradaMap : ClassMap<NotaFiscalEntrada>
    {
        public NotaFiscalentradaMap()
        {
            base.Table("NFENTRACAD");

            // Only changed columns go into UPDATE statements, so columns left untouched in memory
            // are not rewritten.
            base.DynamicUpdate();

            // The key is never generated, so callers must set Codigo before saving.
            base.Id(m => m.Codigo, "NUMORD").GeneratedBy.Assigned();

            // This filter is added to the SQL that loads this class, so rows whose NUMORD is zero,
            // negative or 7 do not come back.
            base.Where("NUMORD > 0 AND NUMORD <> 7 ");

            base.Map(m => m.Confirmada, "ATUALIZ");

            base.Map(m => m.OidDocumentoOrigem, "OIDDOCDEORIGEM");

            base.Map(m => m.DataCancelamento, "DTCANCEL").Nullable();

            base.Map(m => m.DataEmissao, "DTEMIS").Nullable();

            base.Map(m => m.DataChegada, "DTCHEG").Nullable();
            
            base.Map(m => m.Numero, "NUMNOTA");

            base.Map(m => m.Serie, "SERIE");

            base.Map(m => m.CodigoFilial, "FILIAL");

            base.Map(m => m.OidFornecedor, "CODFOR");

            base.Map(m => m.HierarquiaTpO, "TPO");

            base.Map(m => m.Tipo, "ESPDOC").CustomType<EnumMapper.TypeUserType<TipoNotaFiscal>>();

            base.Map(m => m.ValorDesconto, "DESCONTO");

            base.Map(m => m.ValorFrete, "VALFRETE");
            
            base.Map(m => m.ValorTotal, "VALCONTAB");

            base.Map(m => m.ValorDespesaInclusa, "DESPINCL");

            base.Map(m => m.SituacaoDevolucao, "SITUACAODEVOLUCAO").CustomType<EnumMapper.TypeUserType<SituacaoDevolucao>>();

            base.Map(m => m.Modelo,"MODELONF");

            base.Map(m => m.IntegracaoComEstoque, "EST").CustomType<EnumMapper.TypeUserType<EstoqueNotaLogOperacaoEntradaSaida>>();

            // SITLOTE is read but never written through this mapping.
            base.Map(m => m.SituacaoLote, "SITLOTE").ReadOnly().CustomType<EnumMapper.TypeUserType<SituacaoConferenciaLoteNotaFiscalEntrada>>();

            base.Map(m => m.UnidadeFederativa, "ESTADO");

            base.Map(m => m.Integrado, "INTEGRADO");

            base.Map(m => m.IntegraContabilidade, "CTB");

            base.Map(m => m.IntegraLivroFiscal, "LIF");


            base.Map(m => m.NumeroOrdemVinculado, "NUMORDFIS");

            base.Map(m => m.IcmsSobreIpi, "ICMSIPI").CustomType<EnumMapper.SimNaoType>();

            base.Map(m => m.CodigoCFOP, "CFO");

            base.Map(m => m.CodigoFilTransf, "FILTRANSF");

            base.Map(m => m.TipoNF, "TIPONF");

            // DADOS COMPLEMENTARES
            base.Join("COMPLNFFAT", j =>
            {
                // Optional makes this an outer join, so a note with no COMPLNFFAT row still loads,
                // with these two properties null.
                j.Fetch.Join().Optional();

                j.KeyColumn("NUMORD");
             
                j.Map(m => m.Observacao, "OBSERV").Nullable();

                j.Map(m => m.TipoFrete, "TIPOFRETE").Nullable();
            });


            // DADOS COMPLEMENTARES NFE
            base.Join("COMPLEMENTONFENTRA", j =>
            {
                // As above, a note without a COMPLEMENTONFENTRA row still loads.
                j.Fetch.Join().Optional();

                j.KeyColumn("NUMORD");

                j.Map(m => m.ChaveNFe, "CHAVEDEACESSONFE").Nullable();

                j.Map(m => m.SituacaoNFe, "SITUACAONFE").CustomType<EnumMapper.TypeUserType<SituacaoNFe>>();

                j.Map(m => m.ObservacaoNFEntrada, "OBSERVACAO").Nullable();

                j.Map(x => x.NumeroListaConferencia).Column("NUMEROLISTACONFERENCIA").Precision(10);

                // FlagCriacao is loaded but never written by saves of the note.
                j.Map(x => x.FlagCriacao).Column("FLAGCRIACAO").CustomType<EnumMapper.TypeUserType<FlagCriacaoNotaFiscal>>().ReadOnly();
            });

            //Referencias
            base.References(m => m.NotaFiscalSaida, "NUMORD")
               .LazyLoad().ReadOnly()
               .Fetch.Select();

            // NotFound.Ignore turns a CFO code with no matching row into a null Cfop instead of a
            // load error; CodigoCFOP is what writes CFO.
            base.References(m => m.Cfop, "CFO")
               .LazyLoad()
               .ReadOnly()
            //este controle é o seguinte, ne baixa entrada nota eu tenho informaçoa de referencia com outros sistemas e
            //as informações nao podem ser alteradas, entao sempre é assim, el referencia sempre atualiza o cfopde ler os itens
            //Por exemplo nota de devolução, disse que devolveu uma nota que devolveu uma nota, então ele usa as informaçoes aonde
            //esta referenciado..
            .Not.Insert().Not.Update().NotFound.Ignore().Fetch.Select();

            // CADASTROS
            base.References(m => m.Fornecedor, "CODFOR")
                .LazyLoad()
                .ReadOnly()
                .Not.Insert()
                .Not.Update()
                .Fetch.Select();

            // Cliente reads the same CODFOR column as Fornecedor and OidFornecedor. It is
            // outer-joined on every load, and a code with no matching customer leaves it null.
            base.References(m => m.Cliente, "CODFOR")
                .NotFound.Ignore()
                .ReadOnly()
                .Fetch.Join();

            // FILIAL is matched against the branch's Codigo property, not its id; CodigoFilial
            // writes the column.
            base.References(m => m.Filial, "FILIAL")
               .PropertyRef("Codigo").ForeignKey("none")
               .LazyLoad()
               .Not.Insert().Not.Update()
               .Fetch.Select();

            // TPO is matched against HierarquiaNumero on the operation type; HierarquiaTpO writes
            // the column.
            base.References(m => m.TipoOperacao, "TPO")
               .PropertyRef("HierarquiaNumero").ForeignKey("none")
               .ReadOnly()
               .LazyLoad()
               .Not.Insert().Not.Update()
               .Fetch.Select();

            // Integration rows are linked by CHAVEPRIMARIA equal to NUMORD, and the ISNUMERIC
            // filter leaves out rows whose key is not numeric.
            base.HasMany(m => m.ControleIntegracao)
                .KeyColumn("CHAVEPRIMARIA").ForeignKeyConstraintName("none")
                .Where("(ISNUMERIC(CHAVEPRIMARIA) = 1)")
                .LazyLoad()
                .ReadOnly()
                .Fetch.Select();

            // CodigoFilTransf writes FILTRANSF; this reference only reads it.
            base.References(m => m.Deposito, "FILTRANSF")
                .LazyLoad()
                .ReadOnly()
                .Not.Insert().Not.Update()
                .Fetch.Select();
            
            // FINANCEIRO
            base.HasMany(m => m.ContasPagar)
                .KeyColumn("RDOCDEORIGEM")
                .PropertyRef("OidDocumentoOrigem")
                .Where("OID > 7 and RDOCDEORIGEM > 7")
                .LazyLoad()
                .ReadOnly()
                .Fetch.Select();

            // Payables above and these receivables are linked through OidDocumentoOrigem, not
            // NUMORD, and rows with OID or RDOCDEORIGEM of 7 or less are dropped.
            base.HasMany(m => m.ContasReceber)
                .KeyColumn("RDOCDEORIGEM")
                .PropertyRef("OidDocumentoOrigem")
                .Where("OID > 7 and RDOCDEORIGEM > 7")
                .LazyLoad()
                .ReadOnly()
                .Fetch.Select();

            // Saving or deleting the note does the same to its items, and an item removed from
            // Itens is deleted.
            base.HasMany(m => m.Itens)
                .KeyColumn("NUMORD")
                .LazyLoad()
                .Fetch.Select()
                .Cascade.AllDeleteOrphan();

            // Cascade.None means log entries are neither saved nor deleted along with the note.
            base.HasMany(m => m.LogOperacoesConferencia)
                .KeyColumn("NUMORD")
                .LazyLoad()
                .Fetch.Select()
                .Cascade.None();

            // These are item rows whose NumOrdDev holds this note's NUMORD; the note does not save
            // or delete them.
            base.HasMany(m => m.ItensDevolvidos)
                .KeyColumn("NumOrdDev")
                .LazyLoad()
                .Fetch.Select()
                .Cascade.None();

            // Reads SITNOTA from the latest log row by DATAHORA for this NUMORD. '1' gives 1, any
            // other value gives 0, and no log row gives 0 because the null does not equal '1'. The
            // value loads only when first read.
            base.Map(m => m.AguardandoConferencia)
                .Formula("CASE WHEN ((SELECT TOP 1 ISNULL(L.SITNOTA, '') FROM LOGOPERACAOENTRADASAIDA L WHERE L.NUMORD = NUMORD ORDER BY L.DATAHORA DESC) = '1') THEN 1 ELSE 0 END")
                .Not.Insert().LazyLoad();
        }
    }
}
