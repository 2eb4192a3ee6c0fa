/*
 * Data type for one outgoing message: a sender, separate lists for recipients, copies and blind
 * copies, a subject, a body and Entidades.Comum.AnexoEmail attachments.
 */
using System.Collections.Generic;
using GalraRo.Core;

namespace GalraRo.Comum.Contratos
{
    public class EnviarEmailContract : ContractBase
    {
        public string Remetente { get; set; }
        public IList<string> Destinatarios { get; set; }
        public IList<string> ListaCopia { get; set; }
        public IList<string> ListaCopiaOculta { get; set; }
        public string Assunto { get; set; }
        public string Mensagem { get; set; }
        public IList<Entidades.Comum.AnexoEmail> Anexos { get; set; }
    }
}
