/*
 * Address classifications, each with only a StringValue description and no Value text. Outros is 0
 * and has no attribute, so it is the default value and has no description to show.
 */
using GalraRo.Core.Enums;

namespace GalraRo.Comum
{
    public enum TipoClassificacaoEndereco
    {
        [StringValue(Description = "Entrega")]
        Entrega = 1064,

        [StringValue(Description = "Faturamento")]
        Faturamento = 1069,

        [StringValue(Description = "Comercial")]
        Comercial = 1068,

        [StringValue(Description = "Cobrança")]
        Cobranca = 1065,

        [StringValue(Description = "Residencial")]
        Residencial = 1067,

        [StringValue(Description = "Correspondência")]
        Correspondencia = 1066,

        [StringValue(Description = "Emissão de Relatórios")]
        EmissaoRelatorios = 11847,

        Outros = 0
    }
}
