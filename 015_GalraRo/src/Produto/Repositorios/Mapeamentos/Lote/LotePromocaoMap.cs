/*
 * Maps a lot's share of a promotion to LotePromocao, keyed by promotion code, product and internal
 * lot, and holds its reserved and sold quantities. ID is read-only, so the database supplies it.
 * Without DynamicUpdate, every update writes both quantities.
 */
using FluentNHibernate.Mapping;
using GalraRo.Data.NHibernate.Mapping.EnumMapper;
using GalraRo.Entidades.Produto.Lote;

namespace GalraRo.Produto.Repositorios.Mapeamentos.Lote
{
    public class LotePromocaoMap : ClassMap<LotePromocao>
    {
        public LotePromocaoMap()
        {
            #region Tabela Primária

            Table("LotePromocao");

            #endregion

            #region Configuração

            CompositeId()
                .KeyProperty(m => m.CodigoPromocao, "RPROMOCAO")
                .KeyReference(m => m.Produto, new[] { "CODPRO" })
                .KeyProperty(m => m.LoteInterno, "LOTEINTERNO");

            #endregion

            #region Colunas

            Map(m => m.Codigo, "ID")
                .ReadOnly();
            Map(m => m.QuantidadeReservada, "QtdeReservada");
            Map(m => m.QuantidadeVendida, "QtdeVendida");

            #endregion    

        }
    }
}
