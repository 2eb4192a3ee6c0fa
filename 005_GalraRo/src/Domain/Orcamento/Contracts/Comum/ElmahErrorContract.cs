/*
 * Plain data carrier for one error record: application, server, type, origin, message, detail,
 * user, an integer status and a non-nullable timestamp, which holds DateTime.MinValue if it is
 * never set.
 */
using System;

namespace GalraRo.Domain.Orcamento.Contracts.Comum
{
    public class ElmahErrorContract
    {
        public string Aplicacao { get; set; }

        public string Servidor { get; set; }

        public string Tipo { get; set; }

        public string Origem { get; set; }

        public string Mensagem { get; set; }

        public string Detalhamento { get; set; }

        public string Usuario { get; set; }

        public int Status { get; set; }

        public DateTime ValorDataHora { get; set; }
    }
}
