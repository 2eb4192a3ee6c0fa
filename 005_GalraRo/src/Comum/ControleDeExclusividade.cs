/*
 * Exclusive-use control codes. Values are explicit and not in declaration order
 * (SOEMUSOGERANFIMPRESSAO is 73 and comes before 72), so a new member needs a number not yet
 * taken, such as 57.
 */
namespace GalraRo.Comum
{
    public enum ControleDeExclusividade
    {
        SOEMUSOORC = 54,
        SOEMUSOCRED = 55,
        SOEMUSOCXA = 56,
        SOEMUSOSEPMER = 66,
        SOEMUSOCONFER = 67,
        SOEMUSOLOTMON = 68,
        SOEMUSOECFGERANF = 70,
        SOEMUSOGERANF = 71,
        SOEMUSOGERANFIMPRESSAO = 73,
        SOEMUSOCOLETORDADOS = 72,
        SOEMUSOAJUSTECOMIS = 78,
        SOEMUSOSOLITACAOCENTREGA = 79,
        SOEMUSOPRODUCAO = 82,
        SOEMUSOSISTUSUA = 83,
        SOEMUSOVALIDADE = 84,
        SOEMUSOFAT = 90,
        SOEMUSOVENDAPROJETADA = 86,
        EMMANUTENCAO_USANDOCONTROLEEXCLUSIVIDADE = 89
    }
}
