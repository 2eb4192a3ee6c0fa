/*
 * Maps delivery history entries (HistoricoExpedicao) to HISTENTCAD with an identity key and
 * dynamic updates. The invoice and the carrier each appear twice: as raw columns that are written
 * and as read-only navigation references. To change either link, set NumeroOrdemNotaFiscal or
 * CodigoTransportadora.
 */
using FluentNHibernate.Mapping;
using GalraRo.Data.NHibernate.Mapping.EnumMapper;
using GalraRo.Entidades.Fiscal.NotaFiscal.Saida;
using GalraRo.Entidades.Transporte;

namespace GalraRo.Transporte.Repositorios.NH.Mapeamentos
{
    public class HistoricoExpedicaoMap : ClassMap<HistoricoExpedicao>
    {
        public HistoricoExpedicaoMap()
        {
            Table("HISTENTCAD");
            DynamicUpdate();

            Id(m => m.Codigo, "ID")
                .GeneratedBy.Identity();

            Map(m => m.Data, "DTHIST");
            Map(m => m.DataPrevisaoEntrega, "DTPREVENT").Nullable();
            Map(m => m.Texto, "TEXTO");
            Map(m => m.CodSen, "CODSEN").Nullable();
            Map(m => m.Observacao, "OBSERVACAO").Nullable();
            Map(m => m.ItemCliente, "RITEMCLI").Nullable();
            Map(m => m.CodigoProduto, "CODPRO").Nullable();
            Map(m => m.ItemNotaFiscal, "ITEMNF").Nullable();
            Map(m => m.Responsavel, "RESPENTR").Nullable();
            // Stored through TypeUserType for SituacaoHistoricoExpedicao; null when no situation
            // is recorded.
            Map(m => m.Situacao, "TIPOHIST").CustomType(typeof(TypeUserType<SituacaoHistoricoExpedicao>)).Nullable();
            Map(m => m.Usuario, "USUARIO");
            Map(m => m.NumeroNotaFiscal, "numnota");
            Map(m => m.SerieNotaFiscal, "serie");
            Map(m => m.CodigoFilial, "filial");
            Map(m => m.NumeroOrdemMontagem, "ordmontagem");
            Map(m => m.NumeroOrdemNotaFiscal, "NUMORD");
            Map(m => m.CodigoTransportadora, "CODTRAN");

            // Reuses the NUMORD and CODTRAN columns mapped above; ReadOnly prevents a second
            // write, and Fetch.Select loads the related row with its own query on first access.
            References(m => m.NotaFiscal, "NUMORD").LazyLoad().ReadOnly().Fetch.Select();
            References(m => m.Transportadora, "CODTRAN").LazyLoad().ReadOnly().Fetch.Select();
        }
    }
}
