/*
 * Communication types such as phone, fax, e-mail, user, delivery CNPJ and state registration.
 * Conversion goes through EnumConverter<TipoComunicacao>. Each Value text is the member's own
 * number written as text; for example, Telefone is 1071 with Value "1071".
 */
using GalraRo.Core.Enums;
using GalraRo.Data.NHibernate.Mapping.EnumMapper;
using System.ComponentModel;

namespace GalraRo.Comum
{
    [TypeConverter(typeof(EnumConverter<TipoComunicacao>))]
    public enum TipoComunicacao
    {
        [StringValue(Description = "Telefone", Value = "1071")]
        Telefone = 1071,
       
        [StringValue(Description = "Fax", Value = "1072")]
        Fax = 1072,

        [StringValue(Description = "E-mail de comunicação", Value = "1073")]
        EmailComunicacao = 1073,
       
        [StringValue(Description = "Telefone Celular", Value = "1075")]
        TelefoneCelular = 1075,

        [StringValue(Description = "Usuário", Value = "1121")]
        Usuario = 1121,

        [StringValue(Description = "CNPJ de entrega", Value = "19526")]
        CnpjEntrega = 19526,

        [StringValue(Description = "Insc Est Entrega", Value = "19530")]
        InscricaoEstadualEntrega = 19530,

        [StringValue(Description = "E-mail de comunicação NFe", Value = "32979")]
        EmailComunicacaoNFe = 32979,

        /// <summary>
        /// No member is 0, so default(TipoComunicacao) matches none of them. Keeping the pattern, a
        /// new member's Value text equals its number.
        /// </summary>
        [StringValue(Description = "E-mail Intranet", Value = "34362")]
        EmailIntranet = 34362

    }
}
