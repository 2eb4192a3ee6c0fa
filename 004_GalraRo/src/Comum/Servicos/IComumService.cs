/*
 * Declares the shared WCF contract for general-purpose operations: e-mail, address and location
 * lookups, units of measure, parameters, reason lists, sales-password permissions, versions,
 * logging and the API audit queue. Every operation declares GenericFaultException as a fault.
 * Several operations have optional parameters. Those defaults are compiled into C# callers that
 * use this interface directly, so clients generated from metadata must supply every argument.
 */
using GalraRo.Cliente.Contratos;
using GalraRo.Cliente.Contratos.Atendimento;
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Seguranca.Contratos;
using System.Collections.Generic;
using System.ServiceModel;
using GalraRo.Seguranca;
using GalraRo.Domain.Orcamento.Contracts.Cliente;
using GalraRo.Domain.Orcamento.Contracts.Integracao;
using GalraRo.Data.Pagging;
using System;
using GalraRo.Domain.Orcamento.Contracts.Comum;
using GalraRo.Web;

namespace GalraRo.Comum.Servicos
{
    [ObjectMap("ComumService")]
    [ServiceContract]
    public interface IComumService
    {
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        void EnviarEmail(EnviarEmailContract email);

        /// <summary>
        /// With the null default, a caller that omits the name sends null as the bairro filter.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<BairroContract> ListarBairrosPreCadastrados(string bairro = null);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<CategoriaContract> ObterListaClassificacao(int oidClassificacao, bool somenteLeitura = true);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        String ObterPessoaJaCadastradaPeloIdentificador(string identificador);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        String ObterBancoDeDados();

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        SessaoAplicativoContract ObterSessaoAplicativo(Int32 oidSessaoAplicativo);

        /// <summary>
        /// The state code is required. The city name defaults to an empty string, not null.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<CidadeContract> ListarCidades(Int32 codigoEstado, String nomeCidade = "");

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<ClassificacaoEnderecoContract> ListarClassificacoesEndereco();

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<EstadoContract> ListarEstados();

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<UnidadeMedidaContract> ListarUnidadesMedida();

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<UnidadesMedidaETiposMedidaContract> ListarUnidadesMedidaETiposMedida(FiltrosListarUnidadesContract filtros);

        /// <summary>
        /// Takes no arguments and returns nothing, so the call itself is the only input the service
        /// receives.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        void AuditarUtilizacaoApi();

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        EnderecoContract ObterEnderecoPorCep(string cep);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<CepContract> ObterCepPorEndereco(PesquisaCepContract pesquisaCEP);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        ItemContract ObterItemPorCodigoItem(string codigoItem);

        /// <summary>
        /// Puts one usage record on the audit queue. ExcluirRegistrosEnviadosFilaAuditoriaApi takes
        /// no arguments and acts on the records already sent from that queue.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        void EnviarRegistroFilaAuditoriaApi(FilaAuditoriaContract registroUtilizacaoApi);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        string ObterParametro(string nomeInterno, int oidItem = 0);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        string ObterParametroChaveMovimentacao();

        /// <summary>
        /// Takes a list of names and returns ParametroContract items, where ObterParametro returns
        /// only one value as a string.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<ParametroContract> ObterParametros(IList<string> nomes);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        String ObterVersaoDLL();

        /// <summary>
        /// The comparison is case-insensitive unless caseSensitive is passed as true.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool ParametroIgual(string nomeInterno, string valor, bool caseSensitive = false);

        /// <summary>
        /// Takes no input and returns only a bool, so it can be called to check that the service
        /// answers at all.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool EstouVivo();

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<MotivoContract> ListarMotivos();

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<MotivoContract> ListarMotivosPorNome(string nome);

        /// <summary>
        /// Both this operation and ListarPermissoes take the permission names as a
        /// List&lt;string&gt;. This one reduces the answer to a bool, while ListarPermissoes
        /// returns a PermissaoSenhaVendaContract.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool VerificarPermissaoSenhaVenda(string senha, List<string> permissoes);
        
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PermissaoSenhaVendaContract ListarPermissoes(List<string> permissoes);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        VersaoContract ObterVersoes();

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        Int32 AtivarDesativarLogs();

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<CategoriaContract> ObterClassificacaoFornecedor();

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<CategoriaContract> ObterProfissoes();

        /// <summary>
        /// A null codigoIndicador is the default, so omitting it sends no indicator code.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<DadoAdicionalContract> ObterDadosAdicionaisRepresente(int? codigoIndicador = null);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        void ExcluirRegistrosEnviadosFilaAuditoriaApi();

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        string ObterIpServidorLocal();

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        String ObterDadoAdicional(Int32 OidItem, Int32 OidDadoAdicional);

        /// <summary>
        /// Unlike most operations here, this one and ObterParametroPorCadastro wrap their results
        /// in Result&lt;T&gt;.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        Result<DateTime> ObterDataHoraBancoDeDados();

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        Result<PageMessage<ParametroPorCadastroContract>> ObterParametroPorCadastro(string nomeInterno);
    }
}
