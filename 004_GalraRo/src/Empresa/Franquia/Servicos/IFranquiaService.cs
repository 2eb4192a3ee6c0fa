namespace GalraRo.Empresa.Franquia.Servicos
{
    using GalraRo.Core;
    using GalraRo.Data.Pagging;
    using GalraRo.Empresa.Contratos;
    using GalraRo.Empresa.Franquia.Contratos;
    using GalraRo.Produto.Contratos.Preco;
    using System.Collections.Generic;
    using System.ServiceModel;

    /// <summary>
    /// Interface do serviço de franquia.
    /// </summary>
    [ObjectMap("FranquiaService")]
    [ServiceContract]
    public interface IFranquiaService
    {
        /// <summary>
        /// Consulta as cargas validas de uma franquia pelo numeroCnpjFranquia
        /// </summary>
        /// <param name="numeroCnpjFranquia">CNPJ da franquia</param>
        /// <returns>retorna lista de cargas válidas</returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        IList<CargaContract> ListarCargasValidas(string numeroCnpjFranquia);

        /// <summary>
        /// Lista das ofertas para um produto e CNPJ da franquia
        /// </summary>
        /// <param name="codigoProduto">Código do produto</param>
        /// <param name="numeroCpfCnpjFranquia">CNPJ da franquia</param>
        /// <returns>Lista de ofertas</returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        IList<OfertaProdutoContract> ListarGruposOfertasValidas(string codigoProduto, string numeroCpfCnpjFranquia);

        /// <summary>
        /// Busca o código da mensagem de uma NCM
        /// </summary>
        /// <param name="codigoNCM">Código da NCM</param>
        /// <returns>retorna de codigo da mensagem da NCM</returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        string BuscarCodigoMensagem(string codigoNCM);
    }
}
