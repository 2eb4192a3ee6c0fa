/*
 * Each method opens an InvokeContext over the current FenixSession and the budget's
 * DynamicInstance, then calls members of that dynamic instance through it. ReservarLote reserves a
 * quantity of a lot and then reloads that lot from the repository. ResponderPerguntas answers the
 * question-type inconsistencies one by one. Sair removes the budget from the session and clears
 * the instance.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.CSharp.RuntimeBinder;
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Integracao.Fenix;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Venda.Contratos.Orcamento.Produto;
using GalraRo.Entidades.Produto.Lote;
using OrcamentoEntidade = GalraRo.Entidades.Venda.Orcamento.Orcamento;

namespace GalraRo.Venda.Regras.Orcamento
{
    public partial class OrcamentoRules : IOrcamentoRules
    {
        /// <summary>
        /// Método responsável em efetuar a reserva do produto a partir do objeto itemOrcamento e pelo seu código.
        /// </summary>
        public LoteProduto ReservarLote(OrcamentoEntidade orcamento, LoteProdutoContract lote)
        {
            using (InvokeContext ctx = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                // The value returned by the reservation is discarded; the caller gets the lot read
                // from the repository below.
                ctx.CallWithouException((i) =>
                {
                    return i.ReservarLote(lote.CodigoObjetoItemOrcamento, lote.Codigo, lote.QuantidadeReservar);
                },
                (i) =>
                {
                    return i.oControleLote;
                });
                // Recuperar o Lote informado.
                return LoteProdutoOrcamento.Repository.ObterLoteProduto(orcamento, lote.CodigoObjetoItemOrcamento, lote.Codigo);
            }
        }

        public void ResponderPerguntas(OrcamentoEntidade orcamento, IList<TipoInconsistenciaContract> inconsistencias)
        {
            // Only the first group whose Tipo equals PERGUNTA is used. If the list is null or has
            // no such group, perguntas becomes null.
            IList<InconsistenciaContract> perguntas = (inconsistencias != null && inconsistencias.Any(i => i.Tipo == TipoInconsistenciaOrcamento.PERGUNTA.ToString()) ? inconsistencias.First(i => i.Tipo == TipoInconsistenciaOrcamento.PERGUNTA.ToString()).Inconsistencias : null);
            // An empty or missing question list returns before any session context is opened.
            if (perguntas == null || !perguntas.Any()) return;
            using (InvokeContext ctx = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                foreach (var pergunta in perguntas)
                {
                    // Each answer is sent as its own call, in list order, with that question's
                    // Codigo and Resposta.
                    ctx.Call((i) =>
                    {
                        return i.ResponderPerguntaValidacacao(pergunta.Codigo, pergunta.Resposta);
                    }, true, false, null, true);
                }            
            }
        }

        public void Sair(OrcamentoEntidade orcamento)
        {
            using (InvokeContext ctx = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                // The session entry is removed before LimparPropriedades runs. The context opened
                // above still holds the dynamic instance.
                FenixSession.GetCurrent(true).RemoverInstanciaSessao(orcamento.IdentificadorOrcamento);
                ctx.Call((i) =>
                {
                    return i.LimparPropriedades();
                }, true, false, null, true);
            }
        }
    }
}
