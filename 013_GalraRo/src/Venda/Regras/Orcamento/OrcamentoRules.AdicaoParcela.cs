/*
 * Adds a payment installment to a quote by driving the quote's dynamic instance through one
 * InvokeContext tied to the current Fenix session. AdicionarParcela first calls LimparLogErro on
 * the instance's oParcelamento, then InserirParcela with the installment's core values. The object
 * that InserirParcela returns becomes the target of every later property write.
 */
using GalraRo.Core;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Financeiro.Contratos.Parcelamento;
using GalraRo.Integracao.Fenix;
using GalraRo.Regras.Venda.Orcamento;
using System;


namespace GalraRo.Venda.Regras.Orcamento
{
    public partial class OrcamentoRules : IOrcamentoRules
    {
        public void AdicionarParcela(Entidades.Venda.Orcamento.Orcamento orcamento, ParcelaContract parcela)
        {
            // The using block disposes the context at the end, so all calls share the same session
            // and instance.
            using (var context = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                context.Call(i => i.LimparLogErro(), i => i.oParcelamento, true, false, null, true);

                // tipoParc stays empty when Tipo is null; otherwise it holds the integer form of
                // Tipo as text.
                string tipoParc = string.Empty;
                if (parcela.Tipo.HasValue)
                    tipoParc = parcela.Tipo.ToInt32().ToString();

                // parcelamento is the created installment object, and the setter calls below write
                // to it instead of to oParcelamento.
                object parcelamento = context.Call(i => i.InserirParcela(parcela.Vencimento,
                                                                         parcela.Valor,
                                                                         parcela.IdTipoDocumento,
                                                                         tipoParc,
                                                                         parcela.QuantidadeParcelasCartao,
                                                                         parcela.ValorParcelasCartao),
                                                   i => i.oParcelamento, true, false, null, true);

                // Each optional field is written only when supplied, so a null field keeps
                // whatever InserirParcela set.
                if (parcela.NumeroDocumento != null)
                    context.Call(i => i.cNumeroDocumento = parcela.NumeroDocumento, i => parcelamento, true, false, null, true);

                if (parcela.RecebimentoNaEntrega.HasValue)
                    context.Call(i => i.lRecebimentoNaEntrega = parcela.RecebimentoNaEntrega, i => parcelamento, true, false, null, true);

                if (parcela.CodigoCMC7 != null)
                    context.Call(i => i.cCodigoCMC7 = parcela.CodigoCMC7, i => parcelamento, true, false, null, true);

                if (parcela.NumeroBanco != null)
                    context.Call(i => i.cNumeroBanco = parcela.NumeroBanco, i => parcelamento, true, false, null, true);

                if (parcela.NumeroAgencia != null)
                    context.Call(i => i.cNumeroAgencia = parcela.NumeroAgencia, i => parcelamento, true, false, null, true);

                if (parcela.NumeroConta != null)
                    context.Call(i => i.cNumeroConta = parcela.NumeroConta, i => parcelamento, true, false, null, true);

                if (parcela.ContaPortadora.HasValue)
                    context.Call(i => i.nContaPortadora = parcela.ContaPortadora.GetValueOrDefault(), i => parcelamento, true, false, null, true);

                // Only when Sistema is not "REST" and the card count is above zero is
                // nQtdeParcelasCartao written again on the installment, on top of being passed to
                // InserirParcela.
                if (!FenixConfig.Sistema.Equals("REST"))
                {
                    if (parcela.QuantidadeParcelasCartao > 0)
                        context.Call(i => i.nQtdeParcelasCartao = parcela.QuantidadeParcelasCartao, i => parcelamento, true, false, null, true);
                }
            }
        }
    }

}
