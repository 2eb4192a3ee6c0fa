/*
 * Stores one error record sent by a caller, as a per-call WCF service. Criar checks the required
 * text fields and the date in a fixed order and throws on the first one missing. It then copies
 * the contract into a new ElmahError with a freshly generated Guid, lets the entity build its XML
 * detail from Detalhamento, saves it, and returns the new Guid.
 */
using System;
using System.Data;
using System.ServiceModel;

using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Entidades.Comum;
using GalraRo.Domain.Orcamento.Contracts.Comum;
using GalraRo.Comum.Contratos;
using GalraRo.Comum.Servicos;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;

using Spring.Transaction.Interceptor;

using ElmahErrorRepository = GalraRo.Spring.Data.DomainBaseRepository<GalraRo.Entidades.Comum.ElmahError, GalraRo.Repositorios.Comum.IElmahErrorRepository>;

namespace GalraRo.Dominio.Servicos
{
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class ElmahErrorService : IElmahErrorService
    {
        #region Criar
        /// <summary>
        /// The checks run before the save, so a rejected record throws before anything is written.
        /// </summary>
        [TransactionAttribute(IsolationLevel.ReadUncommitted)]
        Guid IElmahErrorService.Criar(ElmahErrorContract elmahError)
        {
            #region Validações

            // The checks run in this order and the first failure throws, so a record missing both
            // Aplicacao and Mensagem reports only Aplicacao.
            if (string.IsNullOrEmpty(elmahError.Aplicacao))
            {
                throw new ServiceLayerException("Aplicação não informada. Não pode ser vazio.");
            }

            if (string.IsNullOrEmpty(elmahError.Servidor))
            {
                throw new ServiceLayerException("Servidor não informado. Não pode ser vazio.");
            }

            if (string.IsNullOrEmpty(elmahError.Tipo))
            {
                throw new ServiceLayerException("Tipo não informado. Não pode ser vazio.");
            }

            if (string.IsNullOrEmpty(elmahError.Origem))
            {
                throw new ServiceLayerException("Origem não informada. Não pode ser vazio.");
            }

            if (string.IsNullOrEmpty(elmahError.Mensagem))
            {
                throw new ServiceLayerException("Mensagem não informada. Não pode ser vazio.");
            }

            // This is the last check; Status, Usuario and Detalhamento are never validated.
            if (elmahError.ValorDataHora == null)
            {
                throw new ServiceLayerException("Data e Hora não informada. Não pode ser vazio.");
            }

            #endregion

            // The Id is always a new Guid generated here, so every call creates a new record and
            // never updates an existing one.
            ElmahError elmahErrorNovo = new ElmahError
            {
                Id = Guid.NewGuid(),
                Aplicacao = elmahError.Aplicacao,
                Servidor = elmahError.Servidor,
                Tipo = elmahError.Tipo,
                Origem = elmahError.Origem,
                Mensagem = elmahError.Mensagem,
                Status = elmahError.Status,
                ValorDataHora = elmahError.ValorDataHora,
                Usuario = elmahError.Usuario
            };

            // The detail text is handed to the entity, which builds its XML form before the save
            // so the stored record includes it.
            elmahErrorNovo.MontarXmlElmahErrorEndPoint(elmahError.Detalhamento);

            ElmahErrorRepository.Repository.SaveOrUpdate(elmahErrorNovo);

            // The caller gets back the Guid generated above, as the only handle to the saved
            // record.
            return elmahErrorNovo.Id;
        }
        #endregion
    }
}
