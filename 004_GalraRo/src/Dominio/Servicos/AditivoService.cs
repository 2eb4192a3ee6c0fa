/*
 * Creates additional-data values (Aditivo) for a client and lists the ones already stored, exposed
 * as a per-call WCF service. Criar runs a fixed chain of checks against the repositories before it
 * writes anything: the text value, the data-type oid range, the client and filial lookups, the
 * data type's category, and the type's Restricao rule measured against the values already saved.
 * It then builds and saves one entity. ObterAditivosPorDadoAdicional reads either one element's
 * values or every value of a type, and it reports failure through a Result object instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;

using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Entidades.Cliente;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Empresa;
using GalraRo.Domain.Orcamento.Contracts.Comum;
using GalraRo.Comum.Contratos;
using GalraRo.Comum.Servicos;
using GalraRo.Web;
using GalraRo.Repositorios.Cliente;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Empresa;
using GalraRo.Regras.Cliente;
using GalraRo.Spring.Data;

using Spring.Transaction.Interceptor;

using ClienteRepository = GalraRo.Spring.Data.DomainBase<GalraRo.Entidades.Cliente.Cliente, GalraRo.Repositorios.Cliente.IClienteRepository, GalraRo.Regras.Cliente.IClienteRules>;
using FilialRepository = GalraRo.Spring.Data.DomainBaseNoRules<GalraRo.Entidades.Empresa.Filial, GalraRo.Repositorios.Empresa.IFilialRepository>;
using DadoAdicionalRepository = GalraRo.Spring.Data.DomainBaseRepository<GalraRo.Entidades.Comum.DadoAdicional, GalraRo.Repositorios.Comum.IDadoAdicionalRepository>;
using AditivoRepository = GalraRo.Spring.Data.DomainBaseRepository<GalraRo.Entidades.Comum.Aditivo, GalraRo.Repositorios.Comum.IAditivoRepository>;
using ItemRepository = GalraRo.Spring.Data.DomainBaseRepository<GalraRo.Entidades.Comum.Item, GalraRo.Repositorios.Comum.IItemRepository>;

namespace GalraRo.Dominio.Servicos
{
    /// <summary>
    /// PerCall gives each call a fresh instance, so no state is kept between calls; everything
    /// lives in the static repository accessors.
    /// </summary>
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class AditivoService : IAditivoService
    {
        #region Criar
        /// <summary>
        /// Every check below runs before SaveOrUpdate, so a rejected request throws before anything
        /// is written in this transaction.
        /// </summary>
        [TransactionAttribute(IsolationLevel.ReadUncommitted)]
        int IAditivoService.Criar(AditivoContract aditivo)
        {
            #region Validações

            // Only null or empty is rejected; a value of spaces passes.
            if (string.IsNullOrEmpty(aditivo.ValorTexto))
                throw new ServiceLayerException("Valor Texto inválido. Não pode ser vazio.");

            #region Validações abaixo refletem a regra do Banco de Dados e devem ser desconsideradas quando liberado essa funcionalidade para dados adicionais do produto como pretendido.

            // Any data-type oid below 100000 is refused outright, whatever the type's other
            // settings are.
            if (aditivo.OidDadoAdicional < 100000)
                throw new ServiceLayerException("Nesta versão ainda não é possível configurar dados adicionais padrão (Oid < 100.000). Entre em contato com a GalraRo.");

            // OidItem is treated as a client oid here, and the same oid is later used to load the
            // Item that owns the new value.
            if (ClienteRepository.Repository.Obter(aditivo.OidItem) == null)
                throw new ServiceLayerException("Cliente inexistente.");

            // The same oid must not also resolve to a filial; if it does, creation is refused even
            // though a client was found.
            if (FilialRepository.Repository.ObterPorOid(aditivo.OidItem) != null)
                throw new ServiceLayerException("Nesta versão ainda não é possível configurar dados adicionais para uma filial. Entre em contato com a GalraRo.");

            #endregion

            DadoAdicional dadoAdicional = DadoAdicionalRepository.Repository.Get(aditivo.OidDadoAdicional);
            if (dadoAdicional == null)
                throw new ServiceLayerException(string.Format("Dado adicional inexistente. - OidAditivo={0} - OidDadoAdicional={1}", aditivo.OidItem, aditivo.OidDadoAdicional));

            // A type is accepted only when its Item.Codigo is one of these four enum values. Any
            // other code means the type is not client data for this service.
            int[] oidsDadosAdicionaisDeCliente = { (int)EnumDadoAdicional.DADOS_DO_CADASTRO_ADICIONAL_GERAL, (int)EnumDadoAdicional.DADOS_DO_CADASTRO_ADICIONAL_GERAL2, (int)EnumDadoAdicional.DADOS_DO_CADASTRO_ADICIONAL_GERAL3, (int)EnumDadoAdicional.DADOS_DO_CADASTRO_ADICIONAL_GERAL6 };
            if (!oidsDadosAdicionaisDeCliente.Contains(dadoAdicional.Item.Codigo))
                throw new ServiceLayerException(string.Format("O dado adicional referente ao Oid {0}, não é um dados adicional de CLIENTE. - OidAditivo={1} - OidDadoAdicional={2}", aditivo.OidDadoAdicional, aditivo.OidItem, aditivo.OidDadoAdicional));

            // These are the values already stored for this element and type; the Multiplo and
            // Unico checks below count them.
            IList<Aditivo> aditivos = AditivoRepository.Repository.ObterAditivos(aditivo.OidItem, aditivo.OidDadoAdicional);

            // For Multiplo the stored count must stay below Maximo. With Maximo 3, two existing
            // values pass and three are rejected; with Maximo 0, every attempt is rejected.
            if (dadoAdicional.Restricao == (int)EnumDadoAdicionalRestricao.Multiplo && !(aditivos.Count < dadoAdicional.Maximo))
                throw new ServiceLayerException(string.Format("O número máximo deste tipo de dado adicional já foi configurado para este elemento. - OidAditivo={0} - OidDadoAdicional={1}", aditivo.OidItem, aditivo.OidDadoAdicional));

            // Any stored value for this element and type with an empty ValorTexto blocks new
            // values, whatever the restriction is.
            if (aditivos.Where(c => string.IsNullOrEmpty(c.ValorTexto)).Any())
                throw new ServiceLayerException(string.Format("Nesta versão só é permitido cadastrar strings como valor do dado adicional e existem valores incoerentes com o pretendido no banco de dados para este elemento. Entre em contato com a GalraRo. - OidAditivo={0} - OidDadoAdicional={1}", aditivo.OidItem, aditivo.OidDadoAdicional));

            // For Unico, a single stored value for this element and type is enough to refuse
            // another.
            if (dadoAdicional.Restricao == (int)EnumDadoAdicionalRestricao.Unico && !(aditivos.Count < 1))
                throw new ServiceLayerException(string.Format("Este dado adicional já foi configurado para este elemento e sua restrição é de um dado por elemento. - OidAditivo={0} - OidDadoAdicional={1}", aditivo.OidItem, aditivo.OidDadoAdicional));

            // This reads every value of the type across all elements, not just this one, for the
            // Condicao uniqueness check.
            IList<Aditivo> aditivosPorTipo = AditivoRepository.Repository.ObterAditivosPorTipo(aditivo.OidDadoAdicional);

            // For Condicao the new text must not match any stored value of this type on any
            // element. The comparison is exact string equality, so "abc" and "ABC" count as
            // different.
            if (dadoAdicional.Restricao == (int)EnumDadoAdicionalRestricao.Condicao && aditivosPorTipo.Where(c => c.ValorTexto == aditivo.ValorTexto).Any())
                throw new ServiceLayerException(string.Format("Este valor já foi cadastrado como dado adicional para este ou outro elemento. Este tipo de dado adicional tem a restrição de ser único. - OidAditivo={0} - OidDadoAdicional={1}", aditivo.OidItem, aditivo.OidDadoAdicional));

            #endregion

            // The owner is loaded by the same OidItem that passed the client check above.
            Aditivo aditivoNovo = new Aditivo(dadoAdicional, ItemRepository.Repository.Get(aditivo.OidItem));
            aditivoNovo.ValorTexto = aditivo.ValorTexto;

            AditivoRepository.Repository.SaveOrUpdate(aditivoNovo);

            // Returns the Codigo the entity carries after SaveOrUpdate.
            return aditivoNovo.Codigo;
        }
        #endregion

        #region ObterAditivosPorDadoAdicional
        /// <summary>
        /// Failures never escape this method; callers must test HasError on the result.
        /// </summary>
        public Result<IList<AditivoGetContract>> ObterAditivosPorDadoAdicional(int oidDadoAdicional, int oidItem = 0)
        {
            try
            {
                // Only zero is refused; a negative oid goes on to the repository.
                if (oidDadoAdicional == 0)
                    throw new ServiceLayerException("Parâmentro oidDadoAdicional deve ser maior que 0");

                IList<Aditivo> aditivos;

                // Item oids above DADOS_DO_CADASTRO_ADICIONAL_ULTIMO filter by element. Anything
                // at or below it, including the default 0, returns every value of the type.
                if (oidItem > (int)EnumDadoAdicional.DADOS_DO_CADASTRO_ADICIONAL_ULTIMO)
                    aditivos = AditivoRepository.Repository.ObterAditivos(oidItem, oidDadoAdicional);
                else
                    aditivos = AditivoRepository.Repository.ObterAditivosPorTipo(oidDadoAdicional);

                IList<AditivoGetContract> aditivosRetorno = null;

                // A null repository result gives a successful Result whose Data is null, not an
                // empty list.
                if (aditivos != null)
                {
                    aditivosRetorno = aditivos.TransformList<AditivoGetContract>();
                }
                return new Result<IList<AditivoGetContract>> { HasError = false, Data = aditivosRetorno, Error = null };
            }
            catch (Exception ex)
            {
                // Every exception, including the zero-oid check above, becomes HasError with only
                // its Message kept as UserMessage.
                return new Result<IList<AditivoGetContract>>
                {
                    HasError = true,
                    Data = null,
                    Error = new Error
                    {
                        UserMessage = ex.Message
                    }
                };
            }
        }

        #endregion

    }
}
