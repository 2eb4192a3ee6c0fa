/*
 * WCF service that records how each outgoing invoice item moves through an external routing
 * integration, keeping one control row per order number and invoice item plus an appended history
 * row for every change. Gravar validates the contract, then creates or updates the control row.
 * AtualizarEvento and AtualizarStatusPorNota change the rows already found for a routing load id
 * or an order number. ObterPorNota applies paging defaults and hands the query to the repository.
 * Each write method reads the time once from the database and stamps both the control row and its
 * history row with it, so paired rows share one timestamp.
 */
namespace GalraRo.Integracao.Servicos
{
    using GalraRo.Domain.Orcamento.Entities.Integracao;
    using GalraRo.Domain.Orcamento.Interfaces.Repositories.Fiscal.NotaFiscal.Saida;
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using GalraRo.Comum;
    using Domain.Orcamento.Contracts.Integracao;
    using System.Linq;
    using System.Data;
    using global::Spring.Transaction.Interceptor;
    using Data.Pagging;
    using System.ServiceModel.Activation;

    /// <summary>
    /// PerCall gives each request a new service instance, so nothing is kept between calls.
    /// AddressFilterMode.Any accepts messages whatever address they carry.
    /// </summary>
    [ServiceBehavior(AddressFilterMode =AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class ControleRoteirizadorNotaFiscalService : IControleRoteirizadorNotaFiscalService
    {
        /// <summary>
        /// The Spring Transaction attribute runs the whole method, control row and history row
        /// together, in one transaction at ReadUncommitted isolation.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted)]
        public bool Gravar(ControleRoteirizadorNotaFiscalContract controleRoteirizadorNotaFiscalContract)
        {
            // Validation runs before any write and throws on the first rule that fails. Its bool
            // result is not used here.
            Validar(controleRoteirizadorNotaFiscalContract);

            // The database clock is used rather than the server clock, so CriadoEm, AtualizadoEm
            // and the history CriadoEm all get the same value.
            DateTime agora = ControleRoteirizadorNotaFiscal.Repository.ObterDataHoraBancoDeDados();

            // The lookup passes the whole contract to the repository. A null result means no
            // control row exists yet for this order and item.
            ControleRoteirizadorNotaFiscal controleRoteirizadorNotaFiscal = ControleRoteirizadorNotaFiscal.Repository.ObterPorNumeroOrdemItemNotaFiscal(controleRoteirizadorNotaFiscalContract);
            if (controleRoteirizadorNotaFiscal == null)
            {
                // Only a new row gets its key fields and CriadoEm. An existing row keeps its
                // original creation time and key.
                controleRoteirizadorNotaFiscal = new ControleRoteirizadorNotaFiscal();
                controleRoteirizadorNotaFiscal.NumeroOrdem = controleRoteirizadorNotaFiscalContract.NumeroOrdem;
                controleRoteirizadorNotaFiscal.IdItemNotaFiscal = controleRoteirizadorNotaFiscalContract.IDItemNotaFiscal;
                controleRoteirizadorNotaFiscal.CriadoEm = agora;
            }
            // Every other field is overwritten from the contract on both insert and update, so a
            // null value in the contract clears the stored value.
            controleRoteirizadorNotaFiscal.OidStatus = controleRoteirizadorNotaFiscalContract.OidStatus;
            controleRoteirizadorNotaFiscal.AtualizadoEm = agora;
            controleRoteirizadorNotaFiscal.Observacao = controleRoteirizadorNotaFiscalContract.Observacao;
            controleRoteirizadorNotaFiscal.JsonEnviadoRoteirizador = controleRoteirizadorNotaFiscalContract.JsonEnviadoRoteirizador;
            controleRoteirizadorNotaFiscal.IDRomaneioRoteirizador = controleRoteirizadorNotaFiscalContract.IDRomaneioRoteirizador;
            controleRoteirizadorNotaFiscal.CodigoEventoRoteirizador = controleRoteirizadorNotaFiscalContract.CodigoEventoRoteirizador;
            controleRoteirizadorNotaFiscal.SaveOrUpdate();

            // A new history row is added on every call, including updates. Status and observation
            // are copied from the control row just saved, and event code and description come from
            // the contract.
            ControleRoteirizadorNotaFiscalHistorico controleRoteirizadorNotaFiscalHistorico = new ControleRoteirizadorNotaFiscalHistorico()
            {
                ControleRoteirizadorNotaFiscal = controleRoteirizadorNotaFiscal,
                OidStatus = controleRoteirizadorNotaFiscal.OidStatus,
                CriadoEm = agora,
                Observacao = controleRoteirizadorNotaFiscal.Observacao,
                CodigoEventoRoteirizador = controleRoteirizadorNotaFiscalContract.CodigoEventoRoteirizador,
                DescricaoEventoRoteirizador = controleRoteirizadorNotaFiscalContract.DescricaoEventoRoteirizador
            };
            controleRoteirizadorNotaFiscalHistorico.SaveOrUpdate();

            return true;

        }

        /// <summary>
        /// The checks run in order: contract present, OidStatus defined in
        /// SituacaoIntegracaoSistema, NumeroOrdem and IDItemNotaFiscal non-zero, Observacao
        /// non-empty, then two database checks.
        /// </summary>
        private bool Validar(ControleRoteirizadorNotaFiscalContract controleRoteirizadorNotaFiscalContract)
        {
            if (controleRoteirizadorNotaFiscalContract == null) throw new ArgumentNullException("Contrato não informado.");
            if (!Enum.IsDefined(typeof(GalraRo.Comum.SituacaoIntegracaoSistema), controleRoteirizadorNotaFiscalContract.OidStatus)) throw new ArgumentException("Oid status não informado ou inválido.");
            if (controleRoteirizadorNotaFiscalContract.NumeroOrdem == 0) throw new ArgumentException("Número da ordem não informada. Não pode ser vazio.");
            if (controleRoteirizadorNotaFiscalContract.IDItemNotaFiscal == 0) throw new ArgumentException("Item da nota fiscal não informado. Não pode ser vazio.");
            if (string.IsNullOrEmpty(controleRoteirizadorNotaFiscalContract.Observacao)) throw new ArgumentException("Observação não informada! Não pode ser vazio.");

            // The item is loaded so that the next check can confirm it really belongs to the order
            // given in the contract.
            var itemNotaFiscal = GalraRo.Entidades.Fiscal.NotaFiscal.Saida.ItemNotaFiscalSaida.Repository.ObterPorId(controleRoteirizadorNotaFiscalContract.IDItemNotaFiscal);
            if (itemNotaFiscal == null) throw new ArgumentException($"Item da nota fiscal não encontrado ({controleRoteirizadorNotaFiscalContract.IDItemNotaFiscal}).");
            // NumeroOrdem is compared with the Codigo of the item's invoice. For example, item 55
            // on invoice Codigo 1200, sent with NumeroOrdem 1300, is rejected.
            if (itemNotaFiscal.NotaFiscal.Codigo != controleRoteirizadorNotaFiscalContract.NumeroOrdem) throw new ArgumentException($"O item da nota ({controleRoteirizadorNotaFiscalContract.IDItemNotaFiscal}) não está vinculado a nota fiscal informada ({controleRoteirizadorNotaFiscalContract.NumeroOrdem}).");

            return true;
        }

        /// <summary>
        /// Stamps a routing event code on existing control rows and writes one history row for each
        /// of them. It never creates control rows.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted)]
        public bool AtualizarEvento(ControleRoteirizadorNotaFiscalAtualizarEventoContract controleRoteirizadorNotaFiscalAtualizarEventoContract)
        {

            List<ControleRoteirizadorNotaFiscal> controleRoteirizadorNotaFiscalList = new List<ControleRoteirizadorNotaFiscal>();
            // At least one of the two keys must be given. When both are given,
            // IDRomaneioRoteirizador wins.
            if (!controleRoteirizadorNotaFiscalAtualizarEventoContract.IDRomaneioRoteirizador.HasValue
                && !controleRoteirizadorNotaFiscalAtualizarEventoContract.NumeroOrdem.HasValue)
                throw new ArgumentException("Obrigatorio informar IDRomaneioRoteirizador ou NumeroOrdem");

            if (controleRoteirizadorNotaFiscalAtualizarEventoContract.IDRomaneioRoteirizador.HasValue)
            {
                var controleRoteirizadorNotaFiscal = ControleRoteirizadorNotaFiscal.Repository.ObterPorIDRomaneioRoteirizador(controleRoteirizadorNotaFiscalAtualizarEventoContract.IDRomaneioRoteirizador.GetValueOrDefault());
                // An unknown load id throws at once. It does not fall back to NumeroOrdem even
                // when NumeroOrdem is also given.
                if (controleRoteirizadorNotaFiscal == null) throw new ArgumentException($"ID Romaneio Roteirizador ({controleRoteirizadorNotaFiscalAtualizarEventoContract.IDRomaneioRoteirizador}) não encontrado!");
                else
                    controleRoteirizadorNotaFiscalList.Add(controleRoteirizadorNotaFiscal);
            }

            // The list is empty here only when no load id was given, so NumeroOrdem is used only
            // in that case. It may match several rows, one for each invoice item.
            if (controleRoteirizadorNotaFiscalList.Count == 0)
            {
                if (controleRoteirizadorNotaFiscalAtualizarEventoContract.NumeroOrdem.HasValue)
                {
                    var controleRoteirizadorNotaFiscalListByNumeroOrdem = ControleRoteirizadorNotaFiscal.Repository.ObterPorNumeroOrdem(controleRoteirizadorNotaFiscalAtualizarEventoContract.NumeroOrdem.GetValueOrDefault());
                    if (controleRoteirizadorNotaFiscalListByNumeroOrdem != null && controleRoteirizadorNotaFiscalListByNumeroOrdem.Count > 0)
                        controleRoteirizadorNotaFiscalList = controleRoteirizadorNotaFiscalListByNumeroOrdem;
                    else throw new ArgumentException($"Numero Ordem ({controleRoteirizadorNotaFiscalAtualizarEventoContract.NumeroOrdem}) não encontrado!");
                }
            }

            DateTime agora = ControleRoteirizadorNotaFiscal.Repository.ObterDataHoraBancoDeDados();
            foreach (ControleRoteirizadorNotaFiscal controleRoteirizadorNotaFiscal in controleRoteirizadorNotaFiscalList)
            {
                // Only the event code and AtualizadoEm change. Status and observation on the
                // control row stay as they were.
                controleRoteirizadorNotaFiscal.CodigoEventoRoteirizador = controleRoteirizadorNotaFiscalAtualizarEventoContract.CodigoEventoRoteirizador;
                controleRoteirizadorNotaFiscal.AtualizadoEm = agora;
                controleRoteirizadorNotaFiscal.SaveOrUpdate();

                // This history row carries the event code and description but no OidStatus or
                // Observacao.
                ControleRoteirizadorNotaFiscalHistorico controleRoteirizadorNotaFiscalHistorico = new ControleRoteirizadorNotaFiscalHistorico()
                {
                    ControleRoteirizadorNotaFiscal = controleRoteirizadorNotaFiscal,
                    CriadoEm = agora,
                    CodigoEventoRoteirizador = controleRoteirizadorNotaFiscalAtualizarEventoContract.CodigoEventoRoteirizador,
                    DescricaoEventoRoteirizador = controleRoteirizadorNotaFiscalAtualizarEventoContract.DescricaoEventoRoteirizador
                };
                controleRoteirizadorNotaFiscalHistorico.SaveOrUpdate();
            }
            return true;

        }

        /// <summary>
        /// Sets status, observation and sent JSON on every control row of one order number, adding
        /// a history row for each one.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted)]
        public bool AtualizarStatusPorNota(ControleRoteirizadorNotaFiscalAtualizarStatusPorNotaContract parametros)
        {

            // The OidStatus here is not checked against SituacaoIntegracaoSistema, unlike in
            // Gravar.
            List<ControleRoteirizadorNotaFiscal> controleRoteirizadorNotaFiscalList = ControleRoteirizadorNotaFiscal.Repository.ObterPorNumeroOrdem(parametros.NumeroOrdem);
            // An empty result throws ArgumentNullException carrying a "not found" message.
            if (controleRoteirizadorNotaFiscalList.Count == 0) throw new ArgumentNullException($"Numero Ordem ({parametros.NumeroOrdem}) não encontrado!");

            DateTime agora = ControleRoteirizadorNotaFiscal.Repository.ObterDataHoraBancoDeDados();
            foreach (ControleRoteirizadorNotaFiscal controleRoteirizadorNotaFiscal in controleRoteirizadorNotaFiscalList)
            {

                controleRoteirizadorNotaFiscal.OidStatus = parametros.OidStatus;
                controleRoteirizadorNotaFiscal.AtualizadoEm = agora;
                controleRoteirizadorNotaFiscal.Observacao = parametros.Observacao;
                controleRoteirizadorNotaFiscal.JsonEnviadoRoteirizador = parametros.JsonEnviadoRoteirizador;
                // Rows are saved one at a time inside the loop. Because of the transaction, an
                // exception part way through does not leave some rows changed and others not.
                controleRoteirizadorNotaFiscal.SaveOrUpdate();

                ControleRoteirizadorNotaFiscalHistorico controleRoteirizadorNotaFiscalHistorico = new ControleRoteirizadorNotaFiscalHistorico()
                {
                    ControleRoteirizadorNotaFiscal = controleRoteirizadorNotaFiscal,
                    OidStatus = parametros.OidStatus,
                    CriadoEm = agora,
                    Observacao = parametros.Observacao
                };
                controleRoteirizadorNotaFiscalHistorico.SaveOrUpdate();


            }

            return true;
        }




        /// <summary>
        /// Paged query over the control rows. It is read-only and has no Transaction attribute.
        /// </summary>
        public Data.Pagging.PageMessage<ControleRoteirizadorNotaFiscalDadosNFContract> ObterPorNota(ControleRoteirizadorNotaFiscalPorNotaContract parametros)
        {

            // Zero means the value was not sent. For example, a request with TamanhoPagina 0 and
            // NumeroPagina 0 asks for page 1 with 10 items.
            if (parametros.TamanhoPagina == 0) parametros.TamanhoPagina = 10;
            if (parametros.NumeroPagina == 0) parametros.NumeroPagina = 1;
            // The status is checked only when it is positive, so 0 or a negative value skips
            // validation and is passed on as it is.
            if (parametros.OidStatus > 0) if (!Enum.IsDefined(typeof(SituacaoIntegracaoSistema), parametros.OidStatus)) throw new ArgumentException("Oid status não informado ou inválido.");

            Data.Pagging.PageMessage<ControleRoteirizadorNotaFiscalDadosNFContract> retorno = ControleRoteirizadorNotaFiscal.Repository.PorNota(parametros);
            return retorno;

        }


    }
}
