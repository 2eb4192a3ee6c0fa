/*
 * Declares a listing of all freight modalities with no filter.
 */
using GalraRo.Data;
using GalraRo.Entidades.Transporte;
using GalraRo.Core;
using System.Collections.Generic;
namespace GalraRo.Repositorios.Transporte
{
    [ObjectMap("ModalidadeFreteRepository")]
    public interface IModalidadeFreteRepository : IRepositoryBase<ModalidadeFrete>
    {
        IList<ModalidadeFrete> ListarModalidadesFrete();
    }
}
