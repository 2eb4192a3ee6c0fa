/*
 * Serves Deposito data as a per-call WCF service that accepts any address. Both methods read
 * through the Deposito repository and map the entities to DepositoContract. Only the paged Listar
 * runs inside a read-uncommitted, read-only transaction.
 */
namespace GalraRo.Empresa.Servicos
{
	using Comum;
	using Comum.Contratos;
	using Contratos;
	using Core;
	using Data.Pagging;
	using Entidades.Empresa;
	using GalraRo.Repositorios.Empresa;
	using Spring.Data;
	using System.Collections.Generic;
	using System.Linq;
	using ServiceBehavior = System.ServiceModel.ServiceBehaviorAttribute;
	using AddressFilterMode = System.ServiceModel.AddressFilterMode;
	using InstanceContextMode = System.ServiceModel.InstanceContextMode;
	using Entidades.Comum;
	using Core.Exceptions;
	using System.ServiceModel;
	using global::Spring.Transaction.Interceptor;
	using System.Data;

	[ServiceBehaviorAttribute(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
	public class DepositoService : IDepositoService
	{
		/// <summary>
		/// Carries no transaction attribute, so it runs under whatever transaction context the
		/// caller supplies. A null repository result is returned as null.
		/// </summary>
		public IList<DepositoContract> ListarDepositosOutrasSaidas()
		{
			var listar = DomainBaseNoRules<Deposito, IDepositoRepository>.Repository.ListarDepositosOutrasSaidas();

			return listar != null ? listar.TransformList<DepositoContract>() : null;
		}

        /// <summary>
        /// The filter contract is passed straight to the repository, which builds the page.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
		public PageMessage<DepositoContract> Listar(PesquisaPadraoWMSContract filtros)
        {
			var listar = DomainBaseNoRules<Deposito, IDepositoRepository>.Repository.Listar(filtros);
			// The whole page object, with its items and paging data, is converted to a PageMessage
			// of contracts in one step.
			return listar != null ? listar.Transform<PageMessage<DepositoContract>>() : null;
        }
	}
}
