// Stand-in for the Fenix COM library's sales quotation: the cents between its installments and its total, and the alerts the program adds to its validation.
using System;
using System.Linq;

namespace fenix
{
    public partial class OrcamentoVenda
    {
        /// <summary>
        /// Puts the cents between the quotation's total and the installments' total given (a difference below 1.00) on
        /// the last installment (true); a larger difference, or no installment, is left as it is (false).
        /// </summary>
        public bool AjustarDiferencaCentavosParcelasTotalPedido(double totalParcelas)
        {
            var diferenca = Math.Round(ValorTotalComDesconto - totalParcelas, 2);
            var ultima = oParcelamento.oParcelas.Parcelas.LastOrDefault();
            if (ultima == null || diferenca == 0 || Math.Abs(diferenca) >= 1) return false;
            ultima.nValorParcela = Math.Round(ultima.nValorParcela + diferenca, 2);
            return true;
        }

        /// <summary>Adds an alert (TipoInconsistenciaOrcamento.ALERTA) of that message to the quotation's inconsistencies, once.</summary>
        public bool AdicionarInconsistenciaAlerta(string mensagem)
        {
            if (Pendencias.Lista.Any(p => p.Tipo == 3 && p.Mensagem == mensagem)) return false;
            Pendencias.Lista.Add(new InconsistenciaOrcamentoVenda { Codigo = "ALERTA", Tipo = 3, Modulo = "ALERTA", Mensagem = mensagem });
            return true;
        }
    }
}
