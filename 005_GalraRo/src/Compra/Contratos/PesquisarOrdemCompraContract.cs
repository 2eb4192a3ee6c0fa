/*
 * These are the purchase order search filters. UsuarioId is a plain int, while the other filters
 * and both dates are nullable.
 */
using System;

namespace GalraRo.Compra.Contratos
{
    public class PesquisarOrdemCompraContract
    {              
        public int UsuarioId { get; set; }

        public int? Solicitante { get; set; }

        public int? Fornecedor { get; set; }

        public int? Filial { get; set; }

        public DateTime? DataInicial { get; set; }

        public DateTime? DataFinal { get; set; }

    }
}
