/*
 * Fetches the quote's item list from the remote service and merges it into the quote's
 * _itensOrcamento. Before the merge, the descriptions of paint-coloured items are filled from
 * CorProduto rows read through the NHibernate session. The merge matches by Identificador: a
 * matched item is replaced in its current position, and an unmatched one is appended. When the
 * service returns at least one item, item indices are renumbered and the pending-delivery alerts
 * are refreshed. The merged list is returned, and exceptions become ErroDesconhecido.
 */
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AtualizarAlertasEntregaPendenteUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Parametro.ObterParametroUseCase;

using GalraRo.Core;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Produto;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Integracao.Fenix;
using NHibernate;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AtualizarListaItensUseCase
{
    public class AtualizarListaItens : IAtualizarListaItens
    {
        public ResultadoOperacao<AtualizarListaItensOutput> Executar(AtualizarListaItensInput input, ISession session,
            IAtualizarAlertasEntregaPendente atualizarAlertasEntregaPendente, IObterParametro obterParametro,
            GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.ListarPendentesEntregaPorClienteProdutosUseCase.IListarPendentesEntregaPorClienteProdutos listarPendentesEntregaPorClienteProdutos)
        {
            // Runs one query per coloured item. NHibernate's SingleOrDefault throws if more than
            // one row has the code.
            Func<string, CorProduto> obterCorProduto = (codigoCor) =>
            {
                var corProduto = session.QueryOver<CorProduto>()
                .Where(x => x.Codigo == codigoCor).SingleOrDefault();

                return corProduto;
            };

            Func<IList<ItemOrcamento>> obterListaItens = () =>
            {
                IList<ItemOrcamento> oItens = new List<ItemOrcamento>();
                using (var wsClient = new InvokeContext(FenixSession.GetCurrent(), input.Orcamento.DynamicInstance))
                {
                    PageMessage<ItemOrcamento> pagina = wsClient.List<ItemOrcamento>(
                    (o, c) => o.ObterListaItens(false), (i) => i.oItens, false);
                    // A null page or null Entities yields a null list, and a null list skips both
                    // the colour step and the merge.
                    oItens = pagina?.Entities?.ToList<ItemOrcamento>();
                }

                if (oItens != null)
                {
                    foreach (ItemOrcamento item in oItens)
                    {
                        // Codes that are null or "0" are skipped. Example: CodigoExterno " 12 "
                        // and Nome "Azul " give "12 - Azul".
                        if (item.CodigoCorTinta != null && item.CodigoCorTinta != "0")
                        {
                            var corProduto = obterCorProduto(item.CodigoCorTinta);
                            if (corProduto != null)
                                item.DescricaoCorTinta = corProduto.CodigoExterno?.Trim() + " - " + corProduto.Nome?.Trim();
                        }
                    }
                }

                return oItens;
            };

            try
            {
                IList<ItemOrcamento> oListaTempoResultado = obterListaItens();

                // When this list is non-null it is the quote's own list, so the merge changes the
                // entity directly.
                IList<ItemOrcamento> oListaResultado = input.Orcamento._itensOrcamento;

                if (oListaTempoResultado != null)
                {
                    foreach (ItemOrcamento item in oListaTempoResultado)
                    {
                        ItemOrcamento itemFind = null;
                        // Throws if two existing items share an Identificador. When the quote had
                        // no list, the new list exists only in the output and is not attached to
                        // the quote.
                        if (oListaResultado != null)
                            itemFind = oListaResultado.Where(i => i.Identificador == item.Identificador).SingleOrDefault<ItemOrcamento>();
                        else
                            oListaResultado = new List<ItemOrcamento>();

                        // Every fetched item is linked back to the quote, whether it is added or
                        // used as a replacement.
                        item.Orcamento = input.Orcamento;

                        if (itemFind == null)
                        {
                            oListaResultado.Add(item);
                        }
                        else
                        {
                            // Replacing at the found position keeps the existing item order.
                            for (int i = 0; i < oListaResultado.Count; i++)
                            {
                                if (oListaResultado[i].Identificador == item.Identificador)
                                {
                                    oListaResultado[i] = item;
                                    break;
                                }
                            }
                        }
                    }

                    // An empty service list changes no indices and no alerts.
                    if (oListaTempoResultado.Count() > 0)
                    {
                        // Indices are renumbered after the merge, before the alerts use them.
                        input.Orcamento.AtualizarIndicesItens();

                        // If the alert use case returns no quote, the current one is kept.
                        input.Orcamento = atualizarAlertasEntregaPendente.Executar(new AtualizarAlertasEntregaPendenteInput() { Orcamento = input.Orcamento, Sistema = input.Sistema },
                        obterParametro,
                        listarPendentesEntregaPorClienteProdutos,
                        session).ResultadoSeguro().Orcamento ?? input.Orcamento;
                    }
                }
                // Itens is null only when both the quote's list and the service's list were null.
                return ResultadoOperacao<AtualizarListaItensOutput>.Sucesso(new AtualizarListaItensOutput()
                { Itens = oListaResultado });
            }
            catch (Exception erro)
            {
                return ResultadoOperacao<AtualizarListaItensOutput>.ErroDesconhecido(erro);
            }
        }
    }
}
