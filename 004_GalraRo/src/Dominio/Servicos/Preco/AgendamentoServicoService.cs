/*
 * Exposes, as a per-call WCF service, the lookup of scheduling records for an optional service
 * type id, passing it straight to the repository and wrapping either the list or any failure in a
 * ResponseMuDto envelope instead of letting exceptions reach the caller.
 */
using System;
using GalraRo.Application.Orcamento.Interfaces.AgendamentoServico;
using GalraRo.Domain.Orcamento.Contracts;
using GalraRo.Domain.Orcamento.Contracts.AgendamentoServico;
using GalraRo.Domain.Orcamento.Entities.AgendamentoServico;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.AgendamentoServico;
using GalraRo.Spring.Data;

namespace GalraRo.Dominio.Servicos.Preco
{
    [System.ServiceModel.ServiceBehavior(AddressFilterMode = System.ServiceModel.AddressFilterMode.Any, InstanceContextMode = System.ServiceModel.InstanceContextMode.PerCall)]
    public class AgendamentoServicoService : IAgendamentoServicoService
    {
        public ResponseMuDto<System.Collections.Generic.IList<AgendamentoServicoContract>> ObterAgendamentoServico(System.Nullable<int> idTipoServico)
        {
            var response = new ResponseMuDto<System.Collections.Generic.IList<AgendamentoServicoContract>>();

            try
            {
                var list = DomainBaseRepository<AgendamentoServico, IAgendamentoServicoRepository>
                            .Repository.Obter(idTipoServico);

                // A null list is turned into an exception so it ends in the catch block as an
                // error; an empty list is not null and is still returned as a success.
                if (list == null)
                    throw new Exception("Nenhum registro encontrado");

                response.Data = list;
                response.Error = null;
                response.HasError = false;
            }
            catch (Exception exception)
            {
                // Every exception, including the one raised for a null list, is reduced to its
                // message in Error.UserMessage and Data is cleared, so callers must check HasError
                // before reading Data.
                response.Data = null;
                response.HasError = true;
                response.Error = new Error { UserMessage = exception.Message };
            }

            return response;
        }
    }
}
