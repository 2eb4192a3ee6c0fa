/*
 * Maps log records of entry and exit note operations onto LOGOPERACAOENTRADASAIDA, with a
 * database-generated operation number as the key and three one-character codes converted through
 * TypeUserType.
 */
using FluentNHibernate.Mapping;
using GalraRo.Data.NHibernate.Mapping.EnumMapper;
using GalraRo.Domain.Orcamento.Entities.Fiscal.NotaFiscal;
using GalraRo.Fiscal;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Mappings.Fiscal.NotaFiscal
{
    public class LogOperacaoEntradaSaidaMap : ClassMap<LogOperacaoEntradaSaida>
    {
        public LogOperacaoEntradaSaidaMap()
        {
            this.Table("LOGOPERACAOENTRADASAIDA");

            this.DynamicUpdate();
            this.LazyLoad();

            // NumeroOperacao is filled by the database identity on insert, not by the caller.
            Id(x => x.NumeroOperacao).GeneratedBy.Identity().Column("NumOperacao");
            Map(x => x.DataHora).Column("DATAHORA").Not.Nullable();
            // TypeUserType converts EstoqueNotaLogOperacaoEntradaSaida to and from the
            // single-character column, and SituacaoNota and TipoNF follow the same pattern.
            Map(x => x.EstoqueNota).Column("ESTNOTA").Length(1).CustomType<TypeUserType<EstoqueNotaLogOperacaoEntradaSaida>>();
            // Branch codes are limited to two characters.
            Map(x => x.CodigoFilialAdicional).Column("FILIALADICIONAL").Length(2);
            Map(x => x.CodigoFilialAtualizada).Column("FILIALATUALIZADA").Length(2);
            Map(x => x.CodigoFilialNF).Column("FILIALNF").Length(2);
            // The note's order number is required and stored with a precision of 10 digits.
            Map(x => x.NumeroOrdemNota).Column("NUMORD").Not.Nullable().Precision(10);
            Map(x => x.SituacaoNota).Column("SITNOTA").Not.Nullable().Length(1).CustomType<TypeUserType<SituacaoConferenciaNotaFiscal>>();
            Map(x => x.TipoNF).Column("TIPONF").Length(1).CustomType<TypeUserType<TipoNotaFiscalLogOperacaoEntradaSaida>>();
            Map(x => x.OidUsuario).Column("USUARIO").Precision(10);
        }
    }
}
