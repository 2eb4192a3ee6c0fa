/*
 * Declares the rules contract that builds a route's load capacity from availability-check filters.
 */
using GalraRo.Domain.Orcamento.Contracts.CapacidadeCarga;
using GalraRo.Integracao.Contratos;

namespace GalraRo.Domain.Orcamento.Interfaces.Rules.CapacidadeCarga
{
    public interface ICapacidadeCargaRules
    {
        CapacidadeCargaDaRotaContract ObterCapacidadeCargaDaRota(VerificarDisponibilidadeContract filtros);
    }
}
