/*
 * Applies business rules to a quote held by a dynamic instance: it sets the external flag on
 * listed professionals, asks the instance to absorb cent differences between the instalments and
 * the order total, and runs validation. Each method opens an InvokeContext on the current session
 * and the quote's dynamic instance, and disposes it when done. Validation clears messages and
 * error logs, runs the instance's own check and adds any load-capacity alerts from the caller. It
 * then reads the inconsistencies back through the repository, groups them by type and can throw if
 * the quote is pending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Spring.Data;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Regras.Venda;
using GalraRo.Comum;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Venda.Contratos.Orcamento.Profissionais;
using GalraRo.Integracao.Fenix;
  
using SituacaoVenda = GalraRo.Comum.SituacaoVenda;
namespace GalraRo.Venda.Regras.Orcamento
{
    public partial class OrcamentoRules : IOrcamentoRules
    {
        #region Public methods
        public void SalvarProfissionais(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, IList<ProfissionalContract> profissionais)
        {
            // A null or empty list returns before any context is opened, so no session is
            // requested.
            if (profissionais == null || !profissionais.Any()) return;

            using (InvokeContext ctx = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                foreach (ProfissionalContract profissional in profissionais)
                {
                    // Each identifier is looked up in the quote's professional list; a null or
                    // DBNull result is skipped, so unknown identifiers are ignored instead of
                    // raising.
                    dynamic profissionalNegocio = ctx.Read(i => i.ObterPorID(profissional.Identificador), i => i.oProfissionalLista);
                    if (profissionalNegocio == null || profissionalNegocio is DBNull) continue;

                    // Only the external flag is copied from the contract to the matched
                    // professional.
                    ctx.Call(i => i.lExterno = profissional.Externo, i => profissionalNegocio);
                }
            }
        }
        public void AjustarDiferencaCentavosParcelasTotalPedido(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, double totalParcelas)
        {
            using (InvokeContext ctx = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                // totalParcelas is passed through unchanged, and the dynamic instance does the
                // adjustment.
                ctx.Call(i => i.AjustarDiferencaCentavosParcelasTotalPedido(totalParcelas));
            }
        }
        /// <summary>
        /// Faz a Validação do Orçameto
        /// </summary>
        public bool Validar(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, bool jogarExcecaoSeInvalido = false, string filtroIconsistencias = "",
                                  List<string> inconsistenciaCapacidadeCargaMsg = null)
        {
            using (InvokeContext ctx = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                orcamento.CleanUserMessage();
                ctx.Call(i => i.LimparLogErro());

                // The returned result is taken here, so alerts added afterwards do not change it.
                var sucesso = ctx.CallWithoutUserMessages(i => i.Validar());

                if (inconsistenciaCapacidadeCargaMsg != null && inconsistenciaCapacidadeCargaMsg.Count > 0)
                {
                    foreach (var msg in inconsistenciaCapacidadeCargaMsg)
                    {
                        // Each capacity message is added as an alert before the inconsistencies
                        // are listed below.
                        ctx.Call(i => i.AdicionarInconsistenciaAlerta(msg));
                    }
                }

                var lInconsistencias = DomainBase<GalraRo.Entidades.Venda.Orcamento.Orcamento, IOrcamentoRepository, IOrcamentoRules>.Repository.ListarInconsistencias(orcamento, filtroIconsistencias);

                // Groups are ordered by the numeric value of the type, and each group's colour
                // comes from its first item. For example, items of types 2, 1 and 2 give a type 1
                // group and then a type 2 group. A null or empty list leaves Inconsistencias null,
                // which the check below relies on.
                orcamento.Inconsistencias = lInconsistencias == null || !lInconsistencias.Any() ? null :
                            lInconsistencias.GroupBy(i => i.Tipo).OrderBy(i => i.Key.ToInt32()).Select(i => new TipoInconsistencia()
                            {
                                Tipo = i.Key,
                                Cor = i.First().Cor,
                                Inconsistencias = i.ToList()
                            }).ToList();

                // Messages and logs are cleared again after listing, so the findings are kept only
                // in Inconsistencias.
                orcamento.CleanUserMessage();
                ctx.Call(i => i.LimparLogErro());

                // The instalment plan's own log is cleared only for sales quotes.
                if (orcamento.TipoOrcamento == TiposOrcamento.Venda)
                    ctx.Call(i => i.LimparLogErro(), i => i.oParcelamento);

                // The exception is raised only when the caller asks for it, the quote is still
                // pending and at least one inconsistency group exists; finished quotes never
                // throw here.
                if (jogarExcecaoSeInvalido && orcamento.Situacao == SituacaoVenda.Pendente && orcamento.Inconsistencias != null)
                {
                    // A null flag compares unequal to true, so it counts as no errors.
                    if (orcamento.PossuiErros == true || orcamento.PossuiPerguntas == true)
                    {
                        throw new DomainLayerException("Orçamento possui erros ou pendências ou peguntas",
                                                       orcamento.Inconsistencias.TransformList<TipoInconsistenciaContract>());
                    }
                }

                return sucesso;
            }
        }
        #endregion
    }
}
