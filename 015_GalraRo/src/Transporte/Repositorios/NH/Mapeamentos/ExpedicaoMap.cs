/*
 * Maps shipment records (Expedicao) to EXPEDICCAD with a database identity key, lazy proxies and
 * updates that write only changed columns; nearly every column is declared not nullable.
 */
using FluentNHibernate.Mapping;
using GalraRo.Data.NHibernate.Mapping.EnumMapper;
using GalraRo.Entidades.Transporte;
using System;

namespace GalraRo.Transporte.Repositorios.NH.Mapeamentos
{
    public class ExpedicaoMap : ClassMap<Expedicao>
    {
        public ExpedicaoMap()
        {
            Table("EXPEDICCAD");

            DynamicUpdate();
            LazyLoad();

            // Identity key, so the value is filled in by the database when the row is inserted,
            // not by the caller.
            Id(x => x.NumeroOrdemNota).GeneratedBy.Identity().Column("nOrdNota");

            Map(x => x.CodigoFilial).Column("filial").Not.Nullable();
            Map(x => x.NumeroNotaFiscal).Column("numnota").Not.Nullable();
            Map(x => x.SerieNotaFiscal).Column("serie").Not.Nullable();
            Map(x => x.TipoEntrega).Column("tipoentr").Not.Nullable();
            Map(x => x.NumeroOrdemVenda).Column("nordven").Not.Nullable();
            Map(x => x.DataEntrega).Column("dataentr").Not.Nullable();
            Map(x => x.NumeroFrete).Column("numfrete");
            Map(x => x.FlagEmit).Column("flagemit").Not.Nullable();
            Map(x => x.BairroEntrega).Column("baientr");
            Map(x => x.CidadeEntrega).Column("cidentr");
            Map(x => x.ValorFrete).Column("valorfrete");
            // Converted through TypeUserType for SituacaoHistoricoExpedicao, the same conversion
            // HistoricoExpedicaoMap applies to its TIPOHIST column, and may be null.
            Map(x => x.TipoHistorico).Column("tipohist").CustomType(typeof(TypeUserType<SituacaoHistoricoExpedicao>)).Nullable();
            Map(x => x.NumeroCarga).Column("NumCarga").Not.Nullable();
            Map(x => x.ConferiuSerial).Column("ConferiuSerial");
        }
    }
}
