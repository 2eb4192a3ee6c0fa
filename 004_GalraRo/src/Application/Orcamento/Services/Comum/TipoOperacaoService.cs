/*
 * A per-call WCF service that forwards operation-type queries to the TipoOperacao repository.
 * Entity results are mapped to contracts with Transform or TransformList, and a null repository
 * result comes back as null instead of an error.
 */
using GalraRo.Comum.Contratos;
using GalraRo.Comum.Servicos;
using GalraRo.Core;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts.Comum;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;
using System.Collections.Generic;
using System.ServiceModel;

namespace GalraRo.Application.Orcamento.Services.Comum
{
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class TipoOperacaoService : ITipoOperacaoService
    {
        public PageMessage<TipoOperacaoContract> Listar(FiltroTpOContract filtro)
        {
            var pagemessage = DomainBaseRepository<TipoOperacao, ITipoOperacaoRepository>.Repository.Listar(filtro);

            return pagemessage?.Transform<PageMessage<TipoOperacaoContract>>();
        }

        public IList<TipoOperacaoContract> ListarPorAtributo(string atributo)
        {
            // A null or empty attribute returns null without querying the repository.
            if (string.IsNullOrEmpty(atributo))
                return null;

            var tiposOperacao = DomainBaseRepository<TipoOperacao, ITipoOperacaoRepository>.Repository.ListarPorAtributo(atributo);

            return tiposOperacao?.TransformList<TipoOperacaoContract>();
        }

        public string ObterIntegracao(int oidTPO, int oidTPOIntegracao)
        {
            // The repository's string is returned unchanged.
            return DomainBaseRepository<TipoOperacao, ITipoOperacaoRepository>.Repository.ObterIntegracao(oidTPO, oidTPOIntegracao);
        }
    }
}
