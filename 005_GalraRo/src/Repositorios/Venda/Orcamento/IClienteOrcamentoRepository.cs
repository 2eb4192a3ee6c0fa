/*
 * Declares client access in the context of a quote. It extends both IClienteRepository and
 * IRepositoryBase of Cliente, and adds a paged query of open quotes plus two lookups that take a
 * whole Orcamento: the client of the quote and the destination branch as a Cliente.
 */
using GalraRo.Data;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Cliente;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Repositorios.Cliente;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Core;

namespace GalraRo.Repositorios.Venda.Orcamento
{
    [ObjectMap("ClienteOrcamentoRepository")]
    [FenixWrapperDependent]
    public interface IClienteOrcamentoRepository : IClienteRepository, IRepositoryBase<Entidades.Cliente.Cliente>
    {
        PageMessage<OrcamentoAberto> ConsultarOrcamentosEmAberto(PesquisaOrcamentoAbertoContract pesquisa);

        Entidades.Cliente.Cliente Obter(Entidades.Venda.Orcamento.Orcamento orcamento);
        /// <summary>
        /// Returns the destination branch as a Cliente entity taken from the quote.
        /// </summary>
        Entidades.Cliente.Cliente ObterFilialDestino(Entidades.Venda.Orcamento.Orcamento orcamento);
    }
}
