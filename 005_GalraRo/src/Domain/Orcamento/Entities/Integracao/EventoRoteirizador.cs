/*
 * Maps one roteirizador event notification as plain data carrying IdRomaneio, CodigoEvento,
 * NumeroPedido and Remessa, with no behaviour of its own.
 */
using GalraRo.Repositorios.Integracao;
using GalraRo.Spring.Data;
using System;

namespace GalraRo.Domain.Orcamento.Entities.Integracao
{
    /// <summary>
    /// Representação da tabela de eventos de notificação do Roteirizador
    /// </summary>
    public class EventoRoteirizador : DomainBaseRepository<EventoRoteirizador, IEventoRoteirizadorRepository>
    {
        #region Propriedades

        public virtual int Id { get; set; }

        public virtual int IdRomaneio { get; set; }

        public virtual int CodigoEvento { get; set; }

        public virtual string DescricaoEvento { get; set; }

        public virtual int NumeroPedido { get; set; }

        public virtual int Remessa { get; set; }

        /// <summary>
        /// DataEvento is non-nullable, so an unassigned value reads as DateTime.MinValue, while
        /// DataProcessamento below can be null.
        /// </summary>
        public virtual DateTime DataEvento { get; set; }

        public virtual int IdInternoEventoRoteirizador { get; set; }

        public virtual string LinkFotoCanhotoNF { get; set; }

        public virtual int CodigoMotivoDevolucao { get; set; }

        public virtual int NumeroCarga { get; set; }

        public virtual int OidCliente { get; set; }

        public virtual string ObservacaoMotorista { get; set; }

        /// <summary>
        /// These five integers are named after follow-up actions. The class attaches no logic to
        /// them, so the meaning of their values lies with the code that sets and reads them.
        /// </summary>
        public virtual int AdicionarHistoricoExpedicao { get; set; }

        public virtual int AtualizarCanhotoNotaFiscal { get; set; }

        public virtual int AdicionarOcorrenciaSAM { get; set; }

        public virtual int ConfirmarEntregaExpedicao { get; set; }

        public virtual int AdicionarControleRoteirizadorNotaFiscal { get; set; }

        public virtual DateTime? DataProcessamento { get; set; }

        #endregion Propriedades
    }
}
