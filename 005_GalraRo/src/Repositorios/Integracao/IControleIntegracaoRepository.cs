/*
 * ControleIntegracao repository with one lookup matched by the key fields of a contract and one
 * batch fetch.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Contracts.Integracao;
using GalraRo.Domain.Orcamento.Entities.Integracao;
using System.Collections.Generic;

namespace GalraRo.Repositorios.Integracao
{
    [ObjectMap("ControleIntegracaoRepository")]
    public interface IControleIntegracaoRepository : IRepositoryBase<ControleIntegracao>
    {
        ControleIntegracao ObterPelaChave(ControleIntegracaoContract controleIntegracaoContract);
        /// <summary>
        /// Takes an array of primary keys under one integration oid, so many records come back in
        /// one call, and it defaults to somenteLeitura = true.
        /// </summary>
        IList<ControleIntegracao> ObterListaPorChavePrimaria(int oidIntegracao, string[] chavesPrimarias, bool somenteLeitura = true);
    }
}
