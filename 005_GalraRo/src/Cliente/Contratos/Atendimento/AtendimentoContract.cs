/*
 * A flat, read-only style view of one service record, carrying text names for its related
 * activity, client, reason and salesperson instead of nested objects, plus dates, contact details
 * and a read flag.
 */
namespace GalraRo.Cliente.Contratos.Atendimento
{
    using Core.Reflection;
    using System;

    public class AtendimentoContract
    {
        #region Properties

        /// <summary>
        /// Atividade, Cliente, Motivo and Vendedor each carry a Map attribute with a dotted path,
        /// so they are tied to a nested member instead of their own name.
        /// </summary>
        [Map("Atividade.Descricao")]
        public string Atividade { get; set; }
        [Map("Cliente.Nome")]
        public string Cliente { get; set; }
        public int Codigo { get; set; }
        public string Contato { get; set; }
        public DateTime Data { get; set; }
        public DateTime? DataProximoContato { get; set; }
        public bool Lido { get; set; }
        [Map("Motivo.Nome")]
        public string Motivo { get; set; }
        public string Telefone { get; set; }
        [Map("Vendedor.Nome")]
        public string Vendedor { get; set; }
        public string Texto { get; set; }

        #endregion Properties
    }
}
