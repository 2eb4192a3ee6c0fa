/*
 * Copies bank document details from a ParcelaContract onto one financing installment held in the
 * budget's Fenix parcelling object. It opens an InvokeContext on the current Fenix session and the
 * budget's dynamic instance, reads the parcelling count, fetches the entry obtained with that
 * count, then its financing installments and the one whose id matches the contract's Codigo. Each
 * step throws if its result is missing, so no field is written unless the whole path resolves.
 */
using GalraRo.Core;
using GalraRo.Domain.Orcamento;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Financeiro.Contratos.Parcelamento;
using GalraRo.Regras.Venda.Orcamento;
using System;
using System.Dynamic;
using GalraRo.Integracao.Fenix;
namespace GalraRo.Venda.Regras.Orcamento
{
    public partial class OrcamentoRules : IOrcamentoRules
    {
        public void AtualizarParcelaContrato(Entidades.Venda.Orcamento.Orcamento orcamento, ParcelaContract parcelaContrato)
        {

            // The using block disposes the context once the four field writes finish or any step
            // throws.
            using (var fenixInvoke = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                dynamic contrato = new object();
                dynamic parcelas = new object();
                dynamic parcela = new object();
                int quantParcelas = 0;

                quantParcelas = fenixInvoke.Read(f => f.ObterQuantidade(), f => f.oParcelamento); 

                // A count of zero or less stops here, before any entry is requested.
                if (quantParcelas <= 0)
                    throw new Exception("Falha ao obter a parcelas do orçamento para edição");

                contrato = fenixInvoke.Read(f => f.Obter(quantParcelas), f => f.oParcelamento); //Recuperando Parcela
                // Both null and DBNull are treated as not found.
                if (contrato == null || contrato is DBNull)
                    throw new Exception(string.Format("Falha ao obter a parcela {0} para edição", quantParcelas));

                parcelas = fenixInvoke.Read(f => f.oParcelasFinanciamento, f => contrato);
                if (parcelas == null || parcelas is DBNull)
                    throw new Exception("Falha ao obter parcelas do contrato de financiamento para edição");
                
                parcela = fenixInvoke.Read(f => f.ObterPorId(parcelaContrato.Codigo), f => parcelas);
                if (parcela == null || parcela is DBNull)
                    throw new Exception(string.Format("Falha ao obter a parcela: {0} para edição", parcelaContrato.Codigo));

                // The installment's error log is cleared before its document, bank, agency and
                // account fields are set.
                fenixInvoke.Call(f => f.LimparLogErro(), f => parcela, true, false, null, true);
                fenixInvoke.Call(f => f.cNumeroDocumento = parcelaContrato.NumeroDocumento, f => parcela, true, false, null, true);
                fenixInvoke.Call(f => f.cNumeroBanco = parcelaContrato.NumeroBanco, f => parcela, true, false, null, true);
                fenixInvoke.Call(f => f.cNumeroAgencia = parcelaContrato.NumeroAgencia, f => parcela, true, false, null, true);
                fenixInvoke.Call(f => f.cNumeroConta = parcelaContrato.NumeroConta, f => parcela, true, false, null, true);
            }
        }
    }
}
