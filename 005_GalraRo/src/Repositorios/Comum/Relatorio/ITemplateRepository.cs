/*
 * Defines report template access. It deletes templates by a list of codes, lists them in pages by
 * filter or by feature and action acronyms with an optional branch, and fetches the default
 * template for a feature and action.
 */
using System.Collections.Generic;
using GalraRo.Comum.Contratos.Relatorio;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Comum.Relatorio;

namespace GalraRo.Repositorios.Comum.Relatorio
{
    [ObjectMap("TemplateRelatorioRepository")]
    public interface ITemplateRepository : IRepositoryBase<Template>
    {
        void ExcluirTemplates(IList<int> codigosTemplates);
        PageMessage<Template> Listar(FiltrosListarTemplateRelatorioContract filtros);
        /// <summary>
        /// oidFilial is a nullable int, so the branch may be left unset.
        /// </summary>
        IList<Template> Listar(string siglaFuncionalidade, string siglaAcao, int? oidFilial);
        Template ObterPadrao(string siglaFuncionalidade, string siglaAcao);
    }
}
