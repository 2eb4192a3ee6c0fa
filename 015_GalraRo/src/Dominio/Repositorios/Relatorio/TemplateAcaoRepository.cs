/*
 * Sets the Padrao flag to false on every TemplateAcao row tied to one Acao with a single HQL bulk
 * update, optionally leaving out the rows of one Template.
 */
using GalraRo.Spring.Data.NHibernate;
using System.Linq;
using System.Text;
using GalraRo.Entidades.Comum;
using GalraRo.Data;
using GalraRo.Repositorios.Comum.Relatorio;
using GalraRo.Entidades.Comum.Relatorio;
using GalraRo.Comum.Contratos.Relatorio;

namespace GalraRo.Dominio.Repositorios.Relatorio
{
    public class TemplateAcaoRepository : RepositoryBase<TemplateAcao>, ITemplateAcaoRepository
    {
        /// <summary>
        /// Atualiza o campo padrão para false as templatesAcao que forem do tipo acao passado
        /// porém não forem a do template passado
        /// </summary>
        /// <param name="templateAcao"></param>
        public void AtualizarPadraoAcao(TemplateAcao templateAcao)
        {
            // The base statement reaches every row of the Acao; the Template clause is appended
            // only for a nonzero code, so a template code of 0 resets every template of that Acao.
            StringBuilder sb = new StringBuilder("update TemplateAcao t set t.Padrao = false \r\n" +
                @"                                          where t.Acao.Codigo = :codigoAcao");

            int? codigoTemplate = null;
            if (templateAcao.Template.Codigo != 0)
            {
                sb.Append(" and t.Template.Codigo <> :codigoTemplate");
                codigoTemplate = templateAcao.Template.Codigo;
            }

            var retorno = Session.CreateQuery(sb.ToString())
                .SetInt32("codigoAcao", templateAcao.Acao.Codigo);

            // codigoTemplate is set only when the clause was appended, which keeps the bound
            // parameters in step with the names present in the query text.
            if (codigoTemplate.HasValue)
                retorno.SetInt32("codigoTemplate", codigoTemplate.Value);

            retorno.ExecuteUpdate();
        }
    }
}
