/*
 * Writes quote changes through to the Fenix session object behind each Orcamento, then brings the
 * local entities back in line. Each method opens an InvokeContext on the current session and the
 * quote's DynamicInstance. Item-level methods first find the matching object in the quote's oItens
 * by the item's Identificador and then act on it. Afterwards the method recalculates totals,
 * copies the value onto the local entity, or re-reads the installment plan.
 */
namespace GalraRo.Venda.Regras.Orcamento
{
	using GalraRo.Integracao.Fenix;
	using GalraRo.Regras.Venda.Orcamento;
	using GalraRo.Spring.Data;
	using GalraRo.Entidades.Venda.Orcamento;
	using GalraRo.Repositorios.Venda.Orcamento;

	#region Documentação
	/// <summary>
	/// <para>
	/// Objetivo:
	/// - Fornecer as regras de negócio para a entidade Orçamento.
	/// </para>
	/// </summary>
	#endregion
	public partial class OrcamentoRules : IOrcamentoRules
	{
		public void DefinirDescricaoProdutoItemOrcamento(Orcamento orcamento, ItemOrcamento itemOrcamento, string descricao)
		{
			// The context lives only inside the using block, so every remote read and call for
			// this change happens while it is open.
			using (var oContext = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
			{
				var oItemOrcamento = oContext.Read(i => i.ObterPorId(itemOrcamento.Identificador), i => i.oItens);

				// The description is set on the item's product, not on the item itself. It is then
				// copied to the local ItemOrcamento so the caller sees the new text without a
				// re-read.
				oContext.CallWithouException(i => i.DefinirDescricaoTemporaria(descricao), i => oItemOrcamento.oProduto);

				itemOrcamento.DescricaoProduto = descricao;
			}
		}

		public void DefinirDespesasInclusas(Orcamento orcamento, double valorDespesasInclusas)
		{
			using (var oContext = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
			{
				// The target selector is null here, so the value goes to the quote object itself
				// rather than to an item.
				oContext.CallWithouException(i => i.nValorDespesasInclusas = valorDespesasInclusas, null);
				AtualizarTotaisOrcamento(orcamento);
			}
		}

		public void DefinirDespesasInclusasItemOrcamento(Orcamento orcamento, ItemOrcamento itemOrcamento, bool despesasInclusas)
		{
			using (var oContext = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
			{
				var oItemProposta = oContext.Read(i => i.ObterPorId(itemOrcamento.Identificador), i => i.oItens);

				// The new flag must be in place before AtualizarTotaisOrcamento runs, because the
				// totals are recalculated right after this call.
				oContext.CallWithouException(i => i.lRatearOutrasDespesas = despesasInclusas, i => oItemProposta);
				AtualizarTotaisOrcamento(orcamento);
			}
		}
		
		public void DefinirOfertaSeletiva(Orcamento orcamento, ItemOrcamento itemOrcamento, int ofertaSelecionada)
		{
			using (var oContext = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
			{
				var oItemOrcamento = oContext.Read(i => i.ObterPorId(itemOrcamento.Identificador), i => i.oItens);

				oContext.CallWithouException(i => i.DefinirFlagOferta(ofertaSelecionada), i => oItemOrcamento);
				AtualizarTotaisOrcamento(orcamento);
			}
		}

		public void DefinirDocumentoEntrada(Orcamento orcamento, int? codigoDocumentoEntrada)
		{
			using (var oContext = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
			{
				// A null code is sent as 0. For example, null becomes DefinirValor(0). The value
				// goes to the entry document type under the installment plan's payment-plan
				// control.
				oContext.Call(i => i.DefinirValor(codigoDocumentoEntrada ?? 0),
							  p => p.oParcelamento.oControlePlanodePagamento.oTipoDeDocumentoEntrada,
							  true,
							  false,
							  null,
							  true
							  );

				// The installment plan is re-read from the repository, so the local Parcelamento
				// shows the state after the remote change.
				orcamento.Parcelamento = DomainBase<Orcamento, IOrcamentoRepository, IOrcamentoRules>.Repository.ObterParcelamento(orcamento);
			}
		}
	}
}
