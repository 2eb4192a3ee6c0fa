/*
 * Declares the WCF service contract for suppliers. It covers paged searches over suppliers and
 * their orders, lookups by code or by CPF/CNPJ, saving a supplier and updating its address or
 * communication data. It also provides supplier lists for purchase orders and for an integration
 * feed. Each operation declares GenericFaultException as its fault type.
 */
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts.Integracao;
using GalraRo.Fornecedor.Contratos;
using System.ServiceModel;
using System.Collections.Generic;

namespace GalraRo.Fornecedor.Servicos
{
    [ServiceContract]
    [ObjectMap("FornecedorService")]
    public interface IFornecedorService
    {
        #region Métodos Públicos

        /// <summary>
        /// Both searches return PageMessage pages built from their own search contracts.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<PedidoFornecedorContract> ConsultarPedidoFornecedor(PesquisaPedidoFornecedorContract pesquisa);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<FornecedorContract> PesquisarFornecedor(PesquisaFornecedorContract pesquisa);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        FornecedorContract Obter(int codigo);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        FornecedorContract ObterPorCpfCnpj(string numeroCpfCnpj);

        /// <summary>
        /// Salvar returns an int rather than the saved contract.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        int Salvar(FornecedorContract fornecedor);

        /// <summary>
        /// This update and the next one return void, so success is signalled only by the absence of
        /// a fault.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        void AtualizarEndereco(int codigoFornecedor, EnderecoPessoaContract endereco);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        void AtualizarComunicacao(int codigoFornecedor, ComunicacaoContract comunicacao);

        /// <summary>
        /// The result is declared as IEnumerable, but WCF enumerates it while serializing, so the
        /// client receives a materialized collection.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IEnumerable<FornecedorContract> ObterFornecedoresParaOrdemDeCompra(int usuarioId);

        /// <summary>
        /// Paging arrives as explicit page and size arguments, and the result is a plain list
        /// rather than a PageMessage. Both dates are nullable.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<SupplierContract> ObterFornecedoresParaIntegracaoAntecipa(int oidFilial, string identificadorFornecedor, System.DateTime? dataInicial, System.DateTime? dataFinal, int oidFornecedor, int pagina, int tamanhoPagina);

        #endregion Métodos Públicos
    }
}
