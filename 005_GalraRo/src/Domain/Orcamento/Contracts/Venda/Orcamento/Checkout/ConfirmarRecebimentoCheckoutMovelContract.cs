/*
 * Input for confirming a budget's payment from a mobile checkout: the budget number, the user, the
 * seller code and a list of installments.
 */
using System.Collections.Generic;

namespace GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.Checkout
{
    public class ConfirmarRecebimentoCheckoutMovelContract
    {

        public int NumeroOrcamento { get; set; }
        public List<Parcela> Parcelas { get; set; }

		public int OidUsuario { get; set; }

		public string CodigoVendedor { get; set; }

		/// <summary>
		/// One installment: amount, document type, installment count, card NSU and authorization,
		/// item number and a UUID, with NovaParcela as a bool flag.
		/// </summary>
		public class Parcela
		{
			public double Valor { get; set; }
			public int OidTipoDocumento { get; set; }
			public bool NovaParcela { get; set; }
			public int NumeroParcelas { get; set; }
			public string NSU { get; set; }
			public string Autorizacao { get; set; }
			public int Item { get; set; }
			public string UUID { get; set; }

        }

    }

}
