/*
 * Two ContractBase-derived data carriers for load capacity: one holds yes/no flags from a date
 * check, the other holds a route's load capacity, its route text and the number of fit-ins
 * allowed.
 */
using GalraRo.Core;

namespace GalraRo.Domain.Orcamento.Contracts.CapacidadeCarga
{
    public class CapacidadeCargaContract : ContractBase
    {
        public bool Resposta { get; set; }
        public bool PedirSenhaLiberarDisponibilidade { get; set; }
		public bool FilialDataComCadastroCapacidade { get; set; }
		public bool BloquearDataPrevista { get; set; }
		public bool ExisteEncaixe { get; set; }
	}

	public class CapacidadeCargaDaRotaContract : ContractBase
	{
		public int IDCapacidadeCarga { get; set; }
		public int CapacidadeDaCarga { get; set; }
		public string Roteiro { get; set; }
		public int EncaixePermitido { get; set; }
	}
}
