/*
 * Keeps the log of product integrations with e-commerce platforms: it records new entries, updates
 * the protocol status of an existing entry, and pages through entries whose protocol is still
 * pending. Each method first validates its input against the PlataformaIntegradorECommerce,
 * ObjetoIntegracaoECommerce, OperacaoIntegracaoECommerce and StatusProtocoloIntegracaoECommerce
 * enums. It then reads MuLogIntegracaoSite through its repository, or writes it through the
 * entity's own SaveOrUpdate. In every method, any exception from validation or persistence is
 * caught and returned as a Result with HasError set and the exception message as UserMessage, so
 * callers must check HasError instead of catching faults.
 */
using GalraRo.Comum;
using GalraRo.Comum.Servicos;
using GalraRo.Core.Exceptions;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts.Comum;
using GalraRo.Entidades.Comum;
using GalraRo.Integracao;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;
using GalraRo.Web;

using Spring.Transaction;
using Spring.Transaction.Interceptor;

using System;
using System.Linq;
using System.ServiceModel;

namespace GalraRo.Dominio.Servicos
{
    /// <summary>
	/// Serviço 'MuLogIntegracaoSiteService'.<br />
    /// </summary>
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class MuLogIntegracaoSiteService : IMuLogIntegracaoSiteService
    {
        /// <summary>
        /// Atualiza o status do protocolo informado no log de integração site/ecommerce para consistência dos protocolos pendentes caso o MU Integração ECommerce não consiga atualizar o status do protocolo.
        /// Parametros/Regras: Informar o <param name="contract"/>. Valida regras do contrato MuLogIntegracaoSiteUpdateContract.
        /// <remarks> Serviço da camada de negócios (Business Logic Layer).</remarks>
        /// </summary>
        /// <param name="contract">Contrato de dados do <see cref="MuLogIntegracaoSiteUpdateContract" />.</param>
        /// <returns><see cref="Result{T}"/>.</returns>
        public Result<string> AtualizarStatusProtocolo(MuLogIntegracaoSiteUpdateContract contract)
        {
            // The validation throws below are deliberate: the catch at the end turns each of them
            // into an error Result carrying its message.
            try
            {
                #region PreValidacaoDTO

                if (contract == null)
                    throw new ArgumentNullException("Contrato de dados MuLogIntegracaoSiteUpdateContract não pode ser vazio.");

                // Zero is treated as a missing Id and rejected before any lookup.
                if (contract.Id == 0)
                    throw new ServiceLayerException("Valor da propriedade 'Id' inválido. Não pode ser vazio e deve ser maior que 0.");              

                // Enum.IsDefined checks the value against the members defined in the enum, so a
                // platform code outside them is rejected before any database access.
                if (!Enum.IsDefined(typeof(PlataformaIntegradorECommerce), contract.OidPlataforma))
                    throw new ServiceLayerException($"Plataforma de integração ecommerce inexistente, desativada ou não integra produtos via API para o OidPlataforma [{contract.OidPlataforma}] informado.");

                // Null and empty protocols are both rejected, because the stored protocol must be
                // matched against a real value further down.
                if (String.IsNullOrEmpty(contract.Protocolo))
                    throw new ServiceLayerException("Valor da propriedade 'Protocolo' inválido. Não pode ser vazio.");

                // The requested status must be one the StatusProtocoloIntegracaoECommerce enum
                // defines; anything else is refused before the log is loaded.
                if (!Enum.IsDefined(typeof(StatusProtocoloIntegracaoECommerce), contract.StatusProtocolo))
                    throw new ServiceLayerException($"StatusProtocolo de integração ecommerce não definida para o StatusProtocolo [{contract.StatusProtocolo}] informado.");

                #endregion PreValidacaoDTO

                #region ExecucaoNegocio

                // Loads the existing log by Id. The update goes ahead only when that log exists
                // and both its platform and its protocol match the request, so knowing the Id
                // alone is not enough to change an entry's status.
                MuLogIntegracaoSite muLogIntegracaoSite = DomainBaseRepository<MuLogIntegracaoSite, IMuLogIntegracaoSiteRepository>.Repository.Get(contract.Id);

                if (muLogIntegracaoSite == null)
                    throw new ServiceLayerException($"Log de integração ecommerce não encontrado para o ID [{contract.Id}] informado.");

                if (muLogIntegracaoSite.OidPlataforma != contract.OidPlataforma)
                    throw new ServiceLayerException($"OidPlataforma do log de integração ecommerce [{muLogIntegracaoSite.OidPlataforma}] difere do OidPlataforma [{contract.OidPlataforma}] informado.");

                // An entry stored without a protocol can never be updated here, because an empty
                // stored Protocolo fails this check. string.Equals compares ordinally and is
                // case-sensitive, so "ABC" does not match "abc".
                if (String.IsNullOrEmpty(muLogIntegracaoSite.Protocolo) || !muLogIntegracaoSite.Protocolo.Equals(contract.Protocolo))
                    throw new ServiceLayerException($"Protocolo do log de integração ecommerce [{muLogIntegracaoSite.Protocolo}] difere do Protocolo [{contract.Protocolo}] informado.");

                // Only StatusProtocolo changes; every other field of the loaded log keeps its
                // stored value.
                muLogIntegracaoSite.StatusProtocolo = contract.StatusProtocolo;

                // Persists the change through the entity itself; a failure here comes back as an
                // error Result, just like a validation error.
                muLogIntegracaoSite.SaveOrUpdate();
                
                #endregion ExecucaoNegocio

                // The success data is a fixed confirmation text, not the updated entity.
                return new Result<string>() { HasError = false, Data = $"Status Protocolo MU Log Integração E-Commerce Atualizado com Sucesso!" };
            }
            catch (Exception ex)
            {
                return new Result<string>() { HasError = true, Error = new Error() { UserMessage = ex.Message } };
            }
        }

        /// <summary>
        /// Obtém o log de integração site/ecommerce com protocolo pendente para reconsulta da situação do protocolo.
        /// <remarks> Serviço da camada de negócios (Business Logic Layer).</remarks>
        /// </summary>
        /// <param name="filtros">Contrato de dados do <see cref="FiltroMuLogIntegracaoSiteContract" />.</param>
        /// <returns><see cref="Result{T}"/>.</returns>
        public Result<PageMessage<MuLogIntegracaoSite>> ObterLogsIntegracaoComProtocoloPendente(FiltroMuLogIntegracaoSiteContract filtros)
        {
            try
            {
                #region PreValidacaoDTO

                // Paging defaults: a null filter becomes page 1 with a page size of 10. In a
                // supplied filter, each zero field is replaced on its own, so TamanhoPagina 0 with
                // NumeroPagina 3 becomes 10 and 3. The caller's filter object is changed in place.
                if (filtros == null)
                    filtros = new FiltroMuLogIntegracaoSiteContract { TamanhoPagina = 10, NumeroPagina = 1 };
                else
                {
                    if (filtros.TamanhoPagina == 0)
                        filtros.TamanhoPagina = 10;
                    if (filtros.NumeroPagina == 0)
                        filtros.NumeroPagina = 1;
                }

                // A platform filter of zero or less skips validation; only a positive value must
                // be a defined platform.
                if (filtros.OidPlataforma > 0)
                    if (!Enum.IsDefined(typeof(PlataformaIntegradorECommerce), filtros.OidPlataforma))
                        throw new ServiceLayerException($"Plataforma de integração ecommerce inexistente, desativada ou não integra produtos via API para o fitro OidPlataforma [{filtros.OidPlataforma}] informado.");

                // Objeto is a string, so Enum.IsDefined matches it exactly, case included, against
                // member names; a null or empty Objeto is not validated.
                if (!String.IsNullOrEmpty(filtros.Objeto))
                    if (!Enum.IsDefined(typeof(ObjetoIntegracaoECommerce), filtros.Objeto))
                        throw new ServiceLayerException($"Objeto de integração ecommerce não definida para o filtro Objeto [{filtros.Objeto}] informado.");

                #endregion PreValidacaoDTO

                #region ExecucaoNegocio

                // The repository selects the pending protocols and builds the page; the page of
                // entities is returned as it is, not mapped to a contract.
                return new Result<PageMessage<MuLogIntegracaoSite>>() { HasError = false, Data = DomainBaseRepository<MuLogIntegracaoSite, IMuLogIntegracaoSiteRepository>.Repository.ObterLogsIntegracaoComProtocoloPendente(filtros) };

                #endregion ExecucaoNegocio
            }
            catch (Exception ex)
            {
                return new Result<PageMessage<MuLogIntegracaoSite>>() { HasError = true, Error = new Error() { UserMessage = ex.Message } };
            }
        }


        /// <summary>
        /// Gravar log de integração site/ecommerce para garantir requisitos legais e disponibilização de dados para posteriormente consultar a situação de determinado protocolo.
        /// Parametros/Regras: Informar o <param name="contract"/>. Valida regras do contrato MuLogIntegracaoSiteContract.
        /// <remarks> Serviço da camada de negócios (Business Logic Layer).</remarks>
        /// </summary>
        /// <param name="contract">Contrato de dados do <see cref="MuLogIntegracaoSiteContract" />.</param>
        /// <returns><see cref="Result{T}"/>.</returns>
        public Result<string> Salvar(MuLogIntegracaoSiteContract contract)
        {
            try
            {
                #region PreValidacaoDTO

                // The checks run in a fixed order and stop at the first failure, so only one
                // message is returned even when several fields are invalid.
                if (contract == null)
                    throw new ArgumentNullException("Contrato de dados MuLogIntegracaoSiteContract não pode ser vazio.");

                if (!Enum.IsDefined(typeof(PlataformaIntegradorECommerce), contract.OidPlataforma))
                    throw new ServiceLayerException($"Plataforma de integração ecommerce inexistente, desativada ou não integra produtos via API para o OidPlataforma [{contract.OidPlataforma}] informado.");

                if (String.IsNullOrEmpty(contract.CodigoProdutoIntegrador))
                    throw new ServiceLayerException("Valor da propriedade 'CodigoProdutoIntegrador' inválido. Não pode ser vazio.");

                if (String.IsNullOrEmpty(contract.Objeto))
                    throw new ServiceLayerException("Valor da propriedade 'Objeto' inválido. Não pode ser vazio.");
                // Objeto must be non-empty and must also be the exact name of an
                // ObjetoIntegracaoECommerce member.
                if (!Enum.IsDefined(typeof(ObjetoIntegracaoECommerce), contract.Objeto))
                    throw new ServiceLayerException($"Objeto de integração ecommerce não definida para o Objeto [{contract.Objeto}] informado.");

                if (String.IsNullOrEmpty(contract.Codigo))
                    throw new ServiceLayerException("Valor da propriedade 'Codigo' inválido. Não pode ser vazio.");

                if (String.IsNullOrEmpty(contract.Operacao))
                    throw new ServiceLayerException("Valor da propriedade 'Operacao' inválido. Não pode ser vazio.");
                else
                {
                    if (!Enum.Parse(typeof(OperacaoIntegracaoECommerce), contract.Operacao).Equals(OperacaoIntegracaoECommerce.A) && !Enum.Parse(typeof(OperacaoIntegracaoECommerce), contract.Operacao).Equals(OperacaoIntegracaoECommerce.I))
                        throw new ServiceLayerException($"Valor informado [{contract.Operacao}] para a propriedade 'Operacao' inválido. Valores permitidos: [A, I].");
                }

                // The workstation name is required; UsuarioWS, by contrast, is copied to the entry
                // without any check.
                if (String.IsNullOrEmpty(contract.Estacao))
                    throw new ServiceLayerException("Valor da propriedade 'Estacao' inválido. Não pode ser vazio.");

                // Protocolo is optional. When it is given, it must come with a StatusProtocolo
                // that is a defined StatusProtocoloIntegracaoECommerce name. Without a protocol,
                // StatusProtocolo is not checked and is stored as sent.
                if (!String.IsNullOrEmpty(contract.Protocolo))
                {
                    if (String.IsNullOrEmpty(contract.StatusProtocolo))
                        throw new ServiceLayerException($"Valor da propriedade 'StatusProtocolo' inválido. Não pode ser vazio se um protocolo foi informado ({contract.Protocolo}).");

                    if (!Enum.IsDefined(typeof(StatusProtocoloIntegracaoECommerce), contract.StatusProtocolo))
                        throw new ServiceLayerException($"StatusProtocolo de integração ecommerce não definida para o StatusProtocolo [{contract.StatusProtocolo}] informado.");
                }

                #endregion PreValidacaoDTO

                #region ExecucaoNegocio

                // A new entry is always created, never merged with an earlier log for the same
                // product. IntegradoEm takes the server's local time from DateTime.Now, not a
                // value from the caller, and Observacao is copied without validation.
                MuLogIntegracaoSite muLogIntegracaoSite = new MuLogIntegracaoSite()
                {
                    Codigo = contract.Codigo,
                    Objeto = contract.Objeto,
                    Operacao = contract.Operacao,
                    OidPlataforma = contract.OidPlataforma,
                    IntegradoEm = DateTime.Now,
                    Estacao = contract.Estacao,
                    UsuarioWS = contract.UsuarioWS,
                    Protocolo = contract.Protocolo,
                    StatusProtocolo = contract.StatusProtocolo,
                    CodigoProdutoIntegrador = contract.CodigoProdutoIntegrador,
                    Observacao = contract.Observacao
                };

                // The new entity persists itself; a failure here comes back as an error Result
                // with the exception's message.
                muLogIntegracaoSite.SaveOrUpdate();

                #endregion ExecucaoNegocio

                // The success data is a fixed confirmation text; the caller gets no Id or other
                // detail of the stored entry.
                return new Result<string>() { HasError = false, Data = $"MU Log Integração E-Commerce Gravado com Sucesso!" };
            }
            catch (Exception ex)
            {
                return new Result<string>() { HasError = true, Error = new Error() { UserMessage = ex.Message } };
            }
        }
    }
}
