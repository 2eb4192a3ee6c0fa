/*
 * Serves Concorrente data as a per-call WCF service that accepts any address. It reads the list
 * from the Concorrente repository inside a read-uncommitted, read-only transaction and maps each
 * entity to a ConcorrenteContract.
 */
namespace GalraRo.Empresa.Servicos
{
	using System.Collections.Generic;
	using System.Linq;

	using Comum;
	using Comum.Contratos;
	using Contratos;
	using Core;
	using Entidades.Cliente;
	using Entidades.Comum;
	using Entidades.Produto;
	using Entidades.Empresa;
	using GalraRo.Repositorios.Empresa;
	using Spring.Data;
	using Core.Exceptions;
	using global::Spring.Transaction.Interceptor;
	using System.Data;
	using ServiceBehavior = System.ServiceModel.ServiceBehaviorAttribute;
	using AddressFilterMode = System.ServiceModel.AddressFilterMode;
	using InstanceContextMode = System.ServiceModel.InstanceContextMode;

	[ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
	public class ConcorrenteService : IConcorrenteService
	{
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
		public IList<ConcorrenteContract> ListarConcorrentes()
        {
			var listar = DomainBaseNoRules<Concorrente, IConcorrenteRepository>.Repository.ListarConcorrentes();

			// A null result from the repository is passed back as null, not as an empty list.
			return listar != null ? listar.TransformList<ConcorrenteContract>() : null;
        }

    }
}
