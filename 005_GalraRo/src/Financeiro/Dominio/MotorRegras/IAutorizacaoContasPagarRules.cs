/*
 * Declares the accounts-payable authorization rules: record a follow-up note on a fiscal note or a
 * service note, authorize a note's duplicate for payment, and send alerts.
 */
using GalraRo.Core;
using GalraRo.Data.Pagging;
using GalraRo.Financeiro.Dominio.Entidades;
using GalraRo.Financeiro.Dominio.Entidades.AutorizacaoContasPagar;

namespace GalraRo.Financeiro.Dominio.MotorRegras
{
    [ObjectMap("AutorizacaoContasPagarRules")]
    public interface IAutorizacaoContasPagarRules
    {
        void InserirAcompanhamento(int idNotaFiscal, string observacao);

        void InserirAcompanhamentoServico(int idNotaFiscal, string observacao);

        void AutorizarPagamentoDuplicata(int idNotaFiscal);

        void EnviarAlerta();
    }
}
