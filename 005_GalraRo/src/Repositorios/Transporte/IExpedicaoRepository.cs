/*
 * Declares a check on an outgoing invoice order number before an e-commerce delivery record is
 * removed.
 */
using GalraRo.Data;
using GalraRo.Entidades.Transporte;
using GalraRo.Core;
namespace GalraRo.Repositorios.Transporte
{
    [ObjectMap("ExpedicaoRepository")]
    public interface IExpedicaoRepository : IRepositoryBase<Expedicao>
    {
        bool VerificarParaExclusaoRegistroEntregaVtexCook(int numOrdemNotaSaida);
    }
}
