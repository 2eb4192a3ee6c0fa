/*
 * Queries over ControleRoteirizadorNotaFiscal records. Single records come by an order/item
 * contract or by a romaneio id, lists come by order number or order item, and one paged query
 * returns invoice data.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts.Integracao;
using GalraRo.Domain.Orcamento.Entities.Integracao;
using System.Collections.Generic;

namespace GalraRo.Repositorios.Integracao
{
    [ObjectMap("ControleRoteirizadorNotaFiscalRepository")]
    public interface IControleRoteirizadorNotaFiscalRepository : IRepositoryBase<ControleRoteirizadorNotaFiscal>
    {
        ControleRoteirizadorNotaFiscal ObterPorNumeroOrdemItemNotaFiscal(ControleRoteirizadorNotaFiscalContract controleRoteirizadorNotaFiscalContract);
        ControleRoteirizadorNotaFiscal ObterPorIDRomaneioRoteirizador(int IDRomaneioRoteirizador);
        /// <summary>
        /// Returns a concrete List rather than IList, as ObterPorItemPedido does.
        /// </summary>
        List<ControleRoteirizadorNotaFiscal> ObterPorNumeroOrdem(int NumeroOrdem);
        /// <summary>
        /// Returns contracts carrying invoice data, not entities, paged as PageMessage.
        /// </summary>
        PageMessage<ControleRoteirizadorNotaFiscalDadosNFContract> PorNota(ControleRoteirizadorNotaFiscalPorNotaContract parametros);
        List<ControleRoteirizadorNotaFiscal> ObterPorItemPedido(int itemPedido);
    }
}
