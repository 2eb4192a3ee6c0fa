/*
 * Declares the WCF contract for security modules. It lists modules, the functionalities of a
 * module, and the actions of a functionality, both overall and for one user, and it saves a user's
 * action permissions for one functionality. Every operation declares GenericFaultException faults,
 * and the contract keeps no state between calls.
 */
using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Seguranca.Contratos;
using System.ServiceModel;

namespace GalraRo.Seguranca.Servicos
{
    [ServiceContract]
    [ObjectMap("ModuloService")]
    public interface IModuloService
    {
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<ModuloBasicoContract> Listar();

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<AcaoContract> ListarAcoesFuncionalidadeUsuario(int codigoUsuario, int codigoFuncionalidade);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<AcaoContract> ListarAcoesPorFuncionalidade(int codigoFuncionalidade);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<FuncionalidadeContract> ListarFuncionalidades(int codigoModulo);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        FuncionalidadeContract ObterFuncionalidade(int codigoFuncionalidade);

        /// <summary>
        /// The user code, the functionality code and the full action list travel together in one
        /// request message, so the implementation receives the whole set in a single call.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        void SalvarPermissoesAcoesFuncionalidade(int codigoUsuario, int codigoFuncionalidade,  IList<AcaoContract> acoes);
    }
}
