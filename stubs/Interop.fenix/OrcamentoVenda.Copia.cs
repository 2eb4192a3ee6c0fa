// Stand-in for the Fenix COM library's copying of a stored sales quotation into a new one (OrcamentoVenda.ImportarOrcamento).
using System;

namespace fenix
{
    public partial class OrcamentoVenda
    {
        /// <summary>
        /// Makes this object a new quotation with what the stored one of that number holds (customer, payment form, kind of
        /// operation, items at their quantities and prices, notes), for the seller this object was given (true); it has no
        /// number until it is saved. An unknown number is refused in Log.
        /// </summary>
        public bool ImportarOrcamento(int numero)
        {
            var vendedor = oVendedor.Codigo;
            if (!Abrir(numero, false))
                return false;
            if (vendedor != null)
                oVendedor.DefinirValor(vendedor);
            Numero = 0;
            SequencialAlteracao = 0;
            cSituacaoOrcamento = "A";
            dValidade = null;
            return true;
        }
    }
}
