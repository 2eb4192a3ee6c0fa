/*
 * Returns the configured value of a third-party integration parameter for one integration. The
 * inputs are checked first. Then Descendencia must hold the integration as a child of category
 * 38601, and the parameter name must exist. Finally, parametrization is joined to parameter to
 * find the row for that integration and name. Each failed check raises an exception, and the
 * returned Valor is upper-cased and trimmed.
 */
using System;
using System.Linq;
using NHibernate;
using GalraRo.Entidades.Comum;
using GalraRo.Data;
using GalraRo.Repositorios;
using GalraRo.Spring.Data.NHibernate;
using GalraRo.Domain.Orcamento.Entities.Integracao;
using GalraRo.Repositorios.Integracao;
using GalraRo.Integracao;
using NHibernate.Linq;
using System.Transactions;
using GalraRo.Core.Exceptions;

namespace GalraRo.Integracao.Repositorios
{
    public class ParametrizacaoIntegracaoTerceirosRepository : RepositoryBase<ParametrizacaoIntegracaoTerceiros>, IParametrizacaoIntegracaoTerceirosRepository
    {
        public ParametrizacaoIntegracaoTerceiros Obter(int oidIntegracao, string nomeInterno)
        {
            int OID_INTEGRACAO_DESCENDENCIA = 38601;

            // Any oidIntegracao of 7 or less, including 0 and negative values, is rejected before
            // any query runs.
            if (oidIntegracao <= 7)
                throw new DomainLayerException("Oid Integração não foi informado - ParametrizacaoIntegracaoTerceiros");

            if (string.IsNullOrEmpty(nomeInterno) || string.IsNullOrEmpty(nomeInterno))
                throw new DomainLayerException(string.Format("Nome Interno [{0}] não foi informado - ParametrizacaoIntegracaoTerceiros", nomeInterno));

            // Trimming happens after the empty check, so a name of only spaces passes the check
            // and becomes an empty string. A name like " taxa " becomes "TAXA", which is the form
            // compared in both lookups below.
            nomeInterno = nomeInterno.ToUpper().Trim();

            // This returns one matching Descendencia or null. A row whose Codigo is 0 or less is
            // treated as missing too.
            var integracao = this.SelectQuery<Descendencia>(x => x.CategoriaInferior.Codigo == oidIntegracao && x.CategoriaSuperior.Codigo == OID_INTEGRACAO_DESCENDENCIA).ReadOnly().Take(1).SingleOrDefault();
            if (integracao == null || integracao.Codigo <= 0)
                throw new DomainLayerException(string.Format("Integração [{0}] não existe - Não achou descendencia para Oid {1}- ParametrizacaoIntegracaoTerceiros", oidIntegracao, oidIntegracao));


            // This lookup only confirms that the parameter exists. Its result is not used after
            // the check.
            var parametro = this.SelectQuery<ParametroIntegracaoTerceiros>(x => x.NomeInterno == nomeInterno).ReadOnly().Take(1).SingleOrDefault();
            if (parametro == null || parametro.Id <= 0)
                throw new DomainLayerException(string.Format("Parametro de Integração de Terceiros [{0}] não existe - ParametrizacaoIntegracaoTerceiros", nomeInterno));


            ParametroIntegracaoTerceiros parametroAlias = null;
            ParametrizacaoIntegracaoTerceiros parametrizacaoAlias = null;

            // The two earlier lookups only confirm existence. This join finds the actual pair, and
            // when the pair is absent it raises RegisterNotFoundException instead of
            // DomainLayerException.
            var result = Session.QueryOver(() => parametrizacaoAlias)
                               .JoinAlias(() => parametrizacaoAlias.Parametro, () => parametroAlias)
                               .Where(() => parametrizacaoAlias.OidIntegrador == oidIntegracao)
                               .Where(() => parametroAlias.NomeInterno == nomeInterno)
                               .ReadOnly()
                               .Take(1)
                               .SingleOrDefault();

            if (result == null)
                throw new RegisterNotFoundException();

            // The entity was loaded read-only, so this change to Valor is not flushed to the
            // database. Callers receive only the normalised value.
            result.Valor = result.Valor.ToUpper().Trim();
            return result;
        }
    }
}
