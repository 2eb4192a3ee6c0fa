using Spring.Transaction.Interceptor;
using GalraRo.Core;
using GalraRo.Data.Pagging;
using GalraRo.Empresa.Contratos;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Empresa;
using GalraRo.Repositorios.Empresa;
using GalraRo.Spring;
using GalraRo.Spring.Data;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;

namespace GalraRo.Empresa.Servicos
{
    /// <summary>
    /// PerCall builds a new instance for every request, so the cached branch in _filial_ObterFilial
    /// lives only for one call and is never shared between clients.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, AddressFilterMode = AddressFilterMode.Any)]
    public class FilialService : IFilialService
    {
        /// <summary>
        /// Shared by ObterFilial and ObterFilialPeloCodigoFilial. Whichever of them ran last
        /// decides what is cached, so a lookup by code can reuse a branch loaded by id within the
        /// same instance.
        /// </summary>
        private FilialContract _filial_ObterFilial;
        #region IFilialService Members

        /// <summary>
        /// Consulta as filiais cadastradas.
        /// </summary>
        /// <returns>Listagem com dados basicos das filiais cadastradas.</returns>
        public IList<FilialContract> ListarFiliais()
        {
            var filiais = Filial.Repository.ListarFiliais();

            // A null list from the repository is passed on as null, not as an empty list, so
            // callers must check for null.
            return filiais != null ? filiais.TransformList<FilialContract>() : null;
        }

        /// <summary>
        /// Consulta os dados basicos das filiais cadastradas.
        /// </summary>
        /// <returns>Listagem com dados basicos das filiais cadastradas.</returns>
        public IList<FilialDadosBasicosContract> ListarFiliaisDadosBasicos()
        {
            var filiais = Filial.Repository.ListarFiliais();

            return filiais != null ? filiais.TransformList<FilialDadosBasicosContract>() : null;
        }

        /// <summary>
        /// Lista as filiais de orçamento.
        /// </summary>
        /// <returns>Listagem das filiais de orçamento.</returns>
        public IList<FilialContract> ListarFiliaisOrcamento()
        {
            var listaFiliais = FilialOrcamento.Repository.ListarFiliaisOrcamento("");

            return listaFiliais != null ? listaFiliais.TransformList<FilialContract>() : null;
        }

        /// <summary>
        /// Lista as filiais de destino de transferência de acordo com a filial de orçamento informada.
        /// </summary>
        /// <param name="codigoFilialOrcamento">Código da filial de orçamento.</param>
        /// <returns>Listagem das filiais de destino de transferência.</returns>
        public IList<FilialContract> ListarFiliaisDestinoTransferencia(string codigoFilialOrcamento)
        {
            IList<FilialOrcamento> listaFiliais = FilialOrcamento.Repository.ListarFiliaisRetiradaTransferencia(codigoFilialOrcamento, "", "");
            return listaFiliais != null ? listaFiliais.TransformList<FilialContract>() : null;
        }

        /// <summary>
        /// Obtém as configurações de determinada filial.
        /// </summary>
        /// <param name="codigoFilial">Código da filial.</param>
        /// <returns>Configurações de determinada filial.</returns>
        [Transaction(System.Data.IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public ConfiguracaoFilialContract ObterConfiguracao(string codigoFilial)
        {
            // Read-only transaction at ReadUncommitted, so the settings returned may include
            // changes another transaction has not yet committed.
            var configuracao = ConfiguracaoFilial.Repository.Get(codigoFilial);
            return configuracao != null ? configuracao.Transform<ConfiguracaoFilialContract>() : null;
        }

        /// <summary>
        /// Obtém a filial pelo seu identificador.
        /// </summary>
        /// <param name="oidFilial">Id da filial.</param>
        /// <returns>Filial do identificador informado ou nulo caso o identificador não tenha sido encontrado.</returns>
        public FilialContract ObterFilial(int oidFilial)
        {
            // Reuses the cached branch only when its Oid matches. A null cache, which is also the
            // result of a failed lookup, always triggers a new repository query.
            if (_filial_ObterFilial == null || _filial_ObterFilial.Oid != oidFilial)
            {
                var filial = FilialOrcamento.Repository.ObterFilial(oidFilial);
                // A branch that is not found leaves the cache null and the method returns null.
                _filial_ObterFilial = filial != null ? filial.Transform<FilialContract>() : null;
            }

            return _filial_ObterFilial;
        }

        /// <summary>
        /// Obtém a filial pelo seu codigo.
        /// </summary>
        /// <param name="codigoFilial">Codigo da filial.</param>
        /// <returns>Filial do codigo informado ou nulo caso o codigo não tenha sido encontrado.</returns>
        public FilialContract ObterFilialPeloCodigoFilial(string codigoFilial)
        {
            // Same cache as ObterFilial, compared by Codigo instead of Oid. The string comparison
            // is ordinal and case-sensitive.
            if (_filial_ObterFilial == null || _filial_ObterFilial.Codigo != codigoFilial)
            {
                var filial = FilialOrcamento.Repository.ObterFilial(codigoFilial);
                _filial_ObterFilial = filial != null ? filial.Transform<FilialContract>() : null;
            }

            return _filial_ObterFilial;
        }

        /// <summary>
        /// Salva as configurações de determinada filial.
        /// </summary>
        /// <param name="configuracaoFilial">Configurações de determinada filial.</param>
        /// <returns>Configurações salvas de determinada filial.</returns>
        [Transaction(System.Data.IsolationLevel.ReadUncommitted)]
        public ConfiguracaoFilialContract SalvarConfiguracao(ConfiguracaoFilialContract configuracaoFilial)
        {
            // When the branch has no settings yet, a new entity keyed by the same branch code is
            // created, so this method both inserts and updates.
            var configuracaoFilialEntidade = ConfiguracaoFilial.Repository.Get(configuracaoFilial.CodigoFilial)
                ?? new ConfiguracaoFilial(configuracaoFilial.CodigoFilial);

            // The logo and colour are applied to the entity before SaveOrUpdate, so both are
            // persisted in the same transaction.
            configuracaoFilialEntidade.Upload(configuracaoFilial.ExtensaoLogo, configuracaoFilial.Logo)
                                      .SetCor(configuracaoFilial.Cor)
                                      .SaveOrUpdate();

            // Returns the entity as it stands after the save, not the contract that was received.
            return configuracaoFilialEntidade.Transform<ConfiguracaoFilialContract>();
        }

        /// <summary>
        /// Obtém uma lista de filiais cadastradas para geração de ordem de compra.
        /// </summary>
        /// <param name="usuarioId">Id do Usuario.</param>
        /// <returns></returns>
        public IEnumerable<FilialContract> ObterFiliaisParaOrdemDeCompra(int usuarioId)
        {
            var lista = Filial.Repository.ObterFiliaisParaOrdemDeCompra(usuarioId);
            return lista != null ? lista.TransformList<FilialContract>() : null;
        }

        /// <summary>
        /// Obtém o parametro TRABALHA_EXPEDICAO_EXPRESSA_MODALIDADES da filial informado
        /// </summary>
        /// <param name="codigoFilial">Codigo da filial.</param>
        public string obterParametroTRABALHA_EXPEDICAO_EXPRESSA_MODALIDADES(string codigoFilial)
        {
            // Looks up the branch by code only to get its Oid, because the parameter is read per
            // branch id.
            return Parametro.Obter("TRABALHA_EXPEDICAO_EXPRESSA_MODALIDADES", FilialOrcamento.Repository.ObterFilial(codigoFilial).Oid);
        }

        #endregion
    }
}
