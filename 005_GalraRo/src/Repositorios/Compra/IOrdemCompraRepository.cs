/*
 * Defines purchase-order data access on top of IRepositoryBase. It covers a paged search that
 * returns OrdemCompraContract objects rather than entities, and an alçada lookup by order oid. It
 * also counts visto or authorization records by a tipoAcompanhamento int, checks one user's
 * record, and reads order values, products, conversion factors, attachments and requesters.
 */
using GalraRo.Compra.Contratos;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Compra;
using System.Collections.Generic;

namespace GalraRo.Repositorios.Compra
{
    [ObjectMap("OrdemCompraRepository")]
    public interface IOrdemCompraRepository : IRepositoryBase<OrdemCompra>
    {
        bool ValidaUsuarioLogadoEAlcada();
        PageMessage<OrdemCompraContract> PesquisarOrdemCompra(PesquisarOrdemCompraContract filtros);
        AlcadaContract PesquisarOrdemCompraComAlcadaPorOid(int ordemCompraOid);
        int ObterQuantidadeVistoOuAutorizacao(int ordemCompraOid, int tipoAcompanhamento);
        bool TeveRegistroDoUsuarioLogado(int ordemCompraOid, int usuarioId);
        decimal ObterValor(int ordemCompraOid);
        IEnumerable<FatorDeConversaoContract> ObterListaDeProdutos(int ordemCompraOid);
        /// <summary>
        /// Keyed by the input's oid and two unit oids, the source and the one to convert to, and
        /// returns a decimal.
        /// </summary>
        decimal ObterFator(int oidInsumo, int oidUnidadeInsumo, int oidUnidadeConverter);
        IEnumerable<ListaDeAnexosContract> ObterListaDeAnexos(int ordemCompraOid);
        /// <summary>
        /// Takes the attachment's own oid, not the order oid, and returns its contents as a byte
        /// array.
        /// </summary>
        byte[] ObterAnexo(int anexoOid);
        IEnumerable<SolicitanteContract> ObterSolicitantesParaOrdemDeCompra(int usuarioId);
    }
}
