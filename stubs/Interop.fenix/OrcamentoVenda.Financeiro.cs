// Stand-in for the Fenix COM library's sales quotation: the cents between its total and an import's installments, and the alerts the program adds to its validation.
using System;
using System.Linq;

namespace fenix
{
    public partial class OrcamentoVenda
    {
        /// <summary>
        /// Makes the quotation's total meet the installments' total given (as an import brings them) when they are cents
        /// apart (below 1.00): a total above them takes the cents more of discount, one below them as financial addition
        /// (true); a larger difference is left as it is (false).
        /// </summary>
        public bool AjustarDiferencaCentavosParcelasTotalPedido(double totalParcelas)
        {
            var diferenca = Math.Round(totalParcelas - ValorTotalComDesconto, 2);
            if (diferenca == 0 || Math.Abs(diferenca) >= 1) return false;
            if (diferenca < 0)
                oDesconto.nValorDesconto = Math.Round(oDesconto.nValorDesconto.Value - diferenca, 2);
            else
                nValorAcrescimoFinanceiro = Math.Round(nValorAcrescimoFinanceiro + diferenca, 2);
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
