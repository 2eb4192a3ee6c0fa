/*
 * Updates the delivery data of an Orcamento on its underlying dynamic instance through a Fenix
 * invoke context, then copies the stored values back onto the entity. AtualizarEntrega first
 * snapshots the stored dates and shift. It clears any date passed as null and writes only the
 * values that differ from the snapshot. It then sets the later-delivery flag and, for Venda
 * orcamentos, the express-dispatch flags. Reading back afterwards makes the entity reflect what
 * the instance holds rather than the raw arguments, and _CarregarTPOOrcamento runs last on the
 * same context.
 */
namespace GalraRo.Venda.Regras.Orcamento
{
    public partial class OrcamentoRules : global::GalraRo.Regras.Venda.Orcamento.IOrcamentoRules
    {
        public void AtualizarEntrega(global::GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, global::System.Nullable<global::System.DateTime> dataPrevistaEntrega, global::System.Nullable<global::System.DateTime> dataMarcadaEntrega, global::System.Nullable<global::GalraRo.Comum.TurnosEntrega> turnoEntrega, global::System.Boolean entregaPosterior, global::System.Boolean expedicaoExpressa)
        {
            // The context is bound to the orcamento's DynamicInstance, so every Read and Call
            // below acts on that instance; the using block disposes it after
            // _CarregarTPOOrcamento.
            using (global::GalraRo.Integracao.Fenix.InvokeContext contexto = new global::GalraRo.Integracao.Fenix.InvokeContext(global::GalraRo.Integracao.Fenix.FenixSession.GetCurrent(true), ((global::GalraRo.Core.ObjectBase)orcamento).DynamicInstance))
            {
                dynamic previsaoAtual = contexto.Read((dynamic i) => i.dPrevisaoEntrega);
                dynamic entregaMarcadaAtual = contexto.Read((dynamic i) => i.dEntregaMarcada);
                // The stored shift code maps "M" to Manha and "T" to Tarde; any other code,
                // including empty, becomes null.
                dynamic turnoAtual = contexto.Read((dynamic i) => (i.cTurnoEntrega == "M")? (new global::System.Nullable<global::GalraRo.Comum.TurnosEntrega>(global::GalraRo.Comum.TurnosEntrega.Manha))
                    : (i.cTurnoEntrega == "T")? (new global::System.Nullable<global::GalraRo.Comum.TurnosEntrega>(global::GalraRo.Comum.TurnosEntrega.Tarde))
                    : ((new global::System.Nullable<global::GalraRo.Comum.TurnosEntrega>())));
                orcamento.EntregaPosterior = (contexto.Read((dynamic i) => i.ObterEntregaPosterior()) == 1);
                // A null date clears the stored one, while a null turnoEntrega leaves the stored
                // shift untouched, since no branch clears it.
                if ((!dataMarcadaEntrega.HasValue))
                {
                    contexto.Call((dynamic i) => i.LimparEntregaMarcada(), true, false, null, true);
                }
                if ((!dataPrevistaEntrega.HasValue))
                {
                    contexto.Call((dynamic i) => i.LimparPrevisaoEntrega(), true, false, null, true);
                }

                // Writes happen only when the new value differs from the snapshot taken above; a
                // marked date equal to the current dEntregaMarcada causes no Call.
                if ((dataMarcadaEntrega.HasValue && (dataMarcadaEntrega.Value != entregaMarcadaAtual)))
                {
                    contexto.Call((dynamic i) => i.dEntregaMarcada = dataMarcadaEntrega.Value, true, false, null, true);
                }

                if ((dataPrevistaEntrega.HasValue && (dataPrevistaEntrega.Value != previsaoAtual)))
                {
                    contexto.Call((dynamic i) => i.dPrevisaoEntrega = dataPrevistaEntrega.Value, true, false, null, true);
                }

                if ((turnoEntrega.HasValue && (turnoEntrega != turnoAtual)))
                {
                    // Example: Tarde with a stored "M" (snapshot Manha) differs, so "T" is
                    // written. A shift that is neither Manha nor Tarde is written as an empty
                    // string, which reads back as null.
                    contexto.Call((dynamic i) => i.cTurnoEntrega = ((turnoEntrega.Value == global::GalraRo.Comum.TurnosEntrega.Manha))? ("M")
                    : ((turnoEntrega.Value == global::GalraRo.Comum.TurnosEntrega.Tarde))? ("T")
                    : (string.Empty), true, false, null, true);
                }

                // Unlike the dates, the later-delivery flag is always written, as 1 or 0, with no
                // comparison against the stored value.
                contexto.Call((dynamic i) => i.DefinirEntregaPosterior(entregaPosterior? 1 : 0, string.Empty), true, false, null, true);
                // Express dispatch is set only for Venda orcamentos, and the control field is set
                // to 1 together with it.
                if ((orcamento.TipoOrcamento == global::GalraRo.Venda.TiposOrcamento.Venda))
                {
                    contexto.Call((dynamic i) => i.nExpedicaoExpressa = (expedicaoExpressa? 1 : 0), true, false, null, true);
                    contexto.Call((dynamic i) => i.nControleExpedicaoExpressa = 1, true, false, null, true);
                }

                // Values are read back after all writes, so the entity mirrors the instance after
                // the Calls.
                orcamento.DataPrevisaoEntrega = ((global::System.Nullable<global::System.DateTime>)(contexto.Read((dynamic i) => i.dPrevisaoEntrega)));
                orcamento.DataMarcadaEntrega = ((global::System.Nullable<global::System.DateTime>)(contexto.Read((dynamic i) => i.dEntregaMarcada)));
                orcamento.TurnoEntrega = ((global::System.Nullable<global::GalraRo.Comum.TurnosEntrega>)(contexto.Read((dynamic i) => (i.cTurnoEntrega == "M")? (new global::System.Nullable<global::GalraRo.Comum.TurnosEntrega>(global::GalraRo.Comum.TurnosEntrega.Manha))
                    : (i.cTurnoEntrega == "T")? (new global::System.Nullable<global::GalraRo.Comum.TurnosEntrega>(global::GalraRo.Comum.TurnosEntrega.Tarde))
                    : ((new global::System.Nullable<global::GalraRo.Comum.TurnosEntrega>())))));
                orcamento.EntregaPosterior = (contexto.Read((dynamic i) => i.ObterEntregaPosterior()) == 1);
                if ((orcamento.TipoOrcamento == global::GalraRo.Venda.TiposOrcamento.Venda))
                {
                    // For other orcamento types, ExpedicaoExpressa keeps its previous value on the
                    // entity.
                    orcamento.ExpedicaoExpressa = (contexto.Read((dynamic i) => i.nExpedicaoExpressa) == 1);
                }

                _CarregarTPOOrcamento(orcamento, contexto);
            }
        }
    }
}
