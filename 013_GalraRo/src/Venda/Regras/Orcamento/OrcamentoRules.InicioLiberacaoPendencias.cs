/*
 * Generates payment-plan installments, creates and registers a new quote, and releases pending
 * issues on a quote kept in the Fenix back-office session. Each operation wraps a dynamic
 * back-office instance in an InvokeContext, sets properties or calls methods on nested objects
 * through context.Call, raises any collected errors, and then reads results back through the
 * repository. IniciarOrcamento chooses the instance by quote type, loads it and stores it in the
 * session under its identifier. GerarParcelasPlanoPagamento and LiberarPendencias then work on
 * that quote's DynamicInstance.
 */
using GalraRo.Domain.Orcamento;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.CapacidadeCarga;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Integracao.Fenix;
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;
using GalraRo.Venda.Contratos.Orcamento.Financeiro.Parcelamento.FormaPagamento;



namespace GalraRo.Venda.Regras.Orcamento
{
	public partial class OrcamentoRules : IOrcamentoRules
	{
		public void GerarParcelasPlanoPagamento(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, 
			GerarParcelasContract gerarParcelasContract)
		{
			using (InvokeContext context = new InvokeContext(FenixSession.GetCurrent(), orcamento.DynamicInstance)) 
            {
				// The entry flag is set on the payment-plan control first. Entry document and
				// entry value are only pushed when ComEntrada is true, so a plan without an entry
				// keeps whatever those fields already hold.
				context.Call(i => i.lTemEntrada = gerarParcelasContract.ComEntrada,
					i => i.oParcelamento.oControlePlanodePagamento);

				if (gerarParcelasContract.ComEntrada)
                {
                    context.Call(i => i.DefinirValor(gerarParcelasContract.CodigoDocumentoEntrada),
						i => i.oParcelamento.oControlePlanodePagamento.oTipoDeDocumentoEntrada);
                    context.Call(i => i.nValorParcelaEntrada = gerarParcelasContract.ValorEntrada,
						i => i.oParcelamento.oControlePlanodePagamento);
                }

                context.Call(i => i.GerarParcelas(),
					i => i.oParcelamento.oControlePlanodePagamento);

                // Errors are raised before the re-read, so on failure the quote's Parcelamento
                // keeps its previous value.
                context.ThrowErrorsIfExists();

                // The installments are reloaded from the repository instead of being taken from
                // the GerarParcelas call.
                orcamento.Parcelamento = DomainBase<GalraRo.Entidades.Venda.Orcamento.Orcamento, IOrcamentoRepository, IOrcamentoRules>.Repository.ObterParcelamento(orcamento);
            }
		}

		public InvokeContext ObterContextoOrcamento(TiposOrcamento tipoOrcamento)
        {
			InvokeContext context = null;
            // Any type not listed, including the default Venda, falls to OrcamentoVenda.
            switch (tipoOrcamento)
            {
				case TiposOrcamento.OutrasSaidas:
					context =  new InvokeContext(FenixSession.GetCurrent(), OrcamentoOutraSaida);
					break;
				case TiposOrcamento.Transferencias:
					context =  new InvokeContext(FenixSession.GetCurrent(), OrcamentoTransferencia);
					break;
				case TiposOrcamento.VendaRest:
					context = new InvokeContext(FenixSession.GetCurrent(), OrcamentoVendaRest);
					break;
				default:
					context =  new InvokeContext(FenixSession.GetCurrent(), OrcamentoVenda);
					break;
		    }	   
			return  context;
        }

		public GalraRo.Entidades.Venda.Orcamento.Orcamento IniciarOrcamento(int oidFilial, string codigoVendedor, TiposOrcamento tipoOrcamento = TiposOrcamento.Venda, int oidReferencia = 0)
		{
            InvokeContext context = ObterContextoOrcamento(tipoOrcamento);
            // Errors from building the context are raised before any entity is created or loaded.
            context.ThrowErrorsIfExists();

			GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento = new  GalraRo.Entidades.Venda.Orcamento.Orcamento(context.DynamicInstance);
            AdicionarParametrosBasicos(orcamento, oidFilial, codigoVendedor, oidReferencia);

			DomainBase<GalraRo.Entidades.Venda.Orcamento.Orcamento, IOrcamentoRepository, IOrcamentoRules>.Repository.CarregarOrcamento(orcamento);
            AtualizarTotaisOrcamento(orcamento);

            // Registration happens only after loading and totals, so the session holds the fully
            // loaded quote under IdentificadorOrcamento.
            context.Context.AdicionarInstanciaSessao(orcamento.IdentificadorOrcamento, orcamento);
            return orcamento;
        }

		public bool LiberarPendencias(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, string senhaLiberacaoPendencia,
            string motivoLiberacaoPendencia, string filtroIconsistencias = "")
		{
			using (InvokeContext context = new InvokeContext(FenixSession.GetCurrent(), orcamento.DynamicInstance))
			{
				// Releases pending issues on the back-office instance with the given password,
				// passing the release reason as the second argument. The result is dynamic and is
				// used directly as a boolean below.
				dynamic liberado = context.Call(i => i.LiberarPendencias(senhaLiberacaoPendencia, motivoLiberacaoPendencia), true, true, false);

				// Load-capacity dates are touched only when the release succeeded and the quote
				// has an inconsistency list.
				if (liberado && orcamento.Inconsistencias != null)
                {
				    foreach (TipoInconsistencia tipoIconsistencia in orcamento.Inconsistencias)
				    {
				    	foreach (Inconsistencia inconsistencia in tipoIconsistencia.Inconsistencias)
				    	{
                            // Every load-capacity date is marked released and given the password
                            // from ObterSenhaLiberacao. This is repeated, with a fresh call, for
                            // each matching inconsistency.
                            if (inconsistencia.Modulo == "CAPACIDADE CARGA")
                            {
				    		    foreach(DataEncaixeCapacidadeCarga dtEncaixis in orcamento.DataEncaixeCapacidadeCarga)
				    		    {
                                    dtEncaixis.Liberado = true;
				    			    dtEncaixis.CodSen = context.Call(i => i.ObterSenhaLiberacao());
                                }
                            }
				    	}
				    }
				}

				// Validation runs whether or not the release succeeded, limited by the optional
				// inconsistency filter.
				Validar(orcamento, false, filtroIconsistencias);

				if (liberado)
                {
                    orcamento.PreencheuPrazoMedioLiberado = true;
			        orcamento.FormaDePagarPrazoMedioLiberado = Parametro.Obter("FORMADEPAGAR_PRAZO_MEDIO", orcamento.CodigoFormaPagamento);
                    VendaPrazoMedio vendaPrazoMedio = DomainBaseRepository<VendaPrazoMedio, IVendaPrazoMedioRepository>.Repository.ObterVendaPrazoMedio(orcamento.ValorTotal);
                    // When no average-term row matches the quote total, the released average term
                    // is 0.
                    orcamento.PrazoMedioLiberado = (vendaPrazoMedio != null) ? vendaPrazoMedio.PrazoMedio : 0;
			    }

				if (liberado)
                {
                    orcamento.PreencheuFreteLiberado = true;
			        // The released freight is the quote's freight value at release time.
			        orcamento.FreteLiberado = orcamento.ValorFrete;
				}

				// The dynamic result is converted to bool on return.
				return liberado;
			}
		}
	}
}
