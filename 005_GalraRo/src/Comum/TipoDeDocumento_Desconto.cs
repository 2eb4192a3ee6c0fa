/*
 * Discount document types, mostly retained taxes, plus card fees, bonuses, equalization and
 * advances, each with an explicit code.
 */
namespace GalraRo.Comum
{
    public enum TipoDeDocumento_Desconto
    {
        IR_Retido =                              14699,
        ISS_FORNECEDDOR_RETIDO_CLIENTE =         16452,
        IR_FORNECEDDOR_RETIDO_CLIENTE =          20096,
        PIS_RETIDO =                             27966,
        COFINS_RETIDO =                          27967,
        CSLL_RETIDO =                            27968,
        VPC =                                    30207,
        BONIFICACAO =                            30208,
        EQUALIZACAO =                            30209,
        TAXA_CARTAO=                             36917,
        TAXA_ANTECIPACAO_CARTAO =                38027,
        /// <summary>
        /// PISCOFINSCSLL_RETIDO has its own code, 38069, separate from the individual PIS_RETIDO,
        /// COFINS_RETIDO and CSLL_RETIDO codes, which run from 27966 to 27968.
        /// </summary>
        PISCOFINSCSLL_RETIDO =                   38069,
		ANTECIPACAO =                            39987
    }

}
