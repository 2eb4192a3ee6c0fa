/*
 * Defines address lookups for pre-registered neighbourhoods, address classifications and an
 * address by CEP string; unlike most of these interfaces it does not extend IRepositoryBase.
 */
using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Entidades.Comum;

namespace GalraRo.Repositorios.Comum
{
    [ObjectMap("EnderecoRepository")]
    [FenixWrapperDependent]
    public interface IEnderecoRepository
    {
        /// <summary>
        /// bairro defaults to null.
        /// </summary>
        IList<Bairro> ListarBairrosPreCadastrados(string bairro = null);
        IList<ClassificacaoEndereco> ListarClassificacoes();
        Endereco ObterEnderecoPorCep(string cep);
    }
}
