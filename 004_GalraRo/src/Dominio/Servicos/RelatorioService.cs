/*
 * Exposes report-template operations as a per-call WCF service, wrapping each call in a
 * Spring-managed transaction. Reads go through the template repository and are mapped to contract
 * types with Transform/TransformList. A null result from the repository passes through to the
 * caller as null. Listing templates for printing optionally resolves a branch first and then
 * narrows the result by the user's permission. Saving loads or creates a template, applies the
 * contract's fields fluently and persists at the end of the chain.
 */
using GalraRo.Comum.Servicos;
using Spring.Transaction.Interceptor;
using System.Collections.Generic;
using System.Data;
using GalraRo.Data.Pagging;
using System.Linq;
using System.ServiceModel;
using GalraRo.Comum.Contratos.Relatorio;
using GalraRo.Core;
using GalraRo.Entidades.Comum.Relatorio;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Seguranca;
using GalraRo.Repositorios.Comum.Relatorio;
using GalraRo.Repositorios.Empresa;
using GalraRo.Spring.Data;

namespace GalraRo.Dominio.Servicos
{
    /// <summary>
    /// PerCall gives each request a fresh instance, so no state is carried between calls.
    /// </summary>
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class RelatorioService : IRelatorioService
    {
        [Transaction(IsolationLevel.ReadUncommitted)]
        public void ExcluirTemplates(IList<int> codigosTemplates)
        {
            DomainBaseRepository<Template, ITemplateRepository>.Repository.ExcluirTemplates(codigosTemplates);
        }

        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public PageMessage<ListarTemplateRelatorioContract> ListarTemplates(FiltrosListarTemplateRelatorioContract filtros)
        {
            PageMessage<Template> page = DomainBaseRepository<Template, ITemplateRepository>.Repository.Listar(filtros);

            // A null page from the repository yields null rather than an empty page.
            return page?.Transform<PageMessage<ListarTemplateRelatorioContract>>();
        }

        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public IList<ListarTemplateRelatorioContract> ListarTemplatesImpressao(string siglaFuncionalidade, string siglaAcao, int? codigoUsuario, string codigoFilial = null)
        {
            // Starts at 0, not null, so the repository gets 0 both when no branch code is given
            // and when the code matches no branch.
            int? oidFilial = 0;

            if (!string.IsNullOrEmpty(codigoFilial))
            {
                var filial = DomainBaseNoRules<Filial, IFilialRepository>.Repository.Obter(codigoFilial);
                if (filial != null)
                    oidFilial = filial.Oid;
            }

            var list = DomainBaseRepository<Template, ITemplateRepository>.Repository.Listar(siglaFuncionalidade, siglaAcao, oidFilial);

            // An empty result returns null, not an empty list, so callers must handle null.
            if (list == null || !list.Any())
                return null;

            if (codigoUsuario != null)
            {
                Usuario usuario = Usuario.Obter(codigoUsuario.Value);
                if (usuario != null)
                {
                    bool? selecionarTemplate = usuario.VerificarPermissaoAcao("SEGURANCA_RELATORIOS", "PERMITIR_SELECIONAR_TEMPLATE", true);
                    // The check fails both on false and on a null answer, so only an explicit true
                    // keeps the full list.
                    if (selecionarTemplate != true)
                        return list.Where(t => t.Acoes.Any(a => a.Acao.Sigla == siglaAcao && a.Padrao)).Take(1).TransformList<ListarTemplateRelatorioContract>();
                }
            }

            return list.TransformList<ListarTemplateRelatorioContract>();
        }

        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public TemplateRelatorioContract ObterTemplate(int codigo)
        {
            Template template = DomainBaseRepository<Template, ITemplateRepository>.Repository.Get(codigo);
            TemplateRelatorioContract contract = template?.Transform<TemplateRelatorioContract>();

            return contract;
        }

        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public TemplateRelatorioContract ObterTemplatePadrao(string siglaFuncionalidade, string siglaAcao, int usuarioLogadoOidUsuario)
        {
            Template template = DomainBaseRepository<Template, ITemplateRepository>.Repository.ObterPadrao(siglaFuncionalidade, siglaAcao);
            return template?.Transform<TemplateRelatorioContract>();
        }

        [Transaction(IsolationLevel.ReadUncommitted)]
        public void SalvarTemplate(SalvarTemplateRelatorioContract templateContract)
        {
            // A null Codigo creates a new Template; otherwise the existing one is loaded and
            // updated in place.
            Template template = templateContract.Codigo != null ? DomainBaseRepository<Template, ITemplateRepository>.Repository.Get(templateContract.Codigo.Value) : new Template();

            // SaveOrUpdate comes last in the chain, so description, active flag, actions and file
            // are all applied before persisting.
            template.Descricao(templateContract.Descricao)
                    .Ativo(templateContract.Ativo)
                    .AtualizarAcoes(templateContract.Acoes)
                    .AtualizarArquivo(templateContract.Template)
                    .SaveOrUpdate();
        }
    }
}
