/*
 * Declares access to SaidaLoteProduto records for lot output: listing them by invoice and
 * confirming one lot.
 */
using GalraRo.Data;
using GalraRo.Entidades.Produto.Lote;
using GalraRo.Core;
using System.Collections.Generic;

namespace GalraRo.Repositorios.Produto.Lote
{
    [ObjectMap("SaidaLoteProdutoRepository")]
    public interface ISaidaLoteProdutoRepository : IRepositoryBase<SaidaLoteProduto>
    {
        IList<SaidaLoteProduto> ListarPorNotaFiscal(int codigoNotaFiscal);
        /// <summary>
        /// Takes only the record id and returns void, so the caller gets no confirmation result
        /// back.
        /// </summary>
        void ConfirmarLote(int id);
    }
}
