/*
 * Reads client cost centers through the NHibernate session inherited from RepositoryBase, and
 * marks every query cacheable. Listar filters by a case-insensitive name prefix, then either by
 * one client id or, for ids of 7 or less, by every client id up to 7. ObterNome looks up one name
 * by row id and hands back an empty string rather than null.
 */
using GalraRo.Domain.Orcamento.Entities.Cliente;
using GalraRo.Repositorios.Cliente;

using GalraRo.Spring.Data.NHibernate;
using NHibernate.Criterion;
using System.Collections.Generic;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Repositories.Cliente
{
    public class ClienteCentroCustoRepository : RepositoryBase<ClienteCentroCusto>, IClienteCentroCustoRepository
    {
        public IList<ClienteCentroCusto> Listar(int oidCliente, string nomeCentroCusto)
        {
            if (oidCliente <= 7)//Retorna os elementos de código menor ou igual a 7.
            {
                // Every input of 7 or less, such as 0 or -3, becomes 7, so they all run the same
                // query and get the same list.
                oidCliente = 7;
                // MatchMode.Start makes this a prefix match, so a search for "adm" also finds
                // "Administrativo", whatever the letter case.
                var listaPadrao = Session.QueryOver<ClienteCentroCusto>()
                    .WhereRestrictionOn(x => x.NomeCentroCusto).IsInsensitiveLike(nomeCentroCusto, MatchMode.Start) //português brasileiro sendo sensitive
                    .Where(x => x.OidCliente <= oidCliente) 
                    .OrderBy(x => x.NomeCentroCusto).Asc
                    .Cacheable().List();//Utilizando cache

                return listaPadrao;
            }
            //Demais clientes    
            var lista = Session.QueryOver<ClienteCentroCusto>()
                .WhereRestrictionOn(x => x.NomeCentroCusto).IsInsensitiveLike(nomeCentroCusto, MatchMode.Start) //português brasileiro sendo sensitive
                .Where(x => x.OidCliente == oidCliente)                
                .OrderBy(x => x.NomeCentroCusto).Asc
                .Cacheable().List();//Utilizando cache

            return lista;
        }      
        /// <summary>
        /// Obter o nome do centro de custo pelo ID.
        /// </summary>
        /// <param name="idCentroCusto"></param>
        /// <returns></returns>
        public string ObterNome(int idCentroCusto)
        {
            string retorno = string.Empty;
            // An id of zero or less skips the database entirely and returns the empty string.
            if (idCentroCusto > 0)
            {
                // Take(1) limits the projection to a single name, which SingleOrDefault returns,
                // or null when no row has this id.
                retorno = Session.QueryOver<ClienteCentroCusto>()
                    .Where(x => x.IdClienteCentroCusto == idCentroCusto)
                    .Select(Projections.Property<ClienteCentroCusto>(x => x.NomeCentroCusto))
                    .Cacheable().Take(1).SingleOrDefault<string>();//Utilizando cache
                // Turning null into an empty string means callers never receive null, whether or
                // not the id exists.
                if (retorno == null)
                    retorno = string.Empty;
            }
            return retorno;
        }
    }
}
