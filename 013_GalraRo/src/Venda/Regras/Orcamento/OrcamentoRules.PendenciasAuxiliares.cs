/*
 * Drives a budget's dynamic instance inside the current Fenix session through InvokeContext:
 * removing pendencies and releases, rejecting products by availability code, syncing an address
 * with its classifications, and setting seller, branch and budget type. Methods that build their
 * own context dispose it with using when they finish; the address helper runs on a context the
 * caller supplies and leaves disposal to that caller.
 */
using System.Linq;
using Microsoft.CSharp.RuntimeBinder;
using GalraRo.Comum;
using GalraRo.Comum.Contratos;
using GalraRo.Core.Exceptions;
using GalraRo.Core.Reflection;
using GalraRo.Core.Validators;
using GalraRo.Entidades.Venda;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Integracao.Fenix;
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring;
using GalraRo.Spring.Data;
using GalraRo.Venda.Contratos.Orcamento.Produto;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.ItemOrcamento;
using GalraRo.Regras.Comum;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Entidades.Comum;

namespace GalraRo.Venda.Regras.Orcamento
{
	public partial class OrcamentoRules : IOrcamentoRules
	{
		/// <summary>
		/// Returns whatever the dynamic instance's RemoverPendencia yields for the given permission
		/// type, inside a context bound to the current session.
		/// </summary>
		public bool RemoverPendencia(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, string tipoPermissao)
		{
			using (InvokeContext context = new InvokeContext(FenixSession.GetCurrent(), orcamento.DynamicInstance))
			{
				return context.Call(i => (i.RemoverPendencia(tipoPermissao)));
			}
		}

		/// <summary>
		/// Same pattern as RemoverPendencia, forwarding to the instance's RemoverLiberacao.
		/// </summary>
		public bool RemoverLiberacao(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, string tipoPermissao)
		{
			using (InvokeContext context = new InvokeContext(FenixSession.GetCurrent(), orcamento.DynamicInstance))
			{
				return context.Call(i => (i.RemoverLiberacao(tipoPermissao)));
			}
		}

		private static void VerificaProdutoBotaFora(CriarItemOrcamentoContract produto)
		{
			// Only this exact availability code is rejected; every other code returns without
			// effect.
			if (produto.CodigoDisponibilidade == 32260)
			{
				throw new DomainLayerException("Produto (" + produto.Codigo + ") indisponível para orçamento." + "<br>" + "Produto Bota-Fora só pode ser vendido pelo checkout e ecf sem orçamento.");
			}
		}

		private void AdicionarOuAtualizarEndereco(InvokeContext context, EnderecoContract endereco)
		{
			// Keeps the address object so the loop and classification lookups can reach it after
			// the filters below move the cursor.
			var enderecos = context.Read(i => (i.capEndereco.oEndereco));
			context.Call(i => (i.FiltrarPorChaveDeNegocios(endereco)), i => (i.FiltrarPrincipal()));
			if (endereco.Codigo > 0)
				context.Call(i => (i.oEndereco.Set(endereco)), i => (i.Ler()));
			int quantidade = (int)context.Call(i => (i.Ocorrencias()), i => (i.Primeiro()));
			// Loops from the highest index down to 1 so a deletion never shifts entries still to
			// be visited; with 3 entries, deleting index 2 leaves index 1 where it was.
			int indice = quantidade;

			while (indice > 0)
			{
				var classificacao = context.Read(i => (i.Item(indice)), i => (enderecos.oClassificacao));
				var tipoClassificacao = (TipoClassificacaoEndereco)context.Read(i => (i.TipoClassificacao), i => (classificacao));
				// A null classification list deletes every existing entry; otherwise only entries
				// whose type is absent from the list are removed.
				if ((endereco.Classificacoes == null) || (endereco.Classificacoes.All(x => (x != tipoClassificacao))))
					context.Call(i => (i.Deletar()), i => (i.Ir(indice)));
				indice--;
			}

			// Adds each requested classification that ObtemIndiceClassificacao reports as missing,
			// after the stale ones are gone.
			if ((endereco.Classificacoes != null) && (endereco.Classificacoes.Any()))
			{
				foreach (TipoClassificacaoEndereco a in endereco.Classificacoes)
				{
					int oidClassificacao = (int)a;
					bool encontrouOid = context.Read(i => (i.ObtemIndiceClassificacao(oidClassificacao)), i => (enderecos));
					if (!encontrouOid)
						context.Call(i => (i.AdicionaClassificacao(oidClassificacao)), i => (enderecos));
				}
			}

			// Saves first, then runs the transaction and wait calls, and finally re-filters by
			// business key so the instance points at the saved address.
			context.Call(i => (i.capEndereco.SalvaEndereco()), i => (i.Salvar()));
			context.Call(i => (i.FecharTransacao()), i => (i.IniciarTransacao()));
			context.Call(i => (i.Esperar()), i => (i.Aguardar()));
			context.Call(i => (i.FiltrarPorChaveDeNegocios(endereco)), i => (i.FiltrarPrincipal()));
		}

		private void AdicionarParametrosBasicos(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, int oidFilial, string codigoVendedor, int oidReferencia)
		{
			using (InvokeContext context = new InvokeContext(FenixSession.GetCurrent(), orcamento.DynamicInstance))
			{
				orcamento.CodigoVendedor = codigoVendedor;
				context.Call(i => (i.DefinirValor(orcamento.CodigoVendedor)), i => (i.oVendedor));

				// Errors from setting the seller are raised before any branch logic runs.
				context.ThrowErrorsIfExists();

                // The branch may be changed when the ALTERAR_FILIAL_ORC parameter is "S", or when
                // the reference is above 7 and the repository reports an e-commerce import for it.
                if(DomainBase<Parametro, GalraRo.Repositorios.Comum.IParametroRepository, IParametroRules>.Repository.ObterParametro("ALTERAR_FILIAL_ORC") == "S" || (oidReferencia > 7 && DomainBaseRepository<Pedido, GalraRo.Repositorios.Venda.Orcamento.IPedidoRepository>.Repository.VerificarImportacaoECommerce(oidReferencia)))
				{
					context.Call(i => (i.DefinirValor(oidFilial)), i => (i.oFilial));
					context.ThrowErrorsIfExists();
				}
				else
				{
					// Otherwise a branch oid of 7 or less is ignored; for example oidFilial 12
					// against a current branch of 10 throws, while oidFilial 5 keeps the current
					// one.
					if ((oidFilial > 7) && (context.Read(i => (i.ObterOID()), i => (i.oFilial)) != oidFilial))
						throw new DomainLayerException("Não é possível alterar a filial padrão do orçamento, parâmetro \"Permitir alterar a filial do orçamento\" está desligado e a filial do usuário do token não é a filial da importação");
				}

				// Marks the instance as a plain budget after seller and branch are set.
				context.Call(i => (i.cTipoOrcamento = "ORCAMENTO"));
			}
		}

		public void AtualizaItemOrcamento(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, ItemOrcamentoContract item)
		{
            var itens = orcamento.DynamicInstance.oItens;
		}
	}
}
