/*
 * Records the status of an integration event. Gravar validates the contract first. For WMS
 * stock-movement operations with parameter WMS_CHAVE_MOVIMENTACAO set to "R", it replaces the
 * product reference in ChavePrimaria with the product code. It then resolves an optional master
 * record, loads the control record matching the contract's key or builds a new one, overwrites its
 * status fields, appends a history entry and saves the record and its histories. Validar checks
 * both the contract and its master and throws on the first rule broken, so callers see one error
 * at a time.
 */
using System;
using System.Data;
using System.Linq;
using System.ServiceModel;
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Core.Logging;
using GalraRo.Domain.Orcamento.Contracts.Integracao;
using GalraRo.Domain.Orcamento.Entities.Integracao;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Produto;
using GalraRo.Regras.Comum;
using GalraRo.Regras.Produto;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Integracao;
using GalraRo.Repositorios.Produto;
using GalraRo.Spring.Data;
using NHibernate.Cfg;
using Spring.Transaction.Interceptor;

namespace GalraRo.Integracao.Servicos
{
    using Produto = GalraRo.Entidades.Produto.Produto;

    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class ControleIntegracaoService : IControleIntegracaoService
    {
        /// <summary>
        /// Runs inside a transaction opened by the Spring interceptor with ReadUncommitted
        /// isolation.
        /// </summary>
        [Transaction(IsolationLevel = IsolationLevel.ReadUncommitted)]
        public bool Gravar(ControleIntegracaoContract controleIntegracaoContract)
        {
            // Validation comes first, so the reference-to-code rewrite below only ever sees a
            // non-empty ChavePrimaria.
            Validar(controleIntegracaoContract);

            // EstoqueWMS = 38604,
            // Operacao Nova Atualizacao = 38611
            // Operacao Nova Tratamento = 38612
            // Operacao Nova Retorno = 38615

            if (controleIntegracaoContract.OidIntegracao == (int)TipoIntegracaoSistema.WMS
               && (controleIntegracaoContract.OidOperacao == (int)OperacaoIntegracaoSistema.AtualizarEstoqueControleEstoque
               || controleIntegracaoContract.OidOperacao == (int)OperacaoIntegracaoSistema.TratarMovimentacaoEstoque
               || controleIntegracaoContract.OidOperacao == (int)OperacaoIntegracaoSistema.RetornarStatusMovimentacaoEstoque)
               && Parametro.Repository.ObterParametro("WMS_CHAVE_MOVIMENTACAO").ToUpper() == "R"
                )
            {
                // The rewrite happens before the ObterPelaChave lookup below, so existing records
                // are matched and new ones stored by product code. An unknown reference yields a
                // null code and the call fails.
                string codigoProduto = Produto.Repository.ObterPorReferencia(controleIntegracaoContract.ChavePrimaria)?.Codigo;
                if (string.IsNullOrEmpty(codigoProduto))
                    throw new ArgumentException("Referência do produto informado na Chave Primária da integração não foi encontrada.");
                controleIntegracaoContract.ChavePrimaria = codigoProduto;
            }

            ControleIntegracao ControleIntegracaoMestre = null;
            // A master is used only when it carries a key or the sum of its ids is above zero. A
            // master object with null keys and all ids at 0 is ignored, just like a missing one.
            if (controleIntegracaoContract.ControleIntegracaoMestre != null &&
                (controleIntegracaoContract.ControleIntegracaoMestre.ChavePrimaria != null ||
                 controleIntegracaoContract.ControleIntegracaoMestre.ChavePrimariaRelacionada != null ||
                 (controleIntegracaoContract.ControleIntegracaoMestre.OidIntegracao +
                  controleIntegracaoContract.ControleIntegracaoMestre.OidOperacao +
                  controleIntegracaoContract.ControleIntegracaoMestre.OidStatus
                  + controleIntegracaoContract.ControleIntegracaoMestre.IdTipoErro) > 0))
            {
                // The master must pass the same rules as the main contract and is matched by its
                // own key; it is never created here when absent.
                Validar(controleIntegracaoContract.ControleIntegracaoMestre);
                ControleIntegracaoMestre =
                    ControleIntegracao.Repository.ObterPelaChave(controleIntegracaoContract
                        .ControleIntegracaoMestre);
            }

            // Key fields and DataOperacao are set only when no record matches, so an existing
            // record keeps its original operation date.
            var controleIntegracao =
                ControleIntegracao.Repository.ObterPelaChave(controleIntegracaoContract) ??
                new ControleIntegracao
                {
                    OidIntegracao = controleIntegracaoContract.OidIntegracao,
                    ChavePrimaria = controleIntegracaoContract.ChavePrimaria,
                    ChavePrimariaRelacionada = controleIntegracaoContract.ChavePrimariaRelacionada,
                    OidOperacao = controleIntegracaoContract.OidOperacao,
                    DataOperacao = DateTime.Now
                };

            // Status, error type and note are overwritten on every call, for new and existing
            // records alike.
            controleIntegracao.OidStatus = controleIntegracaoContract.OidStatus;
            controleIntegracao.IdTipoErro = controleIntegracaoContract.IdTipoErro;
            controleIntegracao.Observacao = controleIntegracaoContract.Observacao;
            // DataStatus marks this update, while DataOperacao keeps the creation time.
            controleIntegracao.DataStatus = DateTime.Now;
            // Always assigned, so a call without a usable master clears any link the existing
            // record had.
            controleIntegracao.ControleIntegracaoMestre = ControleIntegracaoMestre;

            // The entry is added before saving so that it is part of Historicos when the loop
            // below runs.
            controleIntegracao.AdicionarHistorico();

            controleIntegracao.SaveOrUpdate();
            // Every entry in Historicos is saved after the control record, not only the one just
            // added.
            foreach (var Historico in controleIntegracao.Historicos)
            {
                Historico.SaveOrUpdate();
            }

            // Failures surface as exceptions; this method never returns false.
            return true;
        }

        /// <summary>
        /// Returns true or throws; Gravar ignores the returned value.
        /// </summary>
        private bool Validar(ControleIntegracaoContract contrato)
        {
            if (contrato == null) throw new ArgumentNullException("Contrato não informado.");
            // Ids of 7 or below count as not informed.
            if (contrato.OidIntegracao <= 7) throw new ArgumentException("Oid tipo de integração não foi informado.");
            if (contrato.OidOperacao <= 7) throw new ArgumentException("Oid operação não foi informado.");
            if (contrato.OidStatus <= 7) throw new ArgumentException("Oid status não foi informado.");
            if (string.IsNullOrEmpty(contrato.ChavePrimaria))
            {
                // Before an empty key is rejected, the other contract fields are written to the
                // performance log.
                LogHelper.Performance<ControleIntegracaoService>(string.Format("Ficha 408690 OidIntegracao ={0} - ChavePrimariaRelacionada  ={1} - OidOperacao ={2} - OidStatus  ={3} - IdTipoErro ={4} - Observacao ={5}", contrato.OidIntegracao, contrato.ChavePrimariaRelacionada, contrato.OidOperacao, contrato.OidStatus, contrato.IdTipoErro, contrato.Observacao), true);
                throw new ArgumentException("Chave primária não foi informado.");
            }
            // Membership is checked only after the emptiness checks, so the error text tells a
            // missing id apart from an unknown one.
            if (!Enum.IsDefined(typeof(TipoIntegracaoSistema), contrato.OidIntegracao)) throw new ArgumentException($"Oid tipo de integração {contrato.OidIntegracao} é inválido.");
            if (!Enum.IsDefined(typeof(OperacaoIntegracaoSistema), contrato.OidOperacao)) throw new ArgumentException($"Oid Operação {contrato.OidOperacao} é inválido.");
            if (!Enum.IsDefined(typeof(SituacaoIntegracaoSistema), contrato.OidStatus)) throw new ArgumentException($"Oid Status {contrato.OidStatus} é inválido.");

            int numero = 0;
            // With no braces, the nested if is the body: a key that is not a non-negative int is
            // rejected only for the listed status-return operations. For example, "ABC" or "-5"
            // fails with RetornarStatusMovimentoAVista but passes with TratarMovimentacaoEstoque.
            if (!Int32.TryParse(contrato.ChavePrimaria, out numero) || numero < 0)
                if (contrato.OidOperacao == (int)OperacaoIntegracaoSistema.RetornarStatusMovimentoAVista
                    || contrato.OidOperacao == (int)OperacaoIntegracaoSistema.RetornarStatusMovimentoFaturado
                    || contrato.OidOperacao == (int)OperacaoIntegracaoSistema.RetornarStatusMovimentoReserva
                    || contrato.OidOperacao == (int)OperacaoIntegracaoSistema.RetornarStatusEstoqueProduto
                    || contrato.OidOperacao == (int)OperacaoIntegracaoSistema.AtualizarLocalFisico
                    || contrato.OidOperacao == (int)OperacaoIntegracaoSistema.RetornarStatusMovimentoParcial
                    || contrato.OidOperacao == (int)OperacaoIntegracaoSistema.RetornarStatusMovimentoAVistaLote
                    || contrato.OidOperacao == (int)OperacaoIntegracaoSistema.RetornarStatusMovimentoFaturadoLote
                    || contrato.OidOperacao == (int)OperacaoIntegracaoSistema.RetornarStatusMovimentoReservaLote
                    || contrato.OidOperacao == (int)OperacaoIntegracaoSistema.RetornarStatusMovimentoOuvidoria)
                    throw new ArgumentException($"Chave primária {contrato.ChavePrimaria} é inválida.");

            // The rules below apply only when a related key is present and is not a non-negative
            // int; an empty or numeric related key skips both.
            if (!String.IsNullOrEmpty(contrato.ChavePrimariaRelacionada)
                && (!Int32.TryParse(contrato.ChavePrimariaRelacionada, out numero) || numero < 0))
            {
                if (contrato.OidOperacao == (int)OperacaoIntegracaoSistema.AtualizarEstoqueControleEstoque
                    || contrato.OidOperacao == (int)OperacaoIntegracaoSistema.RetornarStatusMovimentacaoEstoque
                    || contrato.OidOperacao == (int)OperacaoIntegracaoSistema.RetornarStatusMovimentoReservaLote
                    || contrato.OidOperacao == (int)OperacaoIntegracaoSistema.RetornarStatusMovimentoFaturadoLote)
                    throw new ArgumentException($"Chave primária relacionada {contrato.ChavePrimariaRelacionada} é inválida.");

                // For these three operations, a non-int related key is still allowed if, once
                // trimmed, it has at most 12 characters and equals its GetOnlyNumbers form. A
                // 13-character value such as 1234567890123, which also overflows int, is rejected.
                if ((contrato.ChavePrimariaRelacionada.Trim().Length > 12
                     || contrato.ChavePrimariaRelacionada.GetOnlyNumbers() != contrato.ChavePrimariaRelacionada.Trim())
                    && (contrato.OidOperacao == (int)OperacaoIntegracaoSistema.RetornarStatusMovimentoParcial
                    || contrato.OidOperacao == (int)OperacaoIntegracaoSistema.RetornarStatusMovimentoAVistaLote
                    || contrato.OidOperacao == (int)OperacaoIntegracaoSistema.RetornarStatusMovimentoOuvidoria))
                    throw new ArgumentException($"Chave primária relacionada {contrato.ChavePrimariaRelacionada} é inválida.");
            }

            // For WMS this operation takes no related key at all, not even a numeric one that
            // passed the checks above.
            if (contrato.OidOperacao == (int)OperacaoIntegracaoSistema.RetornarStatusMovimentoFaturadoLote)
            {
                if (!string.IsNullOrEmpty(contrato.ChavePrimariaRelacionada) && contrato.OidIntegracao == (int)TipoIntegracaoSistema.WMS)
                    throw new ArgumentException("Chave primária relacionada deve ser vazia para esta operação.");
            }

            return true;
        }
    }
}
