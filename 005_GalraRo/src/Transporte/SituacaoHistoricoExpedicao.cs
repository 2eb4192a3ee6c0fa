/*
 * Lists the stages in a shipment's history, from invoiced and awaiting release of goods to
 * delivered, invoice returned or assembly confirmed. Each stage carries a string code equal to its
 * number and a display text.
 */
using System.ComponentModel;
using GalraRo.Core.Enums;
using GalraRo.Data.NHibernate.Mapping.EnumMapper;

namespace GalraRo.Transporte
{
    /// <summary>
    /// TypeDescriptor.GetConverter for this enum returns
    /// EnumConverter&lt;SituacaoHistoricoExpedicao&gt; instead of the default enum converter.
    /// </summary>
    [TypeConverter(typeof(EnumConverter<SituacaoHistoricoExpedicao>))]
    public enum SituacaoHistoricoExpedicao
    {
        [StringValue("1", "Faturada e aguardando liberação de mercadoria")]
        FaturadaAguardandoLiberacaoMercadoria = 1,

        [StringValue("2", "Selecionando transportadora e carregando")]
        SelecionandoTransportadoraCarregando = 2,

        [StringValue("3", "Em poder da transportadora")]
        EmPoderDaTransportadora = 3,

        [StringValue("4", "Já entregue")]
        JaEntregue = 4,

        [StringValue("5", "Nota Fiscal devolvida")]
        NotaFiscalDevolvida = 5,

        [StringValue("6", "Montagem Confirmada")]
        MontagemConfirmada = 6
    }
}
