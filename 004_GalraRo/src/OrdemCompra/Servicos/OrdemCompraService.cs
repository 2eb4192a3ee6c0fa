/*
 * Handles purchase orders: search, attachments, requesters, and the visto/approval workflow that
 * may release an order and add received quantities to filial stock. The approve and non-approve
 * paths both start with the same static validation. It reads the role parameter to pick Vistar or
 * Aprovar, loads the order and its alçada limits, refuses once the count for that role has reached
 * its limit, and refuses a user who already has a record on the order. Approval then records the
 * user's step, and only when vistos and aprovações both meet the alçada does it mark the order
 * released, approve it, write a StatusDoItem row and update stock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;

using GalraRo.Data;
using GalraRo.Data.Pagging;

using GalraRo.Entidades.Compra;
using GalraRo.Entidades.Produto;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Produto.Estoque;

using GalraRo.Repositorios.Compra;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Produto.Estoque;
using GalraRo.Repositorios.Empresa;

using GalraRo.Comum;
using GalraRo.Compra.Contratos;
using GalraRo.Compra.Servicos;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Spring.Data;

using OrdemCompraRepository = GalraRo.Spring.Data.DomainBaseRepository<GalraRo.Entidades.Compra.OrdemCompra, GalraRo.Repositorios.Compra.IOrdemCompraRepository>;
using AcompanhamentoRepository = GalraRo.Spring.Data.DomainBaseRepository<GalraRo.Entidades.Comum.Acompanhamento, GalraRo.Repositorios.Comum.IAcompanhamentoRepository>;
using StatusDoItemRepository = GalraRo.Spring.Data.DomainBaseRepository<GalraRo.Entidades.Compra.StatusDoItem, GalraRo.Repositorios.Compra.IStatusDoItemRepository>;
using EstoqueProdutoFilialRepository = GalraRo.Spring.Data.DomainBaseRepository<GalraRo.Entidades.Produto.Estoque.EstoqueProdutoFilial, GalraRo.Repositorios.Produto.Estoque.IEstoqueProdutoFilialRepository>;
using FilialOrcamentoRepository = GalraRo.Spring.Data.DomainBaseNoRules<GalraRo.Entidades.Empresa.FilialOrcamento, GalraRo.Repositorios.Empresa.IFilialOrcamentoRepository>;

namespace GalraRo.Compra.Servicos
{
    /// <summary>
    /// The instance holds no state; every helper is static, and all shared data is reached through
    /// the repository accessors.
    /// </summary>
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class OrdemCompraService : IOrdemCompraService
    {
        #region ValidaUsuarioLogadoEAlcada

        /// <summary> 
        /// Valida usuario logado e alcada.
        /// </summary> 
        /// <returns></returns> 
        public Boolean ValidaUsuarioLogadoEAlcada()
        {
            // Passes straight through to the repository; the check itself is not done in this
            // class.
            return OrdemCompraRepository.Repository.ValidaUsuarioLogadoEAlcada();
        }

        #endregion

        #region PesquisarOrdemCompra

        /// <summary> 
        /// Pesquisar ordem compra.
        /// </summary> 
        /// <param name="filtros"></param> 
        /// <returns></returns> 
        public PageMessage<OrdemCompraContract> PesquisarOrdemCompra(PesquisarOrdemCompraContract filtros)
        {
            // Filtering and paging are both done by the repository.
            return OrdemCompraRepository.Repository.PesquisarOrdemCompra(filtros);
        }

        #endregion

        #region AprovarOrdemCompra

        /// <summary> 
        /// Aprovar ordem compra.
        /// </summary> 
        /// <param name="aprovarOrdemCompra"></param> 
        /// <returns></returns> 
        public bool AprovarOrdemCompra(AprovarOrdemCompraContract aprovarOrdemCompra)
        {
            // Throws before anything is written if the role parameter is missing, the order or
            // alçada is missing, the role's limit is already reached, or this user already has a
            // record.
            GalraRo.Entidades.Compra.OrdemCompra ordemCompra = ValidacoesParaAprovarOuNaoAprovarOrdemDeCompra(aprovarOrdemCompra.Oid, aprovarOrdemCompra.UsuarioId);
            // The role parameter is read again here; the result decides whether this user's step
            // is recorded as a visto or an approval.
            TipoAcompanhamento tipoAcompanhamento = ObterEValidarTipoAcompanhamento();

            //gerar acompanhamento
            AcompanhamentoRepository.Repository.Gravar(tipoAcompanhamento, ordemCompra.Oid, "");

            // The counts are read after the step above is recorded, so this user's step counts.
            // With alçada Visto=2 and Aprovacao=1, two vistos already stored and an approver
            // acting now, the counts become 2 and 1 and the order is released.
            if (VerificarSePodeAprovar(aprovarOrdemCompra.Oid))
            {
                // The Liberado record is written only when both thresholds are met; otherwise the
                // method just returns true after recording the step.
                AcompanhamentoRepository.Repository.Gravar(TipoAcompanhamento.Liberado, ordemCompra.Oid, "");

                // The order's value is read from the repository and passed to the entity's
                // approval.
                decimal valor = OrdemCompraRepository.Repository.ObterValor(aprovarOrdemCompra.Oid);

                //Aprovar ordem de compra
                ordemCompra.AprovarOrdemCompra(valor, aprovarOrdemCompra.UsuarioId);
                // The approved state is saved before the status row and the stock changes are
                // written.
                ordemCompra.SaveOrUpdate();

                //Gerar registro em Status do Item
                StatusDoItem statusDoItem = new StatusDoItem();
                // A new status row is created for every approval that reaches this point, tied to
                // the order oid and the acting user.
                statusDoItem.AprovarOrdemCompra(aprovarOrdemCompra.Oid, aprovarOrdemCompra.UsuarioId);
                StatusDoItemRepository.Repository.SaveOrUpdate(statusDoItem);

                //gerar no estoque dos produtos
                GalraRo.Entidades.Empresa.FilialOrcamento filial = ObterFilial(ordemCompra.Filial);
                // Each entry carries the product code, the received quantity and the unit oids
                // needed to look up the conversion factor.
                System.Collections.Generic.IEnumerable<FatorDeConversaoContract> listaDeProdutos = OrdemCompraRepository.Repository.ObterListaDeProdutos(Convert.ToInt32(aprovarOrdemCompra.Oid));

                foreach (FatorDeConversaoContract prod in listaDeProdutos)
                {
                    // The factor comes from the input's own unit and the unit to convert to. The
                    // entity receives it together with QuantidadeRecebida.
                    decimal fator = OrdemCompraRepository.Repository.ObterFator(prod.OIDInsumo, prod.OIDUnidadeInsumo, prod.OIDUnidadeConverter);

                    // Stock is keyed by product code and by the Codigo of the order's filial, not
                    // by the filial oid stored on the order.
                    EstoqueProdutoFilial estoqueProduto = EstoqueProdutoFilialRepository.Repository.Obter(prod.CodPro, filial.Codigo);
                    // An existing stock row is updated in place; a missing one is created with the
                    // same quantity and factor.
                    if (estoqueProduto != null)
                    {
                        estoqueProduto.AtualizarEstoqueDoProduto(prod.QuantidadeRecebida, fator);
                        estoqueProduto.SaveOrUpdate();
                    }
                    else
                    {
                        estoqueProduto = new EstoqueProdutoFilial();
                        estoqueProduto.AdicionarEstoqueDoProduto(prod.CodPro, filial.Codigo, prod.QuantidadeRecebida, fator);
                        EstoqueProdutoFilialRepository.Repository.SaveOrUpdate(estoqueProduto);
                    }
                }
            }
            // Always true; every refusal comes as an exception, and a step that does not yet
            // release the order also returns true.
            return true;
        }

        #endregion

        #region NaoAprovarOrdemCompra

        /// <summary> 
        /// Não aprovar ordem compra.
        /// </summary> 
        /// <param name="naoAprovarOrdemCompra"></param> 
        /// <returns></returns> 
        public bool NaoAprovarOrdemCompra(NaoAprovarOrdemCompraContract naoAprovarOrdemCompra)
        {
            // Non-approval runs the same checks as approval, including the limit and
            // duplicate-user checks for the configured role.
            GalraRo.Entidades.Compra.OrdemCompra ordemCompra = ValidacoesParaAprovarOuNaoAprovarOrdemDeCompra(naoAprovarOrdemCompra.Oid, naoAprovarOrdemCompra.UsuarioId);

            //gerar acompanhamento
            AcompanhamentoRepository.Repository.Gravar(TipoAcompanhamento.OrdemNaoAprovada, ordemCompra.Oid, "");

            // The value is read here and passed to the entity, as in approval.
            decimal valor = OrdemCompraRepository.Repository.ObterValor(naoAprovarOrdemCompra.Oid);

            //Não aprovar ordem de compra
            ordemCompra.NaoAprovarOrdemCompra(valor, naoAprovarOrdemCompra.UsuarioId);
            // Non-approval is never gated on the alçada counts; one permitted user's step is
            // enough to mark the order not approved.
            ordemCompra.SaveOrUpdate();

            //Gerar registro em Status do Item
            StatusDoItem statusDoItem = new StatusDoItem();
            // Writes a status row for the non-approval, tied to the order and user.
            statusDoItem.NaoAprovarOrdemCompra(naoAprovarOrdemCompra.Oid, naoAprovarOrdemCompra.UsuarioId);
            StatusDoItemRepository.Repository.SaveOrUpdate(statusDoItem);

            // Always true; refusals surface only as exceptions.
            return true;
        }

        #endregion

        #region ObterListaDeAnexos

        /// <summary> 
        /// Obter lista de anexos.
        /// </summary> 
        /// <param name="obterListaDeAnexos"></param> 
        /// <returns></returns> 
        public IEnumerable<ListaDeAnexosContract> ObterListaDeAnexos(ObterListaDeAnexosContract obterListaDeAnexos)
        {
            // Only OrdemCompraOid is read from the contract.
            return OrdemCompraRepository.Repository.ObterListaDeAnexos(obterListaDeAnexos.OrdemCompraOid);
        }

        #endregion

        #region ObterAnexo

        /// <summary> 
        /// Obter anexo.
        /// </summary> 
        /// <param name="obterAnexo"></param> 
        /// <returns></returns> 
        public Byte[] ObterAnexo(ObterAnexoContract obterAnexo)
        {
            // Returns the attachment's bytes exactly as the repository gives them.
            return OrdemCompraRepository.Repository.ObterAnexo(obterAnexo.AnexoOid);
        }

        #endregion

        #region ObterSolicitantesParaOrdemDeCompra

        /// <summary> 
        /// Obter solicitantes para ordem de compra.
        /// </summary> 
        /// <param name="usuarioId"></param> 
        /// <returns></returns> 
        public IEnumerable<SolicitanteContract> ObterSolicitantesParaOrdemDeCompra(int usuarioId)
        {
            var solicitantes = OrdemCompraRepository.Repository.ObterSolicitantesParaOrdemDeCompra(usuarioId);
            // A null repository result is passed back as null; otherwise each item is mapped to a
            // SolicitanteContract.
            return solicitantes != null ? solicitantes.TransformList<SolicitanteContract>() : null;
        }

        #endregion

        #region Metodos Privados

        /// <summary> 
        /// Validacoes para aprovar ou nao aprovar ordem de compra.
        /// </summary> 
        /// <param name="ordemCompraOid"></param> 
        /// <param name="usuarioId"></param> 
        /// <returns></returns> 
        private static GalraRo.Entidades.Compra.OrdemCompra ValidacoesParaAprovarOuNaoAprovarOrdemDeCompra(int ordemCompraOid, int usuarioId)
        {
            // Runs first, so an unconfigured role fails before the order is even loaded.
            TipoAcompanhamento tipoAcompanhamento = ObterEValidarTipoAcompanhamento();

            // A missing order throws a DomainLayerException, which stops both the approve and
            // non-approve paths.
            GalraRo.Entidades.Compra.OrdemCompra ordemCompra = OrdemCompraRepository.Repository.Get(ordemCompraOid);
            if (ordemCompra == null)
                throw new DomainLayerException("Ordem de compra não foi encontrada no sistema.");

            // The alçada is read per order and supplies the Visto and Aprovacao limits used below.
            AlcadaContract alcada = ObterAlcada(ordemCompraOid);

            // The limit check comes before the duplicate-user check, so a user who acts after the
            // limit is reached gets the limit message.
            VerificaAQuantidadeDeVistoOuAprovacao(ordemCompraOid, tipoAcompanhamento, alcada);

            // Runs last, after every earlier check has passed.
            VerificaSeUsuarioDeuVistoOuAprovouOrdemDeCompra(ordemCompraOid, usuarioId, tipoAcompanhamento);

            return ordemCompra;
        }

        /// <summary> 
        /// Obter e validar tipo acompanhamento.
        /// </summary> 
        /// <returns></returns> 
        private static TipoAcompanhamento ObterEValidarTipoAcompanhamento()
        {
            // The parameter is read as a number and compared to the
            // PapelNaAprovacaoDaOrdemDeCompra values.
            long papel = GalraRo.Entidades.Comum.Parametro.Obter("PAPEL_NA_APROVACAO_DA_ORDEM_DE_COMPRA").ToInt64();

            // Stays at the default when the parameter matches neither role, and the check below
            // then refuses it.
            TipoAcompanhamento tipoAcompanhamento = default(TipoAcompanhamento);

            if (papel == Convert.ToInt64(PapelNaAprovacaoDaOrdemDeCompra.Visto))
            {
                tipoAcompanhamento = TipoAcompanhamento.Vistar;
            }
            else if (papel == Convert.ToInt64(PapelNaAprovacaoDaOrdemDeCompra.Aprovacao))
            {
                tipoAcompanhamento = TipoAcompanhamento.Aprovar;
            }

            // Only Vistar or Aprovar may leave this method; anything else is reported as an
            // unconfigured parameter.
            if (tipoAcompanhamento != TipoAcompanhamento.Vistar && tipoAcompanhamento != TipoAcompanhamento.Aprovar)
                throw new DomainLayerException("Parâmetro \"Papel na aprovação da ordem de compra\" não está configurado.");

            return tipoAcompanhamento;
        }

        /// <summary> 
        /// Obter alcada.
        /// </summary> 
        /// <param name="ordemCompraOid"></param> 
        /// <returns></returns> 
        private static AlcadaContract ObterAlcada(int ordemCompraOid)
        {
            // A null result throws; callers can rely on the returned alçada being present.
            AlcadaContract alcada = OrdemCompraRepository.Repository.PesquisarOrdemCompraComAlcadaPorOid(ordemCompraOid);
            if (alcada == null)
                throw new DomainLayerException("Tabela \"Alçada\" não está configurada.");
            return alcada;
        }

        /// <summary> 
        /// Verifica a quantidade de visto ou aprovacao.
        /// </summary> 
        /// <param name="ordemCompraOid"></param> 
        /// <param name="tipoAcompanhamento"></param> 
        /// <param name="alcada"></param> 
        private static void VerificaAQuantidadeDeVistoOuAprovacao(int ordemCompraOid, TipoAcompanhamento tipoAcompanhamento, AlcadaContract alcada)
        {
            // The count is of existing records for the current role only. With alçada Visto=2, two
            // stored vistos make a third visto fail here.
            int visto = OrdemCompraRepository.Repository.ObterQuantidadeVistoOuAutorizacao(ordemCompraOid, (int)tipoAcompanhamento);
            // The comparison is >=, so a role whose limit is 0 always fails here.
            if (tipoAcompanhamento == TipoAcompanhamento.Vistar && (visto >= alcada.Visto))
            {
                throw new DomainLayerException("Ordem de compra já atingiu o limite necessário de visto.");
            }

            // Approvals are measured against the Aprovacao limit in the same way.
            if (tipoAcompanhamento == TipoAcompanhamento.Aprovar && (visto >= alcada.Aprovacao))
            {
                throw new DomainLayerException("Ordem de compra já atingiu o limite necessário de aprovação.");
            }
        }

        /// <summary> 
        /// Verifica se usuario deu visto ou aprovou oredm de compra.
        /// </summary> 
        /// <param name="ordemCompraOid"></param> 
        /// <param name="usuarioId"></param> 
        /// <param name="tipoAcompanhamento"></param> 
        private static void VerificaSeUsuarioDeuVistoOuAprovouOrdemDeCompra(int ordemCompraOid, int usuarioId, TipoAcompanhamento tipoAcompanhamento)
        {
            // The repository is given only the order and the user, not the role, so the message
            // below comes from the current role.
            bool tem = OrdemCompraRepository.Repository.TeveRegistroDoUsuarioLogado(ordemCompraOid, usuarioId);
            // If the role is neither Vistar nor Aprovar, no exception is raised here; the role
            // check above already rules that out.
            if (tem)
            {
                if (tipoAcompanhamento == TipoAcompanhamento.Vistar)
                {
                    throw new DomainLayerException("Ordem de compra já teve o visto do usuário logado.");
                }

                if (tipoAcompanhamento == TipoAcompanhamento.Aprovar)
                {
                    throw new DomainLayerException("Ordem de compra já teve a aprovação do usuário logado.");
                }
            }
        }

        /// <summary> 
        /// Verificar se pode aprovar.
        /// </summary> 
        /// <param name="ordemCompraOid"></param> 
        /// <returns></returns> 
        private static bool VerificarSePodeAprovar(int ordemCompraOid)
        {
            // Both counts are read, whatever role the current user has.
            int vistos = OrdemCompraRepository.Repository.ObterQuantidadeVistoOuAutorizacao(ordemCompraOid, (int)TipoAcompanhamento.Vistar);
            int aprovacao = OrdemCompraRepository.Repository.ObterQuantidadeVistoOuAutorizacao(ordemCompraOid, (int)TipoAcompanhamento.Aprovar);

            AlcadaContract alcada = ObterAlcada(ordemCompraOid);

            // Both thresholds must be met. With Visto=2 and Aprovacao=1, the counts 2 and 0 return
            // false and the counts 2 and 1 return true.
            return (vistos >= alcada.Visto && aprovacao >= alcada.Aprovacao);
        }

        /// <summary> 
        /// Obter filial.
        /// </summary> 
        /// <param name="oidFilial"></param> 
        /// <returns></returns> 
        private static GalraRo.Entidades.Empresa.FilialOrcamento ObterFilial(int oidFilial)
        {
            // A missing filial throws, which happens after the order has already been approved and
            // saved inside AprovarOrdemCompra.
            GalraRo.Entidades.Empresa.FilialOrcamento filial = FilialOrcamentoRepository.Repository.ObterFilial(oidFilial);
            if (filial == null)
                throw new DomainLayerException("Filial da ordem de compra não foi encontrada no sistema.");
            return filial;
        }

        #endregion
    }
}
