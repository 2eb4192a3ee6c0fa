using System.Collections.Generic;
using GalraRo.Cliente.Contratos;
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Data.Pagging;
using GalraRo.Financeiro.Contratos;
using Acompanhamento = GalraRo.Entidades.Comum.Acompanhamento;

namespace GalraRo.Repositorios.Cliente
{
    using GalraRo.Entidades.Financeiro;

    /// <summary>
    /// Customer data access; the repository is also bound by name for object mapping.
    /// </summary>
    [ObjectMap("ClienteRepository")]
    [FenixWrapperDependent]
    public interface IClienteRepository : IRepositoryBase<GalraRo.Entidades.Cliente.Cliente>
    {
        /// <summary>
        /// Builds a customer entity from a dynamic object; when an existing customer is given it is
        /// filled instead of a new one.
        /// </summary>
        GalraRo.Entidades.Cliente.Cliente CarregarCliente(object clienteDynamic, GalraRo.Entidades.Cliente.Cliente cliente = null);

        PageMessage<Acompanhamento> ConsultarAcompanhamento(PesquisaClienteConsultasPadraoContract pesquisa);

        /// <summary>
        /// Retorna um pager paginavel com a lista dos créditos referente ao pesquisa selecionado
        /// </summary>
        /// <param name="pesquisa"></param>
        /// <returns></returns>
        PageMessage<GalraRo.Entidades.Cliente.Credito> ConsultarCreditos(PesquisaClienteConsultasPadraoContract pesquisa);

        /// <summary>
        /// Returns a page of credit records for the customer search.
        /// </summary>
        PageMessage<GalraRo.Entidades.Cliente.FichaCrediario> ConsultarFichaCrediario(PesquisaClienteConsultasPadraoContract pesquisa);

        GalraRo.Entidades.Cliente.FichaFinanceira ConsultarFichaFinanceira(PesquisaClienteConsultasPadraoContract pesquisa);

        GalraRo.Entidades.Cliente.LimiteCredito ConsultarLimiteCredito(PesquisaClienteConsultasPadraoContract pesquisa);

        /// <summary>
        /// Lists every e-mail address registered for the customer code.
        /// </summary>
        IList<string> ListarEmails(int codigoCliente);

        /// <summary>
        /// Lists credit record items for a person type without a specific customer.
        /// </summary>
        IList<GalraRo.Entidades.Cliente.FichaCrediario> ListarItensFichaCrediario(TipoPessoa tipoPessoa);

        IList<GalraRo.Entidades.Cliente.FichaCrediario> ListarItensFichaCrediario(int codigoCliente, TipoPessoa tipoPessoa);

        IList<GalraRo.Entidades.Cliente.Segmento> ListarSegmentos();

        /// <summary>
        /// Retorna um pager paginavel com a lista de documentos quitados para o determinado cliente.
        /// </summary>
        /// <param name="filtro">Filtro definido na tela.</param>
        /// <returns></returns>
        PageMessage<DocumentosQuitadosContract> ListarDocumentosQuitados(ListarDocumentosQuitadosContract filtro);

        /// <summary>
        /// Retorna o valor total para old documentos quitados do cliente
        /// </summary>
        /// <param name="oidCliente">Id do cliente.</param>
        /// <returns></returns>
        decimal ObterValorTotalDocumentosQuitados(int oidCliente);

        GalraRo.Entidades.Cliente.Cliente Obter(int codigo);

        /// <summary>
        /// Looks up by customer code; Obter takes a code as well.
        /// </summary>
        GalraRo.Entidades.Cliente.Cliente ObterCliente(int codigoCliente);

        /// <summary>
        /// Indicators are loaded as customer entities.
        /// </summary>
        GalraRo.Entidades.Cliente.Cliente ObterIndicador(int codigoIndicador);

        /// <summary>
        /// Devolve uma pager de clientes paginável.
        /// </summary>
        /// <param name="pesquisa">Contrato com os dados da pesquisa.</param>
        /// <param name="codigoVendedor"></param>
        /// <returns></returns>
        PageMessage<GalraRo.Entidades.Cliente.Cliente> PesquisarClientes(PesquisaClienteContract pesquisa, string codigoVendedor = null);

        /// <summary>
        /// Returns a page of the customer's documents matching the search.
        /// </summary>
        PageMessage<GalraRo.Entidades.Cliente.Documento> PesquisarDocumentos(PesquisaClienteConsultasPadraoContract pesquisa);

        /// <summary>
        /// True when the customer has any related salesperson.
        /// </summary>
        bool PossuiVendedorRelacionado(int codigoCliente);

        /// <summary>
        /// True only when this specific salesperson is related to the customer.
        /// </summary>
        bool VendedorRelacionado(int codigoCliente, string codigoVendedor);

        /// <summary>
        /// Faz a consulta pelos ids dos creditos.
        /// </summary>
        /// <param name="oidCreditosSelecionados"></param>
        /// <returns></returns>
        IList<ContaReceber> ObterCreditosRelatorio(IList<int> oidCreditosSelecionados);

        /// <summary>
        /// verifica se o cpfCnpj ja foi utilizado em algum cliente do 1 grau
        /// </summary>
        /// <param name="cpfCnpj"></param>
        /// <returns></returns>
        bool CpfCnpjCadastrado(string cpfCnpj);

        /// <summary>
        /// Returns the customer code registered for this CPF or CNPJ.
        /// </summary>
        int ObterCodigoClientePorCpfCnpj(string cpfCnpj);
    }
}
