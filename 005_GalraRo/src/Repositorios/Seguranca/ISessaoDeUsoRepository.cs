/*
 * Declares counts of usage sessions: how many are active and which one is current for a
 * workstation.
 */
using GalraRo.Data;
using GalraRo.Entidades.Seguranca;
using GalraRo.Core;
namespace GalraRo.Repositorios.Seguranca
{
    [ObjectMap("SessaoDeUsoRepository")]
    public interface ISessaoDeUsoRepository : IRepositoryBase<SessaoDeUso>
    {
        int ObterQuantidadeSessoesAtivas();
        /// <summary>
        /// Takes the workstation name and returns an int.
        /// </summary>
        int ObterSessaoUsoCorrente(string nomeEstacao);
    }
}
