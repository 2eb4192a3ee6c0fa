/*
 * Categories of document type, such as origin, charge, payment, discount, commitment, fee and
 * credit note, each with a code.
 */
using GalraRo.Core.Enums;

namespace GalraRo.Comum
{
    public enum TiposDeTipoDeDocumento : int
    {
        TipoDeDocumentoDeOrigem = 2329,
        TipoDeEncargo = 2330,
        TipoDePagamentoRecebimento = 2331,
        TipoDeDesconto = 2337,
        TipoDeCompromisso = 10307,
        TipoDeTarifa = 37619,
        TipoDeNotaDeCredito = 8023
    }

}
