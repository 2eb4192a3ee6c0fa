/*
 * Reads and deletes report templates through the Session inherited from RepositoryBase. One
 * listing pages through templates filtered by code and description. Another picks the active
 * templates bound to a feature and an action, preferring links to a given branch over unbound
 * ones. ObterPadrao returns the one flagged as default, and ExcluirTemplates removes templates in
 * bulk together with their action links.
 */
using System.Collections.Generic;
using GalraRo.Comum.Contratos.Relatorio;
using GalraRo.Core.Exceptions;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Comum.Relatorio;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Seguranca;
using GalraRo.Repositorios.Comum.Relatorio;
using GalraRo.Spring.Data.NHibernate;
using NHibernate.Criterion;

namespace GalraRo.Dominio.Repositorios.Relatorio
{
    public class TemplateRepository : RepositoryBase<Template>, ITemplateRepository
    {
        /// <summary>
        /// Bulk HQL deletes bypass mappings and cascades. The TemplateAcao rows that point at each
        /// template are therefore removed first, and the template rows go after them, once nothing
        /// references them.
        /// </summary>
        public void ExcluirTemplates(IList<int> codigosTemplates)
        {
            Session.CreateQuery("delete TemplateAcao t where t.Template.Codigo in (:codigos)").SetParameterList("codigos", codigosTemplates).ExecuteUpdate();
            Session.CreateQuery("delete Template t where t.Codigo in (:codigos)").SetParameterList("codigos", codigosTemplates).ExecuteUpdate();
        }
        /// <summary>
        /// Both filters are optional, and Descricao matches anywhere in the text, so "abc" finds
        /// "xabcx". A null page or an empty result throws RegisterNotFoundException rather than
        /// returning an empty page.
        /// </summary>
        public PageMessage<Template> Listar(FiltrosListarTemplateRelatorioContract filtros)
        {
            var query = Session.QueryOver<Template>();

            if (filtros.Codigo.HasValue)
                query.Where(q => q.Codigo == filtros.Codigo.Value);

            if (!string.IsNullOrEmpty(filtros.Descricao))
                query.WhereRestrictionOn(q => q.Descricao).IsLike(filtros.Descricao, MatchMode.Anywhere);

            var message = query.Page<Template>(new PageMessage
            {
                ActualPage = filtros.NumeroPagina,
                PageSize = filtros.TamanhoPagina
            });


            if (message == null || !message.HasEntities)
                throw new RegisterNotFoundException();

            return message;
        }
        /// <summary>
        /// First looks for active templates whose action link matches the feature and action sigla.
        /// When oidFilial is above 7, say 12, the link must also belong to branch 12. If that finds
        /// nothing, it repeats the search limited to links with no branch, so branch-specific
        /// templates win over general ones.
        /// </summary>
        public IList<Template> Listar(string siglaFuncionalidade, string siglaAcao, int? oidFilial)
        {
            Template templateAlias = null;
            TemplateAcao templateAcaoAlias = null;
            Acao acaoAlias = null;
            Filial filialAlias = null;
            Funcionalidade funcionalidadeAlias = null;
            var queryOver = Session.QueryOver(() => templateAlias)
                                .JoinAlias(() => templateAlias.Acoes, () => templateAcaoAlias)
                                .JoinAlias(() => templateAcaoAlias.Acao, () => acaoAlias)
                                .JoinAlias(() => acaoAlias.Funcionalidade, () => funcionalidadeAlias);

            // For a null oidFilial, or one of 7 or less, no branch condition is added and links to
            // any branch match.
            if (oidFilial.HasValue && oidFilial > 7)
                queryOver.JoinAlias(() => templateAcaoAlias.Filial, () => filialAlias)
                         .Where(()=> filialAlias.Oid == oidFilial);

            var resultado = queryOver.Where(() => templateAlias.Ativo)
                                 .Where(() => funcionalidadeAlias.Sigla == siglaFuncionalidade)
                                 .Where(() => acaoAlias.Sigla == siglaAcao)
                                 .List();

            if (resultado != null && resultado.Count > 0)
                return resultado;

            return Session.QueryOver(() => templateAlias)
                          .JoinAlias(() => templateAlias.Acoes, () => templateAcaoAlias)
                          .JoinAlias(() => templateAcaoAlias.Acao, () => acaoAlias)
                          .JoinAlias(() => acaoAlias.Funcionalidade, () => funcionalidadeAlias)
                          .Where(Restrictions.IsNull(Projections.Property(() => templateAcaoAlias.Filial)))
                          .Where(() => templateAlias.Ativo)
                          .Where(() => funcionalidadeAlias.Sigla == siglaFuncionalidade)
                          .Where(() => acaoAlias.Sigla == siglaAcao)
                          .List();
        }
        /// <summary>
        /// Returns the first active template whose link for this feature and action is flagged
        /// Padrao, or null when there is none. No order is set, so with several matches the
        /// database chooses which one.
        /// </summary>
        public Template ObterPadrao(string siglaFuncionalidade, string siglaAcao)
        {
            Template templateAlias = null;
            TemplateAcao templateAcaoAlias = null;
            Acao acaoAlias = null;
            Funcionalidade funcionalidadeAlias = null;
            return Session.QueryOver(() => templateAlias)
                          .JoinAlias(() => templateAlias.Acoes, () => templateAcaoAlias)
                          .JoinAlias(() => templateAcaoAlias.Acao, () => acaoAlias)
                          .JoinAlias(() => acaoAlias.Funcionalidade, () => funcionalidadeAlias)
                          .Where(() => templateAlias.Ativo)
                          .Where(() => funcionalidadeAlias.Sigla == siglaFuncionalidade)
                          .Where(() => acaoAlias.Sigla == siglaAcao)
                          .Where(() => templateAcaoAlias.Padrao)
                          .Take(1).SingleOrDefault();
        }
    }
}
