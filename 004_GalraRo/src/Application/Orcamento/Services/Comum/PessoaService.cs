/*
 * Looks up salespeople by name through the Pessoa repository and maps the resulting entities to
 * PessoaContract, with a new service instance for each call.
 */
using GalraRo.Comum.Contratos;
using GalraRo.Comum.Servicos;
using GalraRo.Core;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;
using System.Collections.Generic;
using System.ServiceModel;

namespace GalraRo.Application.Orcamento.Services.Comum
{
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class PessoaService : IPessoaService
    {
        public IList<PessoaContract> ListarVendedoresPorNome(string nome)
        {
            IList<Pessoa> retorno = DomainBaseRepository<Pessoa, IPessoaRepository>.Repository.ListarVendedoresPorNome(nome);
            // The null-conditional returns null, not an empty list, when the repository returns
            // null.
            return retorno?.TransformList<PessoaContract>();
        }
    }
}
