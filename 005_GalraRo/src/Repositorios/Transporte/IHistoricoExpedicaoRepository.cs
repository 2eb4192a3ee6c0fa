/*
 * Declares queries over shipment history by order number: entries of one
 * SituacaoHistoricoExpedicao type and the expected delivery date.
 */
using GalraRo.Data;
using GalraRo.Entidades.Transporte;
using GalraRo.Transporte;
using System;
using System.Collections.Generic;
using GalraRo.Core;

namespace GalraRo.Repositorios.Transporte
{
    [ObjectMap("HistoricoExpedicaoRepository")]
    public interface IHistoricoExpedicaoRepository : IRepositoryBase<HistoricoExpedicao>
    {
        IList<HistoricoExpedicao> ObterPorSituacao(int numOrd, SituacaoHistoricoExpedicao tipo);

        /// <summary>
        /// Returns a non-nullable DateTime, so the signature has no null value to report that a
        /// date is missing.
        /// </summary>
        DateTime ObterDataPrevisaoEntrega(int numOrdemNotaSaida);
    }
}
