namespace GalraRo.Empresa.Servicos
{
	using System.Collections.Generic;
	using System.Linq;

	using Comum;
	using Comum.Contratos;
	using Comum.Contratos.Processos;
	using Contratos;
	using Core;
	using Entidades.Cliente;
	using Entidades.Comum;
	using Entidades.Crosscutting.Enum;
	using Entidades.Produto;
	using Repositorios.Cliente;
	using Entidades.Empresa;
	using ServiceModel.Facility;
	using Regras.Empresa;
	using Spring.Data;
	using Repositorios.Empresa;
	using Core.Exceptions;
	using Validator.WCF;
	using Core.Extensions;
	using global::Spring.Transaction.Interceptor;
	using System.Data;
	using ServiceBehavior = System.ServiceModel.ServiceBehaviorAttribute;
	using AddressFilterMode = System.ServiceModel.AddressFilterMode;
	using InstanceContextMode = System.ServiceModel.InstanceContextMode;
	using Comum.WCF;
	using Entidades.Produto.EmbalagemProduto;
	using Entidades.CrossCutting;
	using Core.Context;
	using Core.ServiceModel;

	[ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
	public class ConcorrenteService : IConcorrenteService
	{
        /// <summary>
        /// Read-only transaction with ReadUncommitted isolation, so the list may include
        /// uncommitted rows.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
		public IList<ConcorrenteContract> ListarConcorrentes()
        {
			var listar = DomainBaseNoRules<Concorrente, IConcorrenteRepository>.Repository.ListarConcorrentes();

			// A null result from the repository is passed on as null rather than as an empty list;
			// callers must check for null.
			return listar != null ? listar.TransformList<ConcorrenteContract>() : null;
        }

    }
}
