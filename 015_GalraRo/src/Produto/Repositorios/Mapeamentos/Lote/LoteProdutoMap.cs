/*
 * Maps product lots to LOTE, keyed by branch, product and internal lot. Outgoing, reserved and
 * validity figures come from SQL subqueries that run when the lot loads. Reservas and Saidas are
 * inverse collections keyed on the same three columns that ReservaLoteProdutoMap and
 * SaidaLoteProdutoMap use to reference a lot, so those child rows own the link.
 */
using FluentNHibernate.Mapping;
using GalraRo.Data.NHibernate.Mapping.EnumMapper;
using GalraRo.Data.NHibernate.Mapping.EnumMapper;
using GalraRo.Entidades.Produto.Lote;

namespace GalraRo.Produto.Repositorios.Mapeamentos.Lote
{
    public class LoteProdutoMap : ClassMap<LoteProduto>
    {
        public LoteProdutoMap()
        {
            #region Tabela Primária

            Table("LOTE");

            #endregion

            #region Configuração

            CompositeId()
                .KeyProperty(m => m.CodigoFilial, "FILIAL")
                .KeyReference(m => m.Produto, new[] { "CODPRO" })
                .KeyProperty(m => m.LoteInterno, "LOTEINTERNO");

            #endregion

            #region Colunas

            // ID lies outside the key and is never written from here, so the database supplies it.
            Map(m => m.Codigo, "ID")
                .ReadOnly();
            Map(m => m.Nome, "LOTE");
            Map(m => m.Data, "DATA");
            Map(m => m.DataLote, "DATALOTE");
            Map(m => m.Validade, "VALIDADE");
            Map(m => m.Quantidade, "QUANTIDADE");
            // Situacao is converted through TypeUserType for SituacaoLote rather than through the
            // default enum mapping.
            Map(m => m.Situacao, "SITUACAO").CustomType<TypeUserType<GalraRo.Comum.SituacaoLote>>();
            Map(m => m.PercentualComissao, "PERCOMISSAO");
            Map(m => m.OidUsuario, "USUARIO");


            #endregion

            #region Propriedades calculadas

            // Sums Quant over the lot's SaidaLote rows that have Atualizado = 1, counting null
            // quantities and the no-row case as 0. For example, rows 5 (Atualizado 1), null (1)
            // and 7 (0) give 5. Formula values are read only at load, so outputs saved later show
            // up only after a reload.
            Map(m => m.QuantidadeSaidaLote)
                .Formula("(select isnull(SUM(Isnull(sl.Quant,0)),0) from SaidaLote sl where sl.LoteInterno = LoteInterno and sl.Filial = FILIAL and sl.CODPRO = CODPRO AND SL.Atualizado = 1)");
            // Counts the reservations only while the lot itself has SITUACAO 0 (ReservaLote has no such
            // column, so the bare name is the lot's). Available stock would be Quantidade
            // minus this and the outgoing total, e.g. 100 - 8 - 12 = 80.
            Map(m => m.QuantidadeReservaLote)
                .Formula("(select  isnull(SUM(Isnull(rl.Quant,0)),0) from ReservaLote rl where SITUACAO = 0 AND rl.LoteInterno = LoteInterno and rl.Filial = FILIAL and rl.CODPRO = CODPRO)");

            // Takes the smallest controlevalidade among itemfilest rows for the lot's product and
            // branch; the bare codpro and filial are the lot's own columns. When no row matches,
            // the result is null.
            Map(m => m.ControleValidade).Formula("(select min(i.controlevalidade) from itemfilest i where i.codpro = codpro and i.filial = filial)");

            #endregion

            #region References

            References(m => m.Bitola, "BITOLA").LazyLoad().NotFound.Ignore().Fetch.Select().Cascade.None();
            References(m => m.Tonalidade, "TONALIDADE").LazyLoad().NotFound.Ignore().Fetch.Select().Cascade.None();
            References(m => m.Filial, "FILIAL").PropertyRef("Codigo").LazyLoad().ReadOnly().NotFound.Ignore().Fetch.Select().Cascade.None();

            HasMany(m => m.Reservas).KeyColumns.Add(new[] { "FILIAL", "CODPRO", "LOTEINTERNO" }).LazyLoad().ReadOnly().Fetch.Select().Cascade.None().Inverse();

            HasMany(m => m.Saidas).KeyColumns.Add(new[] { "FILIAL", "CODPRO", "LOTEINTERNO" }).LazyLoad().ReadOnly().NotFound.Ignore().Fetch.Select().Cascade.None().Inverse();

            References(m => m.NotaFiscalEntrada, "NUMORD").LazyLoad().NotFound.Ignore().Fetch.Select().Cascade.None();

            #endregion
        }
    }
}
