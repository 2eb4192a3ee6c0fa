/*
 * Defines person-address access, returning one person's addresses filtered by a set of
 * classification ints; somenteLeitura defaults to true.
 */
using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Comum;

namespace GalraRo.Repositorios.Comum
{
    [ObjectMap("EnderecoPessoaRepository")]
    public interface IEnderecoPessoaRepository : IRepositoryBase<EnderecoPessoa>
    {
        IList<EnderecoPessoa> Obter(int oidPessoa, IEnumerable<int> classificacoes, bool somenteLeitura = true);
    }
}
