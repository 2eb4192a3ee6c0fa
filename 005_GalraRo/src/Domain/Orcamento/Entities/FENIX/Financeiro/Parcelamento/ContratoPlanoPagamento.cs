/*
 * Extends Parcela with financing data: a financier name, its own list of installments, their value
 * and a TAC value. Parcelamento holds one of these in Contrato.
 */
using System.Collections.Generic;

namespace GalraRo.Domain.Orcamento.Entities.FENIX.Financeiro.Parcelamento
{
    public class ContratoPlanoPagamento : Parcela
    {
        public string NomeFinanceira { get; set; }

        public IList<Parcela> ParcelasFinanciamento { get; set; }

        public double ValorParcelas { get; set; }

        public double ValorTAC { get; set; }
    }
}
