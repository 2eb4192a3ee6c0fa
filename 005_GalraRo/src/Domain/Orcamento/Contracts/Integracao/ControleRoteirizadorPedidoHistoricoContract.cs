/*
 * One status entry in an order's routing history, stamped with the date it was recorded.
 */
using System;

namespace GalraRo.Domain.Orcamento.Contracts.Integracao
{
    public class ControleRoteirizadorPedidoHistoricoContract
    {
        public int Id { get; set; }
        public int OidStatus { get; set; }
        public DateTime DataStatus { get; set; }
        public string Observacao { get; set; }
    }
}
