/*
 * Carrier of a sales order, whose name and CPF/CNPJ are tagged with Map paths under
 * Transportadora.
 */
using GalraRo.Core;
using GalraRo.Core.Reflection;

namespace GalraRo.Domain.Orcamento.Contracts.Integracao
{
	public partial class TransportadoraPedidoVendaIntegracaoContract : ContractBase
	{
        [Map("Transportadora.Nome")]
        public virtual string Nome { get; set; }

        [Map("Transportadora.CpfCnpj")]
        public virtual string CpfCnpj { get; set; }
	}
}
