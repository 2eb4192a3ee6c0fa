/*
 * Repository contract for load capacity. Each of its three queries takes the same
 * VerificarDisponibilidadeContract filters. They return the route's capacity as a contract, the
 * committed capacity as an int, and a list of upcoming dates for the route.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Contracts.CapacidadeCarga;
using GalraRo.Domain.Orcamento.Entities.CapacidadeCarga;
using GalraRo.Integracao.Contratos;
using System.Collections.Generic;

namespace GalraRo.Domain.Orcamento.Interfaces.Repositories.CapacidadeCarga
{
    [ObjectMap("CapacidadeCargaRepository")]
    public interface ICapacidadeCargaRepository : IRepositoryBase<Entities.CapacidadeCarga.CapacidadeCarga>
    {
        CapacidadeCargaDaRotaContract ObterCapacidadeCargaDaRota(VerificarDisponibilidadeContract filtros);

        int ObterCapacidadeComprometida(VerificarDisponibilidadeContract filtros);

        IList<System.DateTime> ObterProximasDatasCapacidadeCargaDaRota(VerificarDisponibilidadeContract filtros);
    }
}
