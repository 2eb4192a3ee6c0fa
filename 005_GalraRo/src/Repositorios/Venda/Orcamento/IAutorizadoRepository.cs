/*
 * Declares access to the people authorized on a quote, both as a filtered page and as one record.
 */
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Venda.Contratos.Orcamento.Autorizado;
using GalraRo.Core;
namespace GalraRo.Repositorios.Venda.Orcamento
{
    [ObjectMap("AutorizadoRepository")]
    [FenixWrapperDependent]
    public interface IAutorizadoRepository
    {
        PageMessage<Autorizado> Listar(Entidades.Venda.Orcamento.Orcamento orcamento, FiltrosListarAutorizadosContract filtros);

        Autorizado Obter(Entidades.Venda.Orcamento.Orcamento orcamento);
    }
}
