/*
 * Declares queries over product lots. Four of the methods share the same filter contract,
 * FiltrosListarLotesProdutoConsultaContract, so a screen can build one filter and use it for the
 * paged lot list, the paged reserved-lot list and both totals. Two more methods find lots by
 * internal lot code or by shade and gauge.
 */
using GalraRo.Comum;
using GalraRo.Data;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Produto.Lote;
using GalraRo.Produto.Contratos.Lote;
using GalraRo.Core;
using System.Collections.Generic;

namespace GalraRo.Repositorios.Produto.Lote
{
    [ObjectMap("LoteProdutoRepository")]
    public interface ILoteProdutoRepository : IRepositoryBase<LoteProduto>
    {
        PageMessage<LoteProduto> Listar(FiltrosListarLotesProdutoConsultaContract filtros);

        PageMessage<LoteReservadoProdutoConsultaContract> ListarLotesReservados(FiltrosListarLotesProdutoConsultaContract filtros);

        TotaisLotesProdutoConsultaContract ObterTotais(FiltrosListarLotesProdutoConsultaContract filtros);

        TotaisLotesReservadosProdutoConsultaContract ObterTotaisReservaConsulta(FiltrosListarLotesProdutoConsultaContract filtros);

        /// <summary>
        /// Takes the branch as the integer oidFilial, whereas ObterLotePorTonalidadeBitola takes it
        /// as a string code.
        /// </summary>
        LoteProduto ObterPorLoteInterno(int oidFilial, string codigoProduto, string loteInterno);

        /// <summary>
        /// Filters by lot name, branch, product, gauge code, shade code and a SituacaoLote value,
        /// and can return several lots.
        /// </summary>
        IList<LoteProduto> ObterLotePorTonalidadeBitola(string nomeLote, string codigoFilial, string codigoProduto, int codigoBitola, int codigoTonalidade, SituacaoLote situacaoLote);
    }
}
