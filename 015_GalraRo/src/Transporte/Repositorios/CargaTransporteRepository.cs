/*
 * Declares the CargaTransporte repository with no members of its own, so all its behaviour comes
 * from RepositoryBase.
 */
using GalraRo.Data;
using GalraRo.Entidades.Transporte;
using GalraRo.Repositorios.Transporte;
using GalraRo.Spring.Data.NHibernate;

namespace GalraRo.Transporte.Repositorios
{
    public class CargaTransporteRepository : RepositoryBase<CargaTransporte>, ICargaTransporteRepository
    {
    }
}
