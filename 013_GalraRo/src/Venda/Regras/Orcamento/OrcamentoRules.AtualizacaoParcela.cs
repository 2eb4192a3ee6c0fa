/*
 * Updates one installment of a quote through the Fenix integration. It opens an InvokeContext on
 * the current session and the quote's dynamic instance, then reads the installment object by its
 * code. It throws if that read returns null or DBNull. Otherwise it clears the object's error log
 * and copies the contract's fields onto it, one call per field. Every call runs inside the using
 * block, so the context is disposed once the last field is set.
 */
using System;
using GalraRo.Core;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Financeiro.Contratos.Parcelamento;
using GalraRo.Integracao.Fenix;

namespace GalraRo.Venda.Regras.Orcamento
{
    public partial class OrcamentoRules : IOrcamentoRules
    {
        public void AtualizarParcela(Entidades.Venda.Orcamento.Orcamento orcamento, ParcelaContract parcela)
        {
            using (var fe = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                dynamic parcelamento = new object();
                parcelamento = fe.Read(i => i.ObterPorId(parcela.Codigo), i => i.oParcelamento);
                // A missing installment can come back either as null or as a database DBNull, so
                // both cases are rejected before any field is written.
                if (parcelamento == null || parcelamento is DBNull)
                    throw new Exception(string.Format("Falha ao obter a parcela: {0} para edição", parcela.Codigo));

                //limpar variável de erro
                fe.Call(i => i.LimparLogErro(), i => parcelamento, true);
                //set nos campos que serão alterados no parcelamento
                fe.Call(i => i.dDataVencimento = parcela.Vencimento, i => parcelamento, true);
                fe.Call(i => i.nValorParcela = parcela.Valor, i => parcelamento, true);
                fe.Call(i => i.nOIDTipoDocumento = parcela.IdTipoDocumento, i => parcelamento, true);
                // The type is converted with ToInt32 and sent as text, so a type whose integer
                // value is 2 is stored as "2".
                fe.Call(i => i.cTipoParcela = parcela.Tipo.ToInt32().ToString(), i => parcelamento, true);
                fe.Call(i => i.cNumeroDocumento = parcela.NumeroDocumento, i => parcelamento, true);
                fe.Call(i => i.lRecebimentoNaEntrega = parcela.RecebimentoNaEntrega, i => parcelamento, true);
                fe.Call(i => i.cCodigoCMC7 = parcela.CodigoCMC7, i => parcelamento, true);
                fe.Call(i => i.cNumeroBanco = parcela.NumeroBanco, i => parcelamento, true);
                fe.Call(i => i.cNumeroAgencia = parcela.NumeroAgencia, i => parcelamento, true);
                fe.Call(i => i.cNumeroConta = parcela.NumeroConta, i => parcelamento, true);
                // When no carrier account is given, 0 is written instead of leaving the previous
                // value.
                fe.Call(i => i.nContaPortadora = parcela.ContaPortadora.HasValue ? parcela.ContaPortadora.Value : 0, i => parcelamento, true);
                fe.Call(i => i.nQtdeParcelasCartao = parcela.QuantidadeParcelasCartao, i => parcelamento, true);
            }
        }
    }
}
