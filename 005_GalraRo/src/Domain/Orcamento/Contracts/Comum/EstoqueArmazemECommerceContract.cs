/*
 * Carries one stock figure per ERP product and warehouse, with the available quantity as a decimal
 * and the time it was sent.
 */
using System;

namespace GalraRo.Domain.Orcamento.Contracts.Comum
{
    public class EstoqueArmazemECommerceContract
    {
        public string CodigoProdutoERP { get; set; }
        public decimal QuantidadeDisponivelIntegrada { get; set; }
        public int IdArmazemERP { get; set; }
        public DateTime DataEnvio { get; set; }
    }
}
