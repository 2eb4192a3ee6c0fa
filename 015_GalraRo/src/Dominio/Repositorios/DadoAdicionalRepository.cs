/*
 * Reads additional-data records through NHibernate QueryOver, mostly as cacheable queries limited
 * by fixed codes. The name lookup builds on the by-type list: it prefers the record whose item
 * code is 2121 and otherwise falls back to the first record of that type. The per-client listing
 * starts from Aditivo rows and joins their additional data and its category. It copies each row
 * into a new DadoAdicional whose Descricao holds the aditivo's first filled value. The other
 * lookups fetch by code, by item and type, or by name prefix.
 */
using GalraRo.Comum;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data.NHibernate;
using NHibernate.Criterion;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GalraRo.Dominio.Repositorios
{
    public class DadoAdicionalRepository : RepositoryBase<DadoAdicional>, IDadoAdicionalRepository
    {
        /// <summary>
        /// Returns the empty string when the type has no records. If a matching 2121 record has a
        /// null Valor, the method returns null, because the fallback only runs when ret equals the
        /// empty string.
        /// </summary>
        public string ObterNomeDadoAdicionalClienteMais()
        {
            var ret = string.Empty;

            var dadosAdicionais = ObterDadosAdicionaisPeloTipo(TipoDadoAdicional.ClienteMais);

            // This filter runs in memory over the list that is already loaded, not in SQL.
            var dadoAdicional = dadosAdicionais.Where(i => i.OidItem == 2121).FirstOrDefault();

            if (dadoAdicional != null) 
                ret = dadoAdicional.Valor;

            //Se não retornar um dado adicional tenho que obter o primeiro dado adicional da lista, que é o correto.
            if (ret == string.Empty && dadosAdicionais != null && dadosAdicionais.Count > 0)
                ret = dadosAdicionais.FirstOrDefault().Valor;

            return ret;
        }

        /// <summary>
        /// Because of the Codigo &gt; 7 condition, any code of 7 or less returns null. In the
        /// default read-only mode, the session does not save changes made to the returned entity.
        /// </summary>
        public DadoAdicional Obter(int oidDadoAdicional, bool somenteLeitura = true)
        {
            DadoAdicional alias = null;

            var query = Session.QueryOver<DadoAdicional>(() => alias)
                               .Where(() => alias.Codigo == oidDadoAdicional)
                               .Where(() => alias.Codigo > 7);

            if (somenteLeitura)
                query.ReadOnly();

            // Take(1) with SingleOrDefault gives null when nothing matches, and Cacheable lets the
            // result come from NHibernate's query cache when that cache is enabled.
            return query.Cacheable().Take(1).SingleOrDefault();
        }

        /// <summary>
        /// The item code must be positive and not 7, so a codigoItem of 0 or 7 always yields null.
        /// </summary>
        public DadoAdicional ObterPorTipo(int codigoItem, int codigoTipo)
        {
            DadoAdicional alias = null;

            return Session.QueryOver<DadoAdicional>(() => alias)
                          .Where(() => alias.Item.Codigo == codigoItem)
                          .Where(() => alias.Tipo.Codigo == codigoTipo)
                          .Where(() => alias.Item.Codigo > 0 && alias.Item.Codigo != 7)
                          .Cacheable().Take(1)
                          .SingleOrDefault();
        }

        /// <summary>
        /// Only records with Codigo above 100000 under item 2128 qualify. Sorting by Valor happens
        /// in memory, and the returned sequence is deferred, so it sorts again each time it is
        /// enumerated.
        /// </summary>
        public IEnumerable<DadoAdicional> ObterDadosAdicionais()
        {
            DadoAdicional dadoAdicionalAlias = null;

            var lista = Session.QueryOver(() => dadoAdicionalAlias)
                                            .Where(() => dadoAdicionalAlias.Codigo > 100000)
                                            .Where(() => dadoAdicionalAlias.Item.Codigo == 2128)
                                            .Where(() => dadoAdicionalAlias.Item.Codigo > 0 && dadoAdicionalAlias.Item.Codigo != 7)
                                       .Cacheable()
                                       .List();

            var retorno = lista.OrderBy(d => d.Valor);
            return retorno;
        }

        /// <summary>
        /// Read-only defaults to false here, unlike Obter, so the returned entities are tracked
        /// unless the caller asks otherwise.
        /// </summary>
        public IList<DadoAdicional> ObterDadosAdicionaisPeloTipo(TipoDadoAdicional tipo, bool somenteLeitura = false)
        {
            DadoAdicional dadoAdicionalAlias = null;

            var query = Session.QueryOver(() => dadoAdicionalAlias)
                                            .Where(() => dadoAdicionalAlias.Tipo.Codigo == (int)tipo)
                                            .Cacheable();

            // ReadOnly changes the query in place, so its return value does not need to be kept.
            if (somenteLeitura) query.ReadOnly();

            var lista = query.List();

            return lista;
        }

        /// <summary>
        /// Builds descriptive copies of the additional data attached to one client through its
        /// aditivos. Types 1022 and 25001 are excluded, along with the same code and item limits
        /// used by ObterDadosAdicionais.
        /// </summary>
        public IEnumerable<DadoAdicional> ObterDadosAdicionais(Entidades.Cliente.Cliente indicador)
        {
            Aditivo aditivoAlias = null;
            DadoAdicional dadoAdicionalAlias = null;
            Categoria categoriaAlias = null;

            var listaAditivoIndicador = Session.QueryOver(() => aditivoAlias)
                                               .JoinAlias(a => a.DadoAdicional, () => dadoAdicionalAlias)
                                               .JoinAlias(() => dadoAdicionalAlias.Tipo, () => categoriaAlias)
                                               .Where(() => aditivoAlias.Item.Codigo == indicador.Codigo)
                                               .Where(() => aditivoAlias.Item.Codigo > 0 && aditivoAlias.Item.Codigo != 7)
                                               .Where(() => dadoAdicionalAlias.Codigo > 100000)
                                               .Where(() => dadoAdicionalAlias.Item.Codigo == 2128)
                                               .WhereRestrictionOn(() => dadoAdicionalAlias.Tipo.Codigo).Not.IsIn(new object[] { "1022", "25001" })
                                               .List();

            List<DadoAdicional> listaDadosAdicionaisIndicador = new List<DadoAdicional>();

            string descricao;
            // Descricao takes the first filled value in this order: date-time, number, short text,
            // long text. Dates and numbers use the invariant culture, so 3.5 becomes "3.5" on any
            // server locale. An aditivo with no filled value gives a null Descricao.
            foreach (var da in listaAditivoIndicador)
            {
                // Reset on every pass so that a value from the previous aditivo never carries
                // over.
                descricao = null;
                if (da.ValorDataHora.HasValue)
                {
                    descricao = da.ValorDataHora.Value.ToString(CultureInfo.InvariantCulture);
                }
                else if (da.ValorNumerico.HasValue)
                {
                    descricao = da.ValorNumerico.Value.ToString(CultureInfo.InvariantCulture);
                }
                else if (!string.IsNullOrEmpty(da.ValorTexto))
                {
                    descricao = da.ValorTexto;
                }
                else if (!string.IsNullOrEmpty(da.ValorTextoLongo))
                {
                    descricao = da.ValorTextoLongo;
                }

                // Descricao is set on a new copy, so the loaded entity stays unchanged.
                listaDadosAdicionaisIndicador.Add
                (
                    new DadoAdicional
                    {
                        Codigo = da.DadoAdicional.Codigo,
                        Item = da.DadoAdicional.Item,
                        Tipo = da.DadoAdicional.Tipo,
                        Valor = da.DadoAdicional.Valor,
                        Descricao = descricao
                    }
                );
            }

            var retorno = listaDadosAdicionaisIndicador.OrderBy(d => d.Valor);
            return retorno;
        }

        /// <summary>
        /// Case-insensitive prefix match on Valor; unlike the other lookups, it applies no code
        /// filter, caching or ordering.
        /// </summary>
        public IList<DadoAdicional> ListarPorNome(string nome)
        {
            DadoAdicional dadoAdicionalAlias = null;

            var lista = Session.QueryOver(() => dadoAdicionalAlias)
                           .WhereRestrictionOn(() => dadoAdicionalAlias.Valor)
                           .IsInsensitiveLike(nome, MatchMode.Start)
                           .List();

            return lista;
        }
    }
}
