/*
 * Declares a lookup of the transport documents (ConhecimentoTransporte) linked to a quote number.
 */
using GalraRo.Data;
using GalraRo.Entidades.Transporte;
using GalraRo.Core;
using System.Collections.Generic;

namespace GalraRo.Repositorios.Transporte
{
    [ObjectMap("TransporteRepository")]
    public interface ITransporteRepository : IRepositoryBase<ConhecimentoTransporte>
    {
        IList<ConhecimentoTransporte> ListarConhecimentoTransportePorOrcamento(int numeroOrcamento);
    }
}
