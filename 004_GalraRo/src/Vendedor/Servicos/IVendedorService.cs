/*
 * Declares the WCF service contract for vendedores. It covers a password change, authentication,
 * and several queries that return an IList of VendedorContract filtered by filial, superior
 * vendedor, name or relationship. Every operation declares GenericFaultException as its typed
 * fault.
 */
using GalraRo.Core;
using GalraRo.Vendedor.Contratos;
using System.Collections.Generic;
using System.ServiceModel;
using GalraRo.Core.Security.Credentials;
using GalraRo.Core.Services.Exceptions;

namespace GalraRo.Vendedor.Servicos
{
    [ObjectMap("VendedorService")]
    [ServiceContract]
    public interface IVendedorService
    {

        /// <summary>
        /// Only the current and new passwords are parameters, so the vendedor whose password
        /// changes is not named in the call.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        void AlterarSenha(string senhaAtual, string novaSenha);


        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        VendedorContract Autenticar(VendedorContract vendedor, UserCredential usuarioLogado);


        /// <summary>
        /// All three parameters are optional for C# callers. trazerInativo is nullable yet defaults
        /// to false, so omitting it differs from passing null. WCF metadata carries no defaults, so
        /// remote clients send what their proxy supplies.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<VendedorContract> Obter(string codigoFilial = null, bool? relaciona = null, bool? trazerInativo = false);


        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<VendedorContract> ListarPorFilial(string codigoFilial);


        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<VendedorContract> ListarSubordinadosVendedor(string codigoVendedor);


        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<VendedorContract> ListarSubordinadosVendedorPorFilial(string codigoVendedor, string codigoFilial);


        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<VendedorContract> ListarPorNome(string nome);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<VendedorContract> ListarPorNomePessoa(string nome);


        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<VendedorContract> ListarVendedoresRelacionados();
    }
}
