/*
 * Maps the TransacaoCartao entity to the TRANSACAOCARTAO table for NHibernate, binding each
 * property to an explicitly named column, with the key assigned by the caller and a row filter on
 * that key.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Venda;

namespace GalraRo.Venda.Repositorios.Mapeamentos
{
    public class TransacaoCartaoMap : ClassMap<TransacaoCartao>
    {
        public TransacaoCartaoMap()
        {
            Table("TRANSACAOCARTAO");
            // UPDATE statements list only the columns whose values changed since load, not every
            // mapped column.
            DynamicUpdate();

            // NHibernate generates no key, so Item must be set before the entity is saved.
            Id(m => m.Item, "item").GeneratedBy.Assigned();
            // This SQL filter is added to loads of this class, so rows with item of zero or less
            // are never returned.
            Where("item > 0");

            Map(m => m.Data, "DATA");
            Map(m => m.NSUSitef, "NSU_SITEF");
            Map(m => m.NSUAdministradora, "NSU_ADMINISTRADORA");
            Map(m => m.Autorizacao, "AUTORIZACAO");
            // Property and column names differ here, so renaming a property needs no schema change
            // as long as this column string stays.
            Map(m => m.NumeroParcelas, "NUMPARC");
            Map(m => m.ValorParcela, "VALPREV");
            Map(m => m.OIDAdministradora, "OIDADMINISTRADORA");
            Map(m => m.Estabelecimento, "ESTABELECIMENTO");
            Map(m => m.Terminal, "TERMINAL");
            Map(m => m.Ativa, "ATIVA");
            Map(m => m.FilialTicket, "FILIALTICKET");
            Map(m => m.OIDItemParcelaVenda, "RITEMPREVCLI");
            Map(m => m.OIDItemParcelaVendaConf, "RITEMPREVCLICONF");
            Map(m => m.PercAdm, "PERCADM");
            Map(m => m.Filial, "FILIAL");
            Map(m => m.Caixa, "CAIXA");
            Map(m => m.EnvioConciliacao, "ENVIO_CONCILIACAO");
            Map(m => m.Bandeira, "BANDEIRA");
            Map(m => m.CodigoAdministradora, "COD_ADMINISTRADORA");
            Map(m => m.NumeroOrdem, "NUMORD");
            Map(m => m.AtualizadoEm, "ATUALIZADOEM");
            Map(m => m.EnviadoCancelamento, "ENVIADO_CANCELAMENTO");
            Map(m => m.Divergente, "DIVERGENTE");
            Map(m => m.DataCancelamento, "DATACANCELAMENTO");
            Map(m => m.Observacao, "OBSERVACAO");
            Map(m => m.EnvioNaoDivergente, "ENVIO_NAODIVERGENTE");
            Map(m => m.Operadora, "OPERADORA");
            Map(m => m.NSUConcilia, "NSU_CONCILIA");
            Map(m => m.Adiantamento, "ADIANTAMENTO");
        }
    }
}
