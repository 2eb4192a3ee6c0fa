/*
 * Maps an order-history contract onto a new HistoricoPedido entity, persists it and returns its
 * Oid.
 */
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento;
using GalraRo.Entidades.Venda;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;

namespace GalraRo.Venda.Servicos
{
    public class HistoricoPedidoService : IHistoricoPedidoService
    {
        public int Gravar(HistoricoPedidoContract historico)
        {
            // Field names differ between the two types: the contract's CodigoLiberacao is stored
            // as CodigoSenha, and the other fields copy across by name.
            var entidade = new HistoricoPedido
            {
                CodigoFilial = historico.CodigoFilial,
                CodigoSenha = historico.CodigoLiberacao,
                CodigoVendedor = historico.CodigoVendedor,
                Historico = historico.Historico,
                NumeroPedido = historico.NumeroPedido,
                Reserva = historico.Reserva,
                SituacaoConferencia = historico.SituacaoConferencia,
                SituacaoVenda = historico.SituacaoVenda,
                TipoLiberacao = historico.TipoLiberacao
            };

            entidade.SaveOrUpdate();
             
            // Read after SaveOrUpdate, so the caller gets whatever Oid the entity holds once it
            // has been saved.
            return entidade.Oid;
        }
    }
}
