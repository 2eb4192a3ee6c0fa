/*
 * WCF service that records the routing integration status of each carrier, keyed by carrier code.
 * Gravar validates the contract and checks that the carrier exists. It then creates or updates the
 * control row and always appends a history row that copies the status, observation and DataStatus
 * just saved. Both rows take their time from the database clock, read once per call.
 */
namespace GalraRo.Integracao.Servicos
{
    using GalraRo.Domain.Orcamento.Entities.Integracao;
    using GalraRo.Domain.Orcamento.Entities.Transporte;
    using GalraRo.Domain.Orcamento.Interfaces.Repositories.Fiscal.NotaFiscal.Saida;
    using System;
    using System.ServiceModel;
    using Comum;
    using Domain.Orcamento.Contracts.Integracao;
    using System.Linq;
    using System.Data;
    using global::Spring.Transaction.Interceptor;
    using System.ServiceModel.Activation;

    /// <summary>
    /// Each call gets its own instance, and messages are accepted whatever address they carry.
    /// </summary>
    [ServiceBehavior(AddressFilterMode =AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class ControleRoteirizadorTransportadoraService : IControleRoteirizadorTransportadoraService
    {
        /// <summary>
        /// The control row and its history row are written in one Spring-managed transaction at
        /// ReadUncommitted isolation.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted)]
        public bool Gravar(ControleRoteirizadorTransportadoraContract controleRoteirizadorTransportadoraContract)
        {
            Validar(controleRoteirizadorTransportadoraContract);

            DateTime agora = ControleRoteirizadorTransportadora.Repository.ObterDataHoraBancoDeDados();

            // The control row is found by carrier code. When none exists, a new one is built with
            // that code and CriadoEm set.
            ControleRoteirizadorTransportadora controleRoteirizadorTransportadora = ControleRoteirizadorTransportadora.Repository.ObterPorCodigoTransportadora(controleRoteirizadorTransportadoraContract);
            if (controleRoteirizadorTransportadora == null)
            {
                controleRoteirizadorTransportadora = new ControleRoteirizadorTransportadora();
                controleRoteirizadorTransportadora.CodigoTransportadora = controleRoteirizadorTransportadoraContract.CodigoTransportadora;
                controleRoteirizadorTransportadora.CriadoEm = agora;
            }
            // OidStatus, Observacao and DataStatus are overwritten on every call. DataStatus is
            // set from agora even when the status is unchanged.
            controleRoteirizadorTransportadora.OidStatus = controleRoteirizadorTransportadoraContract.OidStatus;
            controleRoteirizadorTransportadora.Observacao = controleRoteirizadorTransportadoraContract.Observacao;
            controleRoteirizadorTransportadora.DataStatus = agora;
            controleRoteirizadorTransportadora.SaveOrUpdate();

            // The history row copies its values from the saved control row, so it matches what was
            // just stored.
            ControleRoteirizadorTransportadoraHistorico controleRoteirizadorTransportadoraHistorico = new ControleRoteirizadorTransportadoraHistorico()
            {
                ControleRoteirizadorTransportadora = controleRoteirizadorTransportadora,
                OidStatus = controleRoteirizadorTransportadora.OidStatus,
                DataStatus = controleRoteirizadorTransportadora.DataStatus,
                Observacao = controleRoteirizadorTransportadora.Observacao,
            };
            controleRoteirizadorTransportadoraHistorico.SaveOrUpdate();

            return true;
        }

        /// <summary>
        /// Throws on the first failed rule: missing contract, an OidStatus not defined in
        /// SituacaoIntegracaoSistema, an empty carrier code or observation, or a carrier code not
        /// found in the carrier repository.
        /// </summary>
        private bool Validar(ControleRoteirizadorTransportadoraContract controleRoteirizadorTransportadoraContract)
        {
            if (controleRoteirizadorTransportadoraContract == null) throw new ArgumentNullException("Contrato não informado.");
            if (!Enum.IsDefined(typeof(SituacaoIntegracaoSistema), controleRoteirizadorTransportadoraContract.OidStatus)) throw new ArgumentException("Oid status não informado ou inválido.");
            if (string.IsNullOrEmpty(controleRoteirizadorTransportadoraContract.CodigoTransportadora)) throw new ArgumentException("Código da Transportadora não informado. Não pode ser vazio.");
            if (string.IsNullOrEmpty(controleRoteirizadorTransportadoraContract.Observacao)) throw new ArgumentException("Observação não informada! Não pode ser vazio.");

            var transportadora = TransportadoraNH.Repository.ObterPorCodigo(controleRoteirizadorTransportadoraContract.CodigoTransportadora);
            if (transportadora == null) throw new ArgumentException($"Transportadora não encontrada para o código informado ({controleRoteirizadorTransportadoraContract.CodigoTransportadora}).");

            return true;
        }


    }
}
