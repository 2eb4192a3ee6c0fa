/*
 * Exposes fiscal operations as a per-call WCF service. It lists tax classifications and fiscal
 * messages, stores a new classification, fetches e-invoices and their XML for GNRE guide issuance,
 * records the GNRE receipt on an invoice, and queues wholesale/retail invoice requests. Each
 * method reaches its repository through the static DomainBase generic accessors and, where it
 * returns entities, converts them to contracts with Transform or TransformList. Transactions are
 * declared per method through Spring attributes, and nothing is kept between calls.
 */
namespace GalraRo.Fiscal.Servicos
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.ServiceModel;
	using Contratos;
	using Contratos.NotaFiscal;
	using Data.Pagging;
	using Spring.Data;
	using Empresa.Contratos;
	using Domain.Orcamento.Contracts.Fiscal;
	using Domain.Orcamento.Contracts.Integracao;
	using Domain.Orcamento.Entities.Fiscal;
	using Entidades.Comum;
	using Entidades.Fiscal;
	using Entidades.Fiscal.NotaFiscal;
	using Entidades.Fiscal.NotaFiscal.Saida;
	using GalraRo.Repositorios.Comum;
	using Regras.Comum;
	using GalraRo.Repositorios.Fiscal;
	using GalraRo.Repositorios.Fiscal.NotaFiscal;
    using Fiscal.Repositorios;
    using Core;
    using GalraRo.Domain.Orcamento.Interfaces.Repositories.Fiscal.NotaFiscal.Saida;

    /// <summary>
    /// PerCall builds a fresh instance for every request, and AddressFilterMode.Any accepts
    /// messages whatever their To address.
    /// </summary>
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
	public class FiscalService : IFiscalService
	{
		#region IFiscalService Members

		/// <summary>
		/// A read-only ReadUncommitted transaction, so the listing can include rows that other
		/// transactions have not yet committed.
		/// </summary>
		[global::Spring.Transaction.Interceptor.Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
		public PageMessage<ClassificacaoFiscalContract> ListarClassificacoes(FiltrosListarClassificacoesFiscaisContract filtros)
		{
			var result = DomainBaseRepository<ClassificacaoFiscal, IClassificacaoFiscalRepository>.Repository.Listar(filtros);
			// When the repository returns no page, the caller gets null rather than an empty page.
			return result != null ? result.Transform<PageMessage<ClassificacaoFiscalContract>>() : null;
		}

		[global::Spring.Transaction.Interceptor.Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
		public IList<MensagemFiscalContract> ListarMensagemFiscal()
		{
			IList<MensagemFiscal> result = DomainBaseNoRules<MensagemFiscal, IMensagemFiscalRepository>.Repository.Listar();
			return result.TransformList<MensagemFiscalContract>();
		}

		[global::Spring.Transaction.Interceptor.Transaction(IsolationLevel.ReadUncommitted)]
		public bool SalvarClassificacaoFiscal(ClassificacaoFiscalContract contract)
		{
			// The lookup is by Codigo only.
			var classificacaoFiscal = DomainBaseRepository<ClassificacaoFiscal, IClassificacaoFiscalRepository>.Repository.Get(contract.Codigo);

			// An existing classification is left untouched and still reported as success, so this
			// method never edits a stored record.
			if (classificacaoFiscal != null) return true;

			// Every field is copied from the contract into a new entity before it is persisted.
			classificacaoFiscal = new ClassificacaoFiscal
									 {
										 Codigo = contract.Codigo,
										 CodigoExibicao = contract.CodigoExibicao,
										 Descricao = contract.Descricao,
										 CodigoMensagem = contract.CodigoMensagem,
										 PercentualIPI = contract.PercentualIPI,
										 IsentoOutras = contract.IsentoOutras,
										 SubstituicaoTributaria = contract.SubstituicaoTributaria,
										 CodigoImpressao = contract.CodigoImpressao,
										 TipoIsencaoPisCofins = contract.TipoIsencaoPisCofins,
										 ValorMaximoIsencao23 = contract.ValorMaximoIsencao23,
										 ValorMaximoIsencao4 = contract.ValorMaximoIsencao4,
										 CstPisSaida = contract.CstPisSaida,
										 CstCofinsSaida = contract.CstCofinsSaida,
										 CstPisEntrada = contract.CstPisEntrada,
										 CstCofinsEntrada = contract.CstCofinsEntrada,
										 AliquotaPis = contract.AliquotaPis,
										 AliquotaCofins = contract.AliquotaCofins,
										 AliquotaCofinsImportacao = contract.AliquotaCofinsImportacao,
										 AliquotaImpostoImportacao = contract.AliquotaImpostoImportacao,
										 CstPisSaidaLucroPresumido = contract.CstPisSaidaLucroPresumido,
										 CstCofinsSaidaLucroPresumido = contract.CstCofinsSaidaLucroPresumido,
										 CstPisEntradaLucroPresumido = contract.CstPisEntradaLucroPresumido,
										 CstCofinsEntradaLucroPresumido = contract.CstCofinsEntradaLucroPresumido,
										 AliquotaPisLucroPresumido = contract.AliquotaPisLucroPresumido,
										 AliquotaCofinsLucroPresumido = contract.AliquotaCofinsLucroPresumido,
										 AliquotaCofinsImportacaoLucroPresumido = contract.AliquotaCofinsImportacaoLucroPresumido
									 };

			try
			{
				classificacaoFiscal.Salvar();
			}
			catch (Exception e)
			{
				// The exception is written to the console and then rethrown, so the caller still
				// receives the failure.
				Console.WriteLine(e);
				throw;
			}

			// True is returned both for a code that already existed and for a new save.
			return true;
		}

		/// <summary>
		/// No transaction attribute is declared here.
		/// </summary>
		public IList<NotaFiscalEletronicaContract> ObterNotasFiscaisParaEmitirGuia(string[] filiais)
		{
			// The parameter holds a comma-separated list; removing spaces before splitting turns
			// "A, B" into "A,B" and then into the two entries "A" and "B", which are passed as
			// exclusions together with the requested branches.
			string estadosNaoPermitidosEmitirGuiaAutomatica = DomainBase<Parametro, IParametroRepository, IParametroRules>.Repository.ObterParametro("ESTADOS_NAO_GERAM_GNRE_AUTOMATICA", 1);
			// The repository returns contracts directly, so no Transform step is needed.
			IList<NotaFiscalEletronicaContract> result = DomainBaseRepository<NotaFiscalEletronica, INotaFiscalEletronicaRepository>.Repository.Listar(filiais, estadosNaoPermitidosEmitirGuiaAutomatica.Replace(" ", "").Split(','));
			return result;
		}
		public NotaFiscalEletronicaXMLContract ObterXMLParaEmitirGuia(int codigoNotaFiscal)
		{
			var result = DomainBaseRepository<NotaFiscalEletronicaXML, INotaFiscalEletronicaXMLRepository>.Repository.Obter(codigoNotaFiscal);

			return result;
		}

		/// <summary>
		/// The attribute gives no isolation level or read-only flag, unlike the other methods.
		/// </summary>
		[global::Spring.Transaction.Interceptor.Transaction]
		public IList<int?> ObterCodigoProdutoNotaGNRE(int codigoNota)
		{
			var result = DomainBaseRepository<ItemNotaFiscalSaida, IItemNotaFiscalSaidaRepository>.Repository.ObterCodigoProdutoNotaGNRE(codigoNota);

			return result;
		}

		[global::Spring.Transaction.Interceptor.Transaction(IsolationLevel.ReadUncommitted)]
		public void GravarReciboGNRE(string recibo, int codigoNotaFiscal, bool emitiuGNRe)
		{
			try
			{
				var notaFiscalEletronica = BuscarNotaEletronica(codigoNotaFiscal);
				// The receipt is always overwritten, even when emitiuGNRe is false.
				notaFiscalEletronica.ReciboGnre = recibo;

				// EmitirGnre is set to 2 only when a guide was issued; otherwise it keeps its
				// stored value.
				if (emitiuGNRe)
					notaFiscalEletronica.EmitirGnre = 2;

				notaFiscalEletronica.SaveOrUpdate();
			}
			catch (Exception)
			{
				// The catch rethrows the original exception unchanged.
				throw;
			}
		}

		[global::Spring.Transaction.Interceptor.Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
		private NotaFiscalEletronica BuscarNotaEletronica(int codigoNotaFiscal)
		{
			return DomainBaseRepository<NotaFiscalEletronica, INotaFiscalEletronicaRepository>.Repository.Obter(codigoNotaFiscal);
		}

		[global::Spring.Transaction.Interceptor.Transaction(IsolationLevel.ReadUncommitted)]
		public FilaNfAtacadoVarejoContract EnfileirarNfAtacadoVarejo(FilaNfAtacadoVarejoContract contract)
		{
			try
			{
				// Each call builds a new queue entry from the contract's fields; nothing is looked
				// up first.
				var entidade = new FilaNfAtacadoVarejo
								{
									NumeroPedido = contract.NumeroPedido,
									NumeroCarga = contract.NumeroCarga,
									OidUsuario = contract.OidUsuario,
									Status = contract.Status,
									DataHora = contract.DataHora,
									CodigoFilial = contract.CodigoFilial,
									NumOrdEntrada = contract.NumOrdEntrada
								};

				entidade.SaveOrUpdate();

				// The saved entity is converted back into a contract and returned in place of the
				// incoming one.
				return entidade.Transform<FilaNfAtacadoVarejoContract>();

			}
			catch (Exception)
			{
				throw;
			}
		}

		#endregion
	}
}
