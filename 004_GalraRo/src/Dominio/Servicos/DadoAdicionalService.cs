/*
 * Looks up additional-data types by name and maps them to contracts, as a per-call WCF service.
 * Unlike AditivoService it reports bad input by throwing, and it passes a null repository result
 * straight through as null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;

using GalraRo.Comum.Contratos;
using GalraRo.Comum.Servicos;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Domain.Orcamento.Contracts.Comum;
using GalraRo.Spring.Data;

using DadoAdicionalRepository = GalraRo.Spring.Data.DomainBaseRepository<GalraRo.Entidades.Comum.DadoAdicional, GalraRo.Repositorios.Comum.IDadoAdicionalRepository>;

namespace GalraRo.Dominio.Servicos
{
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class DadoAdicionalService : IDadoAdicionalService
    {
        #region ListarDadoAdicionalPorNome
        public IList<DadoAdicionalContract> ListarPorNome(string nome)
        {
            // Null or empty names throw a ServiceLayerException before the repository is touched.
            if (String.IsNullOrEmpty(nome))
                throw new Core.Exceptions.ServiceLayerException("O parâmetro (nome) não pode ser vazio.");

            var result = DadoAdicionalRepository.Repository.ListarPorNome(nome);

            // A null result from the repository reaches the caller as null; otherwise each entity
            // is mapped to a DadoAdicionalContract.
            return result != null ? result.TransformList<DadoAdicionalContract>() : null;
        }
        #endregion
    }
}
