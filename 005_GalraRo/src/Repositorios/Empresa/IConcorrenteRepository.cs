/*
 * Declares competitor lookups: the full list, one by name and one by int code; it extends no base
 * repository.
 */
using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Empresa;

namespace GalraRo.Repositorios.Empresa
{
    [ObjectMap("ConcorrenteRepository")]
    public interface IConcorrenteRepository
    {
        IList<Concorrente> ListarConcorrentes();
        Concorrente ObterConcorrentePorNome(string nomeConcorrente);
        Concorrente Obter(int codigoConcorrente);
    }
}
