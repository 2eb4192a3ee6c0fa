/*
 * Declares a repository contract that returns Transportadora lists for an Orcamento, one general
 * and one for redespacho, both as unpaged IList results.
 */
using GalraRo.Core;
using GalraRo.Entidades.Transporte;
using GalraRo.Entidades.Venda.Orcamento;
using System.Collections.Generic;

namespace GalraRo.Repositorios.Venda.Orcamento
{
    [ObjectMap("TransportadoraOrcamentoRepository")]
    [FenixWrapperDependent]
    public interface ITransportadoraOrcamentoRepository
    {
        IList<Transportadora> Listar(Entidades.Venda.Orcamento.Orcamento orcamento);

        IList<Transportadora> ListarRedespacho(Entidades.Venda.Orcamento.Orcamento orcamento);
    }
}
