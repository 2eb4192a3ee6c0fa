/*
 * Defines release-password access, fetching the SenhaLiberacao that matches a password string.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Comum;

namespace GalraRo.Repositorios.Comum
{
    [ObjectMap("SenhaLiberacaoRepository")]
    public interface ISenhaLiberacaoRepository : IRepositoryBase<SenhaLiberacao>
    {
        SenhaLiberacao ObterPorSenha(string senha);
    }
}
