namespace GalraRo.Comum.Servicos
{
    using GalraRo.Core;
    using GalraRo.Data.Pagging;
    using GalraRo.Comum.Contratos.Relatorio;
    using System.Collections.Generic;
    using System.ServiceModel;

    /// <summary>
    /// Serviço de relatorios.
    /// </summary>
    [ObjectMap("RelatorioService")]
    [ServiceContract]
    public interface IRelatorioService
    {
        /// <summary>
        /// Salva um <see cref="TemplateRelatorioContract"/> na base de dados.
        /// </summary>
        /// <param name="templateContract">Dados para salvar</param>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        void SalvarTemplate(SalvarTemplateRelatorioContract templateContract);

        /// <summary>
        /// Remove <see cref="ModeloDocumentoPadraoRelatorioContract"/> da base de dados.
        /// </summary>
        /// <param name="codigosTemplates">Lista de identificadores dos templates a exluir</param>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        void ExcluirTemplates(IList<int> codigosTemplates);

        /// <summary>
        /// Recupera <see cref="TemplateRelatorioContract"/> através dos filtros informados.
        /// </summary>
        /// <param name="filtros">Filtros de pesquisa</param>
        /// <returns>Lista de Templates</returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        PageMessage<ListarTemplateRelatorioContract> ListarTemplates(FiltrosListarTemplateRelatorioContract filtros);

        /// <summary>
        /// Obtém o template
        /// </summary>
        /// <param name="codigo">Código do Template</param>
        /// <returns>Objeto com as Informações do Template</returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        TemplateRelatorioContract ObterTemplate(int codigo);

        /// <summary>
        /// Recupera os <see cref="TemplateRelatorioContract"/> através dos filtros informados para serem utilizados na impressão do relatório
        /// </summary>
        /// <param name="siglaFuncionalidade">Filtros de pesquisa</param>
        /// <param name="siglaAcao">Filtros de pesquisa</param>
        /// <param name="codigoUsuario">Filtros de pesquisa</param>
        /// <param name="codigoFilial">Filtros de pesquisa</param>
        /// <returns>Lista de templates</returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        IList<ListarTemplateRelatorioContract> ListarTemplatesImpressao(string siglaFuncionalidade, string siglaAcao, int? codigoUsuario, string codigoFilial = null);

        /// <summary>
        /// Obtém o template padrão
        /// </summary>
        /// <param name="siglaFuncionalidade">Sigla da Funcionalidade</param>
        /// <param name="siglaAcao">Sigla da Ação</param>
        /// <param name="usuarioLogadoOidUsuario">Oid do Usuario logado</param>
        /// <returns>Template Padrão</returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        TemplateRelatorioContract ObterTemplatePadrao(string siglaFuncionalidade, string siglaAcao, int usuarioLogadoOidUsuario);
    }
}
