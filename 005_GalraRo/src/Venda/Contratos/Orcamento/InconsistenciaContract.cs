/*
 * One inconsistency found on a budget: its code, color, type as text and as an enum, module, user
 * and release messages, and flags for authorization, answer and whether a reason is mandatory.
 */
using GalraRo.Core;

namespace GalraRo.Venda.Contratos.Orcamento
{
    public class InconsistenciaContract : ContractBase
    {
        public bool Autorizado { get; set; }
        public string Codigo { get; set; }
        public string Cor { get; set; }
        public string DescricaoTipo { get; set; }
        public string MensagemLiberacao { get; set; }
        public string MensagemUsuario { get; set; }
        public string Modulo { get; set; }
        public bool MotivoObrigatorio { get; set; }
        public bool Resposta { get; set; }
        public TipoInconsistenciaOrcamento Tipo { get; set; }
    }
}
