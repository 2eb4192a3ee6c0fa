/*
 * Computes a quote's requested and pending totals from its items and its totals contract, and
 * starts a new quote by creating a stateful remote instance, loading it, computing its totals and
 * registering it in the current FenixSession. Both totals are written only when the quote has
 * items and EXIBIR_QUANTIDADE_PENDENTE_ORCAMENTO is "S".
 */
namespace GalraRo.Venda.Regras.Orcamento
{
  using System;
  using GalraRo.Entidades.Comum;
  using GalraRo.Integracao.Fenix;
  using GalraRo.Regras.Comum;
  using GalraRo.Regras.Venda.Orcamento;
  using GalraRo.Repositorios.Comum;
  using GalraRo.Repositorios.Venda.Orcamento;
  using GalraRo.Spring.Data;
  using GalraRo.Venda.Contratos.Orcamento;

  public partial class OrcamentoRulesFenixWrapper : IOrcamentoRules
  {
    private void CalcularTotaisSolicitadosTotaisPendentes(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, TotaisOrcamentoContract totais)
    {
      // When either check fails, the quote's ValorTotalSolicitado and ValorTotalPendente are left
      // as they were.
      if (orcamento.PossuiItens() && DomainBase<Parametro, IParametroRepository, IParametroRules>.Repository.ObterParametro("EXIBIR_QUANTIDADE_PENDENTE_ORCAMENTO") == "S")
      {
        double totalSolicitado = 0;
        double totalPendente = 0;
        bool processarPendente = false;

        foreach (var item in orcamento.ItensOrcamento_())
        {
          totalSolicitado += item.PrecoSolTotal;
          // IPI is truncated to cents, prorated per unit, scaled to the requested quantity and
          // truncated to cents again; for example, ValorIPI 10.555, Quantidade 3 and
          // QuantidadeSolicitada 2 give 1055 / 3 / 100 * 2 = 7.0333, which becomes 7.03.
          totalSolicitado += Math.Truncate(Math.Truncate(item.ValorIPI * 100) / item.Quantidade / 100 * item.QuantidadeSolicitada * 100) / 100;
          totalSolicitado += Math.Truncate(Math.Truncate(item.ValorSubstituicao * 100) / item.Quantidade / 100 * item.QuantidadeSolicitada * 100) / 100;

          // ACEITAR_PRODUTO_SEM_ESTOQUE is read again for every item with a pending quantity;
          // items with QuantidadePendente of 0 or less add nothing to the pending total.
          if (item.QuantidadePendente > 0 &&
              DomainBase<Parametro, IParametroRepository, IParametroRules>.Repository.ObterParametro("ACEITAR_PRODUTO_SEM_ESTOQUE") == "S")
          {
            totalPendente += item.PrecoPendenciaTotal;
            // Uses three decimals and divides by Quantidade before scaling by
            // QuantidadePendente.
            totalPendente += Math.Truncate(Math.Truncate(item.ValorIPI * 1000) / item.Quantidade / 1000 * item.QuantidadePendente * 1000) / 1000;
            totalPendente += Math.Truncate(Math.Truncate(item.ValorSubstituicao * 1000) / item.Quantidade / 1000 * item.QuantidadePendente * 1000) / 1000;

            processarPendente = true;
          }
        }

        // Only the requested total has the header discounts subtracted and the freight, included
        // expenses, delivery insurance and financial surcharge added.
        totalSolicitado = totalSolicitado
          - totais.ValorDesconto
          - totais.ValorDescontoSobreMercadoriasImportadas
          - totais.ValorDescontoSobreMercadoriasNacionais
          + totais.ValorFrete
          + totais.ValorDespesasInclusas
          + totais.ValorSeguroEntrega
          + totais.ValorAcrescimoFinanceiro;

        // The pending total gets only the financial surcharge, and only when at least one item
        // contributed, so it stays 0 otherwise.
        if (processarPendente)
          totalPendente += totais.ValorAcrescimoFinanceiro;

        orcamento.ValorTotalSolicitado = totalSolicitado;
        orcamento.ValorTotalPendente = totalPendente;
      }
    }

    // InvokeContext refuses to run while the wrapper mode is on; the class name comes from the quote type.
    public InvokeContext ObterContextoOrcamento(TiposOrcamento tipoOrcamento) => new InvokeContext(FenixSession.GetCurrent(), tipoOrcamento.ObterNomeClasseNaDLLFenix());

    /// <summary>
    /// instanceType is evaluated twice and yields null for any TiposOrcamento other than the four
    /// listed. The same class name goes to CreateStatefulInstance and to the entity constructor.
    /// The entity is then filled with branch, seller and reference, loaded, totalled and stored in
    /// the session under IdentificadorOrcamento before it is returned.
    /// </summary>
    public GalraRo.Entidades.Venda.Orcamento.Orcamento IniciarOrcamento(int oidFilial, string codigoVendedor, TiposOrcamento tipoOrcamento = TiposOrcamento.Venda, int oidReferencia = 0)
    {
      var instanceType = new Func<string>(() =>
      {
        return (tipoOrcamento == TiposOrcamento.Venda) ? OrcamentoVenda :
          (tipoOrcamento == TiposOrcamento.OutrasSaidas) ? OrcamentoOutraSaida :
          (tipoOrcamento == TiposOrcamento.Transferencias) ? OrcamentoTransferencia :
          (tipoOrcamento == TiposOrcamento.VendaRest) ? OrcamentoVendaRest : null;
      });

      using (var context = InvokeContext2.GetForCurrentUser())
      {
        context.CreateStatefulInstance(instanceType());
        var orcamento = new GalraRo.Entidades.Venda.Orcamento.Orcamento(instanceType());

        AdicionarParametrosBasicos(orcamento, oidFilial, codigoVendedor, oidReferencia);

        DomainBase<GalraRo.Entidades.Venda.Orcamento.Orcamento, IOrcamentoRepository, IOrcamentoRules>.Repository.CarregarOrcamento(orcamento);
        AtualizarTotaisOrcamento(orcamento);
        FenixSession.GetCurrent().AdicionarInstanciaSessao(orcamento.IdentificadorOrcamento, orcamento);
        return orcamento;
      }
    }
  }
}
