/*
 * Types for additional data: character, numeric, date-time and long text, plus specific stored
 * kinds such as identity or stock group.
 */
namespace GalraRo.Comum
{
    public enum TipoDadoAdicional
    {
        Caracter = 1013,
        Numerico = 1014,
        DataHora = 1015,
        TextoLongo = 1016,
        Identidade = 21611,
        WmsCodigoIntegracao = 38588,
        ClienteMais = 39488,
        GrupoEstoque = 39489,
        CodigoTransacoesCieloEcommerceLio = 39490,
        Filial_Orcamento_Configuracoes_Deposito = 40230
    }
}
