/*
 * Date-to-colour entry for a calendar; all three members are lowercase strings, including the
 * date.
 */
using GalraRo.Core;

namespace GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento
{
    public class CalendarioDataCoresContract : ContractBase
    {
		public string data { get; set; }
		public string backgroundcolor { get; set; }
		public string color { get; set; }
	}

}
