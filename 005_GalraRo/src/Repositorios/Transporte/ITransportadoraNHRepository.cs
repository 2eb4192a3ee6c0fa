/*
 * Declares carrier lookups: one TransportadoraNH by code, and the carriers for integration as
 * TransportadoraContract values.
 */
using GalraRo.Domain.Orcamento.Entities.Transporte;
using System.Collections.Generic;
using GalraRo.Transporte.Contratos;
using Spring.Transaction;
using GalraRo.Data;
using GalraRo.Core;
using GalraRo.Venda.Contratos.Orcamento.Transporte;

namespace GalraRo.Repositorios.Transporte
{
    [ObjectMap("TransportadoraNHRepository")]
    public interface ITransportadoraNHRepository : IRepositoryBase<TransportadoraNH>
    {
        TransportadoraNH ObterPorCodigo(string codigoTransportadora);
        /// <summary>
        /// Returns a plain list of contracts, not a PageMessage, even though a filter contract is
        /// used.
        /// </summary>
        IList<TransportadoraContract> ObterTransportadorasIntegracao(FiltrosPesquisaTransportadoraContract filtro);
    }
}
