/*
 * Holds one router event, such as a delivery status for an order and shipment with its manifest,
 * load and customer. It includes the event's item list. The int fields below act as per-step
 * markers, and Erro together with DataProcessamento records processing state.
 */
using GalraRo.Comum.JsonConverters;
using GalraRo.Core;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace GalraRo.Domain.Orcamento.Contracts.Integracao
{
    public class EventoRoteirizadorContract : ITransformable
    {
        public int Id { get; set; }
        public int IdRomaneio { get; set; }
        public int CodigoEvento { get; set; }
        public string DescricaoEvento { get; set; }
        public int NumeroPedido { get; set; }
        public int Remessa { get; set; }
        public DateTime DataEvento { get; set; }
        public int IdInternoEventoRoteirizador { get; set; }
        public string LinkFotoCanhotoNF { get; set; }
        public int CodigoMotivoDevolucao { get; set; }
        public int NumeroCarga { get; set; }
        public int OidCliente { get; set; }
        public string ObservacaoMotorista { get; set; }

        /// <summary>
        /// These five markers are ints, not bools, so nothing here limits them to 0 or 1.
        /// </summary>
        public int AdicionarHistoricoExpedicao { get; set; }
        public int AtualizarCanhotoNotaFiscal { get; set; }
        public int AdicionarOcorrenciaSAM { get; set; }

        public int ConfirmarEntregaExpedicao { get; set; }
        public int AdicionarControleRoteirizadorNotaFiscal { get; set; }
        public bool Erro { get; set; }
        /// <summary>
        /// Stays null until a processing time is set.
        /// </summary>
        public DateTime? DataProcessamento { get; set; }
        public IList<EventoRoteirizadorItemContract> ItensEvento { get; set; }
        /// <summary>
        /// Declared virtual, so a subclass can override how this flag is read or stored.
        /// </summary>
        public virtual bool Transforming { get; set; }
    }
}
