/*
 * Validates an order-integration log contract, builds a MuLogIntegracaoPedido entity from it and
 * persists it, reporting the outcome as a Result<bool>. Each failed check throws. The single catch
 * turns any exception, from validation or from persistence, into HasError with the exception
 * message, so no exception reaches the caller.
 */
using GalraRo.Comum.Servicos;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Domain.Orcamento.Contracts.Comum;
using GalraRo.Domain.Orcamento.Entities.Comum;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Comum;
using GalraRo.Integracao;
using GalraRo.Spring.Data;
using GalraRo.Web;
using System;
using System.ServiceModel;


namespace GalraRo.Application.Orcamento.Services.Comum
{
    /// <summary>
    /// PerCall gives each service call its own instance, so no state is kept between calls;
    /// AddressFilterMode.Any accepts messages whatever their To address is.
    /// </summary>
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class MuLogIntegracaoPedidoService : IMuLogIntegracaoPedidoService
    {
        public Result<bool> Salvar(MuLogIntegracaoPedidoContract contract)
        {
            try
            {
                if (contract == null)
                    throw new ArgumentNullException("Contrato de dados MuLogIntegracaoPedidoContract não pode ser vazio.");

                // The platform must be a defined PlataformaIntegradorECommerce value; this check
                // runs first, so an unknown platform is reported before any other field is looked
                // at.
                if (!Enum.IsDefined(typeof(PlataformaIntegradorECommerce), contract.OidPlataforma))
                    throw new ServiceLayerException($"Plataforma de integração ecommerce inexistente, desativada ou não integra produtos via API para o OidPlataforma [{contract.OidPlataforma}] informado.");

                if (string.IsNullOrEmpty(contract.NumeroPedidoIntegrador))
                    throw new ServiceLayerException("Valor da propriedade 'NumeroPedidoECommerce' inválido. Não pode ser vazio.");

                // The ERP order number must be above 7; for example 7 is rejected and 8 passes.
                if (contract.NumeroPedidoErp <= 7)
                    throw new ServiceLayerException("Valor da propriedade 'NumeroPedido' inválido. Não pode ser vazio e deve ser maior que 7.");

                // This runs after the enum check, so it only rejects values at or below zero that
                // the enum itself defines.
                if (contract.OidPlataforma <= 0)
                    throw new ServiceLayerException("Valor da propriedade 'OidPlataforma' inválido. Não pode ser vazio e deve ser maior que 0.");

                if (string.IsNullOrEmpty(contract.Operacao))
                    throw new ServiceLayerException("Valor da propriedade 'Operacao' inválido. Não pode ser vazio.");

                if (string.IsNullOrEmpty(contract.Status))
                    throw new ServiceLayerException("Valor da propriedade 'Status' inválido. Não pode ser vazio.");

                if (string.IsNullOrEmpty(contract.Estacao))
                    throw new ServiceLayerException("Valor da propriedade 'Estacao' inválido. Não pode ser vazio.");

                // The timestamp comes from the repository call ObterDataHoraBancoDeDados, not from
                // the local clock; UsuarioWS is copied without any check and may be empty.
                MuLogIntegracaoPedido muLogIntegracaoPedido = new()
                {
                    NumeroPedidoECommerce = contract.NumeroPedidoIntegrador,
                    NumeroPedido = contract.NumeroPedidoErp,
                    Data = DomainBaseRepository<MuLogIntegracaoPedido, IMuLogIntegracaoPedidoRepository>.Repository.ObterDataHoraBancoDeDados(),
                    OidPlataforma = contract.OidPlataforma,
                    Operacao = contract.Operacao,
                    Status = contract.Status,
                    Estacao = contract.Estacao,
                    UsuarioWS = contract.UsuarioWS,
                };
                // SaveOrUpdate persists the entity; if it throws, the catch below returns the
                // error instead of true.
                muLogIntegracaoPedido.SaveOrUpdate();

                return new Result<bool> { HasError = false, Data = true, Error = null };
            }
            catch (Exception ex)
            {
                // Data keeps its default of false on error, so callers must test HasError rather
                // than Data alone.
                return new Result<bool> { HasError = true, Error = new Error { UserMessage = ex.Message } };
            }
        }
    }
}
