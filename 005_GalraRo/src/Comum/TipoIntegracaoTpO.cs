/*
 * Operation-type integration flags. Five of these values also appear in Constantes.IntegracaoTPO
 * under the same or similar names.
 */
using GalraRo.Core.Enums;


namespace GalraRo.Comum
{
    public enum TipoIntegracaoTpO
    {
        SimplesFaturamento = 30413,

        AtualizaEstoque = 15884,

        IntegraComLivrosFiscais = 16101,

        IntegraComFaturamento = 16100,
     
        IntegraComContabilidade = 8987,

        CFOP = 15890
    }
}
