/*
 * ControleRoteirizadorPedidoHistorico repository whose one query lists history entries by the id
 * of a ControleRoteirizacao record.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.Integracao;
using System.Collections.Generic;

namespace GalraRo.Repositorios.Integracao
{
    [ObjectMap("ControleRoteirizadorPedidoHistoricoRepository")]
    public interface IControleRoteirizadorPedidoHistoricoRepository : IRepositoryBase<ControleRoteirizadorPedidoHistorico>
    {
        IList<ControleRoteirizadorPedidoHistorico> ObterHistoricosPorIDControleRoteirizacao(int id);
    }
}
