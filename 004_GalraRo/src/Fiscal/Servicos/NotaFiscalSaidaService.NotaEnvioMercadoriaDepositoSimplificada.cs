/*
 * Builds and saves an outbound fiscal note that moves goods to a deposit, with one note item per
 * input item, each priced at 1. For each lot on an item it records a pair of lot movements: one
 * taking the quantity out with no deposit code, and one putting it in under the target deposit.
 * The note is saved and flushed first, because its generated Codigo becomes the NumeroOrdem of
 * every lot movement saved after it.
 */
namespace GalraRo.Fiscal.Servicos
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Comum.Contratos;
	using Contratos.NotaFiscal.Saida;
	using Core;
	using Core.Exceptions;
	using Data.Pagging;
	using Domain.Orcamento.Interfaces.Repositories.Fiscal.NotaFiscal.Saida;
	using Entidades.Comum;
	using Entidades.Cliente;
	using Entidades.Empresa;
	using Entidades.Fiscal.NotaFiscal.Saida;
	using Entidades.Fiscal.NotaFiscal.Entrada;
	using Entidades.Produto.Lote;
	using Spring.Data;
	using Utils;
	using Comum = Comum;
	using Entidades.Produto;
	using GalraRo.Repositorios.Cliente;
	using GalraRo.Repositorios.Comum;
	using GalraRo.Repositorios.Produto.Lote;
	using Regras.Produto;
	using GalraRo.Repositorios.Produto;
	using ServiceBehavior = System.ServiceModel.ServiceBehaviorAttribute;
	using AddressFilterMode = System.ServiceModel.AddressFilterMode;
	using InstanceContextMode = System.ServiceModel.InstanceContextMode;
	using Exceptions = Core.Exceptions;
	using Newtonsoft.Json;

	using GalraRo.Entidades.Fiscal.NotaFiscal.Entrada;

	public partial class NotaFiscalSaidaService
	{
		/// <summary>
		/// Throws ServiceLayerException when a product code is not found or the unit is not one of
		/// the product's three units. Lot lookup throws if no released lot matches.
		/// </summary>
		private static Entidades.Fiscal.NotaFiscal.Saida.NotaFiscalSaida CriarNFEnvioMercadoriaDepositoSimplificada(FiltrosGerarNFEnvioMercadoriaDepositoSimplificadaContract dados, TipoOperacao tpo, string codigoCfop, FilialOrcamento filial, string serie, DateTime dataHoraAtualBd, Pessoa filialParaCfop)
		{
			// Itens starts empty so that each item can be added inside the loop.
			Entidades.Fiscal.NotaFiscal.Saida.NotaFiscalSaida nfS = new NotaFiscalSaida { Itens = new List<ItemNotaFiscalSaida> { } };

			nfS.Filial = filial;
			nfS.CodigoFilial = filial.Codigo;
			nfS.TipoOperacao = tpo;
			nfS.HierarquiaTpO = tpo.HierarquiaNumero;			
			nfS.Modelo = "01";
			nfS.Serie = serie;
			nfS.DataEmissao = dataHoraAtualBd.Date;

			nfS.OidCliente = 7;
			nfS.ValorDesconto = 0;
			nfS.UfEntrega = filialParaCfop.EnderecoComercial.Cidade.Estado.Sigla;
			nfS.UnidadeFederativa = filialParaCfop.EnderecoComercial.Cidade.Estado.Sigla;
			nfS.Tipo = TipoNotaFiscal.NotaFiscal;
			nfS.ValorFrete = 0;
			nfS.CodigoCFOP = codigoCfop;
			nfS.NumeroOrdemVinculado = 0;
			nfS.CodigoFilTransf = dados.CodigoDeposito;
			nfS.TipoNF = 13;
			nfS.IntegracaoComEstoque = EstoqueNotaLogOperacaoEntradaSaida.AtualizaQuantidadeItemFilEst;
			nfS.Integrado = true;
			// The accounting flag is true only when the repository returns "S" for this operation
			// type and the fixed code passed here.
			nfS.IntegraContabilidade = DomainBaseRepository<TipoOperacao, ITipoOperacaoRepository>.Repository.ObterIntegracao(tpo.Oid, 8987) == "S";
			nfS.IntegraFaturamento = true;
			nfS.ValorNotaFiscalChegada = 0;
			nfS.Confirmada = true;
			nfS.ValorIpi = 0;
			nfS.IcmsSobreIpi = false;
			nfS.NumeroCupom = "";
			nfS.SerieCupom = "";
			nfS.CpfCnpj = "";
			nfS.NomeCliente = "";

			List<SaidaLoteProduto> lstLotesProdutos = new List<SaidaLoteProduto>();

			var codigoItem = 1;

			foreach (var item in dados.Itens)
			{
				// The caller's item is normalized in place, and the later lookups and the item
				// fields use these upper-cased, trimmed values.
				item.CodigoProduto = item.CodigoProduto.ToUpper().Trim();
				item.Unidade = item.Unidade.ToUpper().Trim();
				var produto = DomainBase<Entidades.Produto.Produto, IProdutoRepository, IProdutoRules>.Repository.Obter(item.CodigoProduto, true);

				// A lookup that returns a product with a different code is treated the same as no
				// product.
				if (produto == null || produto.Codigo != item.CodigoProduto.TrimEnd())
					throw new ServiceLayerException("Produto [" + item.CodigoProduto + "] não encontrado.");

				// The factor stays 1.0 for Unidade1. Unidade3 is checked before Unidade2, so a
				// unit that matches both takes Unidade3's factor.
				var fatorConversao = 1.0;
				if (produto.Unidade3.ToUpper().Trim() == item.Unidade)
				{
					fatorConversao = (double)produto.FatorConversaoUnidade3.Value;
				}
				else if (produto.Unidade2.ToUpper().Trim() == item.Unidade)
				{
					fatorConversao = (double)produto.FatorConversao.Value;
				}

				// Any unit that matches none of the three product units is rejected here, after
				// the factor has been chosen.
				if (produto.Unidade1.ToUpper().Trim() != item.Unidade && produto.Unidade2.ToUpper().Trim() != item.Unidade && produto.Unidade3.ToUpper().Trim() != item.Unidade)
					throw new ServiceLayerException("Produto [" + item.CodigoProduto + "] não possui a unidade [" + item.Unidade + "].");

				var itemNF = new ItemNotaFiscalSaida { NotaFiscal = nfS, };
				// The item counter is zero-padded to five digits, so the first item gets "00001".
				itemNF.Codigo = codigoItem.ToString().PadLeft(5, '0');
				itemNF.CodProduto = item.CodigoProduto;
				itemNF.Produto = produto;
				itemNF.DigitoVerificadorProduto = produto.DigitoVerificador;
				itemNF.DataEmissao = dataHoraAtualBd.Date;
				itemNF.CodigoFilial = nfS.Filial.Codigo;
				itemNF.Filial = filial;
				itemNF.Quantidade = item.Quantidade;
				itemNF.UnidadeMedida = item.Unidade;
				itemNF.FatorConversao = fatorConversao;
				itemNF.AliquotaIpi = 0;
				itemNF.Preco = 1;
				itemNF.CodigoCFOP = codigoCfop;
				itemNF.CodigoClassificacaoFiscal = produto.ClassificacaoFiscal;
				itemNF.CodigoMensagem = produto.CodigoMensagem;
				itemNF.ReferenciaProduto = produto.Referencia;
				itemNF.AtualizaEstoque = false;
				itemNF.CodigoTributario = "";
				// With the price fixed at 1, the note total is the sum of the quantities, each
				// rounded to two places. A quantity of 3.456 adds 3.46.
				nfS.ValorTotal += (double)decimal.Round((decimal)itemNF.Preco * itemNF.Quantidade,2);

				foreach (var lote in item.Lote ?? new List<Lote>())
				{
					var codProduto = itemNF.Produto?.Codigo ?? itemNF.CodProduto;
					var codFilial = itemNF.Filial?.Codigo ?? itemNF.CodigoFilial;
					// Bitola and tonalidade are resolved from their descriptions. The first
					// released lot that matches the lot, branch and product supplies LoteInterno.
					var loteProduto = DomainBaseNoRules<LoteProduto, ILoteProdutoRepository>.Repository.ObterLotePorTonalidadeBitola(lote.lote, codFilial, codProduto, DomainBaseRepository<Categoria, ICategoriaRepository>.Repository.ObterBitolaPelaDescricao(lote.descrBitola).Codigo, DomainBaseRepository<Categoria, ICategoriaRepository>.Repository.ObterTonalidadePelaDescricao(lote.descrTonalidade).Codigo, Comum.SituacaoLote.Liberado).First().LoteInterno;

					// The quantity is converted by the item's factor and negated. A lot quantity
					// of 2 with a factor of 12 gives -24 here.
					lstLotesProdutos.Add(new SaidaLoteProduto()
					{
						CodigoFilial = codFilial,
						NumeroOrdem = 0,
						CodigoProduto = codProduto,
						LoteInterno = loteProduto,
						Quantidade = lote.quantidade* (decimal)itemNF.FatorConversao * -1,
						CodigoItem = itemNF.Codigo,
						CodigoDeposito = "",
						Atualizado = 1
					});

					// The matching positive entry, +24 in the same example, is booked under the
					// target deposit code.
					lstLotesProdutos.Add(new SaidaLoteProduto()
					{
						CodigoFilial = codFilial,
						NumeroOrdem = 0,
						CodigoProduto = codProduto,
						LoteInterno = loteProduto,
						Quantidade = lote.quantidade* (decimal)itemNF.FatorConversao,
						CodigoItem = itemNF.Codigo,
						CodigoDeposito = nfS.CodigoFilTransf,
						Atualizado = 1
					});

				}

				nfS.Itens.Add(itemNF);
				codigoItem++;
			}

			nfS.SaveOrUpdate();
			nfS.Flush();

			// Lot movements are saved only when the note received a positive Codigo. Otherwise the
			// note is returned and the lots are not saved.
			if (nfS.Codigo > 0)
			{
				foreach (var l in lstLotesProdutos)
				{
					// NumeroOrdem is filled in now because the note number did not exist when the
					// movements were created.
					l.NumeroOrdem = nfS.Codigo;
					DomainBaseRepository<SaidaLoteProduto, ISaidaLoteProdutoRepository>.Repository.SaveOrUpdate(l);
					DomainBaseRepository<SaidaLoteProduto, ISaidaLoteProdutoRepository>.Repository.Flush();
				}
			}

			return nfS;
		}
	}
}
