/*
 * Reads Aditivo records through the NHibernate session inherited from RepositoryBase. Each lookup
 * matches an item against a DadoAdicional and returns the entity, one projected column, a row
 * count or a page. Most lookups drop item code 7 and codes below zero, and some also drop zero.
 * Several queries are marked cacheable or read-only. ObterDadosConfiguracaoEmailFinanceiro runs
 * raw SQL over six fixed definition codes and builds a ConfiguracaoEmail only when all six values
 * are present. Listar builds a filtered, paged query and throws when nothing matches.
 */
using GalraRo.Core.Exceptions;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Comum;
using GalraRo.Financeiro.Dominio.Entidades;
using GalraRo.Integracao.Contratos;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data.NHibernate;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;
using Spring.Transaction.Interceptor;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace GalraRo.Dominio.Repositorios
{
    public class AditivoRepository : RepositoryBase<Aditivo>, IAditivoRepository
    {
        /// <summary>
        /// codigoItem is compared as its decimal string (42 becomes "42") with ValorTexto, together
        /// with the DadoAdicional code. Take(1) with no ordering returns one matching row of the
        /// database's choosing, or null when none matches.
        /// </summary>
        public Aditivo ObterPorTipo(int codigoItem, int codigoTipo)
        {
            Aditivo aditivo = null;
            var valorFiltro = codigoItem.ToString().Trim();

            return Session.QueryOver(() => aditivo)
                          .Where(() => aditivo.ValorTexto == valorFiltro)
                          .Where(() => aditivo.DadoAdicional.Codigo == codigoTipo)
                          .Take(1)
                          .SingleOrDefault();
        }


        /// <summary>
        /// Matches on OidItem and on the joined DadoAdicional's OidTipo rather than on codes and
        /// text. Because of the extra conditions, an oidItem below zero or equal to 7, or a type of
        /// 7 or less, always yields null.
        /// </summary>
        public Aditivo ObterPeloTipoDadoAdicional(int oidItem, int oidTipoDadoAdicinal, bool somenteLeitura = true)
        {
            Aditivo aditivo = null;
            DadoAdicional dadoAdicional = null;

            var consulta = Session.QueryOver(() => aditivo)
                                  .JoinAlias(() => aditivo.DadoAdicional, () => dadoAdicional)
                                  .Where(() => aditivo.OidItem == oidItem)
                                  .Where(() => dadoAdicional.OidTipo == oidTipoDadoAdicinal)
                                  .Where(() => aditivo.OidItem >= 0)
                                  .Where(() => aditivo.OidItem != 7)
                                  .Where(() => dadoAdicional.OidTipo > 7);

            // By default the query is read-only, so changes made to the returned entity are not
            // flushed by NHibernate; pass false when the caller will modify and save it.
            if (somenteLeitura)
                consulta.ReadOnly();

            var resultado = consulta.Take(1).SingleOrDefault();

            return resultado;
        }

        /// <summary>
        /// Uses the same filter as ObterPorTipo but projects only the linked Item's code.
        /// SingleOrDefault&lt;int&gt; yields 0 when no row matches.
        /// </summary>
        public int ObterCodigoItemPorTipo(int codigoItem, int codigoTipo)
        {
            Aditivo aditivo = null;
            var valorFiltro = codigoItem.ToString().Trim();

            return Session.QueryOver(() => aditivo)
                          .Where(() => aditivo.ValorTexto == valorFiltro)
                          .Where(() => aditivo.DadoAdicional.Codigo == codigoTipo)
                          .Select(Projections.Property(() => aditivo.Item.Codigo))
                          .Take(1).SingleOrDefault<int>();
        }

        /// <summary>
        /// No match returns 0.0, and an oidItem of zero, below zero or 7 never matches. Cacheable()
        /// lets repeated identical calls be answered from NHibernate's query cache when that cache
        /// is enabled.
        /// </summary>
        public double ObterValorNumerico(int oidItem, int oidDadoAdicional)
        {
            Aditivo aditivo = null;
            var resultado = Session.QueryOver(() => aditivo)
                                   .Where(() => aditivo.Item.Codigo == oidItem)
                                   .Where(() => aditivo.Item.Codigo > 0 && aditivo.Item.Codigo != 7)
                                   .Where(() => aditivo.DadoAdicional.Codigo == oidDadoAdicional)
                                   .Select(Projections.Property(() => aditivo.ValorNumerico))
                                   .Cacheable()
                                   .Take(1).SingleOrDefault<double>();
            return resultado;
        }

        /// <summary>
        /// Returns the stored text with trailing whitespace removed ("ABC   " becomes "ABC"), or
        /// null when no row matches.
        /// </summary>
        public string ObterValorTexto(int oidItem, int oidDadoAdicional)
        {
            Aditivo aditivo = null;
            var resultado = Session.QueryOver(() => aditivo)
                                   .Where(() => aditivo.Item.Codigo == oidItem)
                                   .Where(() => aditivo.Item.Codigo > 0 && aditivo.Item.Codigo != 7)
                                   .Where(() => aditivo.DadoAdicional.Codigo == oidDadoAdicional)
                                   .Select(Projections.Property(() => aditivo.ValorTexto))
                                   .Cacheable()
                                   .Take(1).SingleOrDefault<string>();
            return resultado?.TrimEnd();
        }

        /// <summary>
        /// Counts rows of the DadoAdicional whose ValorNumerico exactly equals the double given,
        /// for item codes of zero or above except 7. It returns true when at least one such row
        /// exists.
        /// </summary>
        public bool ValidarValorNumericoConfigurado(int oidDadoAdicional, double valorNumericoValidar)
        {
            Aditivo aditivo = null;
            var totalRegistro = Session.QueryOver(() => aditivo)
                                       .Where(() => aditivo.Item.Codigo >= 0)
                                       .Where(() => aditivo.Item.Codigo != 7)
                                       .Where(() => aditivo.DadoAdicional.Codigo == oidDadoAdicional)
                                       .Where(() => aditivo.ValorNumerico == valorNumericoValidar)
                                       .Select(Projections.RowCount())
                                       .Cacheable()
                                       .SingleOrDefault<int>();

            return totalRegistro > 0;
        }

        /// <summary>
        /// Through Spring's transaction interception the call runs read-only at read-uncommitted
        /// isolation, so rows that other transactions have not yet committed can be read.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public Aditivo ObterAditivo(int codigoItem, int codigoTipo)
        {
            Aditivo aditivoAlias = null;
            var resultado = Session.QueryOver(() => aditivoAlias)
                .Where(() => aditivoAlias.Item.Codigo == codigoItem)
                .Where(() => aditivoAlias.Item.Codigo > 0 && aditivoAlias.Item.Codigo != 7)
                .Where(() => aditivoAlias.DadoAdicional.Codigo == codigoTipo)
                .Cacheable().Take(1).SingleOrDefault();
            return resultado;
        }

        /// <summary>
        /// Uses the same filters as ObterAditivo but returns every match. When nothing matches it
        /// returns an empty list, not null.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public IList<Aditivo> ObterAditivos(int codigoItem, int codigoTipo)
        {
            Aditivo aditivoAlias = null;
            var resultado = Session.QueryOver(() => aditivoAlias)
                .Where(() => aditivoAlias.Item.Codigo == codigoItem)
                .Where(() => aditivoAlias.Item.Codigo > 0 && aditivoAlias.Item.Codigo != 7)
                .Where(() => aditivoAlias.DadoAdicional.Codigo == codigoTipo)
                .Cacheable().List();
            return resultado;
        }

        /// <summary>
        /// The SQL keeps only non-null, non-empty SVALOR rows and groups them by definition and
        /// value. A definition holding several distinct values therefore gives several rows, and
        /// the loop keeps whichever row comes last. AliasToBean fills only OidDefinicao, ValorTexto
        /// and OidItem.
        /// </summary>
        public ConfiguracaoEmail ObterDadosConfiguracaoEmailFinanceiro()
        {
            // Each setting starts as "", so a definition with no row fails the completeness check
            // below.
            string Servidor = "";
            string Porta = "";
            string Usuario = "";
            string Senha = "";
            string Assunto = "";
            string Destinatario = "";

            //Retorna todos os registros (Items de Email) atrelados na tabela de aditivos.
            IList<Aditivo> aditivos = Session.CreateSQLQuery(@"select A.RDEFINICAO OidDefinicao, A.SVALOR ValorTexto, MAX(A.RITEM)  OidItem
from aditivo a  (NOLOCK)
where A.RDEFINICAO in ( 37556, 37553, 37550, 37547, 37544, 37541)
AND A.SVALOR IS NOT NULL AND A.SVALOR <> ''
GROUP BY A.RDEFINICAO, A.SVALOR")
                .SetResultTransformer(Transformers.AliasToBean(typeof(Aditivo))).List<Aditivo>();

            // Para cada uma das lista de registros acima, serão aplicados um valor string vinculado a definição do tipo do mesmo.
            foreach (var item in aditivos)
            {
                // Each row sets at most one field, chosen by its definition code.
                if (item.OidDefinicao == 37541) Servidor = item.ValorTexto?.TrimEnd();
                if (item.OidDefinicao == 37544) Porta = item.ValorTexto?.TrimEnd();
                if (item.OidDefinicao == 37547) Usuario = item.ValorTexto?.TrimEnd();
                if (item.OidDefinicao == 37550) Senha = item.ValorTexto?.TrimEnd();
                if (item.OidDefinicao == 37553) Assunto = item.ValorTexto?.TrimEnd();
                if (item.OidDefinicao == 37556) Destinatario = item.ValorTexto?.TrimEnd();
            }

            // Caso algum dos valores acima corresponda a ""(vazio), significa que no banco de dados há algum registro vazio ou sem registro, retornando assim nulo.
            if (Servidor != "" && Porta != "" && Usuario != "" && Senha != "" && Assunto != "" && Destinatario != "")
            {
                // Destinatario is stored as EmailAdministrador.
                ConfiguracaoEmail objConfiguracaoFinanceiro = new ConfiguracaoEmail();
                objConfiguracaoFinanceiro.Servidor = Servidor;
                objConfiguracaoFinanceiro.Porta = Porta;
                objConfiguracaoFinanceiro.Usuario = Usuario;
                objConfiguracaoFinanceiro.Senha = Senha;
                objConfiguracaoFinanceiro.Assunto = Assunto;
                objConfiguracaoFinanceiro.EmailAdministrador = Destinatario;

                return objConfiguracaoFinanceiro;
            }              

            return null;
        }


        /// <summary>
        /// Returns every Aditivo of this DadoAdicional code across all items with a code above zero
        /// other than 7.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public IList<Aditivo> ObterAditivosPorTipo(int codigoTipo)
        {
            Aditivo aditivoAlias = null;
            var resultado = Session.QueryOver(() => aditivoAlias)
                .Where(() => aditivoAlias.Item.Codigo > 0 && aditivoAlias.Item.Codigo != 7)
                .Where(() => aditivoAlias.DadoAdicional.Codigo == codigoTipo)
                .Cacheable().List();
            return resultado;
        }

        /// <summary>
        /// Listar
        /// </summary>
        /// <param name="filtro">Conteudo de filtro</param>
        public PageMessage<Aditivo> Listar(FiltroCodigoIntegracaoContract filtro)
        {
            Aditivo aditivo = null;
            DadoAdicional dadoAdicional = null;

            // DadoAdicional code 38599 passes both Or groups whatever its OidTipo. Any other
            // DadoAdicional needs a code above 100000 and an OidTipo equal to
            // filtro.TipoDadoAdicionalIntegracao. For example, code 100500 with another OidTipo is
            // excluded, while 38599 is kept.
            var query = Session.QueryOver(() => aditivo)
                               .JoinAlias(() => aditivo.DadoAdicional, () => dadoAdicional)
                               .Where(() => aditivo.OidItem >= 0)
                               .Where(() => aditivo.OidItem != 7)
                               .And(Restrictions.Or(Restrictions.Where(() => dadoAdicional.Codigo > 100000),
                                                    Restrictions.Where(() => dadoAdicional.Codigo == 38599)))
                               .And(Restrictions.Or(Restrictions.Where(() => dadoAdicional.OidTipo == filtro.TipoDadoAdicionalIntegracao),
                                                    Restrictions.Where(() => dadoAdicional.Codigo == 38599)));
            // A TipoIntegracao of 7 or less leaves the results unfiltered by the DadoAdicional's
            // OidItem.
            if (filtro.TipoIntegracao > 7)
                query.Where(() => dadoAdicional.OidItem == filtro.TipoIntegracao);
            // A null or empty CodigoParceiro skips the ValorTexto match.
            if (!string.IsNullOrEmpty(filtro.CodigoParceiro))
                query.Where(() => aditivo.ValorTexto == filtro.CodigoParceiro);

            // Results are sorted by descending OidItem, then the filter's page number and size are
            // passed to Page.
            var resultado = query.OrderBy(() => aditivo.OidItem).Desc
                .Page(new PageMessage { ActualPage = filtro.NumeroPagina, PageSize = filtro.TamanhoPagina });

            // An empty result raises RegisterNotFoundException instead of returning an empty page,
            // so callers must handle the exception.
            if (resultado == null || !resultado.HasEntities)
                throw new RegisterNotFoundException();

            return resultado;
        }
    }
}
