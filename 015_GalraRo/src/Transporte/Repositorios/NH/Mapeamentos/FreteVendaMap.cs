/*
 * Maps sale freight records (FreteVenda) to FRETVENCAD with lazy proxies and dynamic updates; the
 * key NUMORD is assigned by the application, not generated.
 */
using FluentNHibernate.Data;
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Transporte;
using System;

namespace GalraRo.Transporte.Repositorios.NH.Mapeamentos
{
    public class FreteVendaMap : ClassMap<FreteVenda>
    {
        public FreteVendaMap()
        {
            Table("FRETVENCAD");

            DynamicUpdate();
            LazyLoad();

            Id(x => x.NumeroOrdemNota, "NUMORD")
                .GeneratedBy.Assigned();

            Map(x => x.CodigoFilial).Column("filial").Not.Nullable();
            Map(x => x.CodigoTransportadora).Column("codtran").Not.Nullable();
            Map(x => x.ValorFrete).Column("valorfrete");
            Map(x => x.NumeroFrete).Column("numfrete");
            // The delivery date is required, while freight value, freight number and sale order
            // may be null.
            Map(x => x.DataEntrega).Column("dtentr").Not.Nullable();
            Map(x => x.NumeroOrdemVenda).Column("numordven");
            Map(x => x.IntPag).Column("intpag").Not.Nullable();             
        }
    }
}
