/*
 * Receives stock data from an external integration. Gravar stores the externally reported quantity
 * for a branch, deposit and product next to the quantity the system holds. InserirInventario
 * records a pending inventory count for a product. AtualizarEstoqueDeposito hands a note number to
 * the outbound or inbound invoice service. Gravar and InserirInventario resolve the product the
 * same way: by code, or by reference when the code is empty and parameter WMS_CHAVE_MOVIMENTACAO
 * is "R".
 */
using System;
using System.Data;
using System.Linq;
using System.ServiceModel;
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Core.Logging;
using GalraRo.Domain.Orcamento.Entities.Integracao;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Fiscal.NotaFiscal.Entrada;
using GalraRo.Entidades.Fiscal.NotaFiscal.Saida;
using GalraRo.Entidades.Produto;
using GalraRo.Entidades.Produto.Estoque;
using GalraRo.Entidades.Produto.Lote;
using GalraRo.Fiscal.Servicos;
using GalraRo.Integracao.Contratos;
using GalraRo.Regras.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Fiscal.NotaFiscal.Saida;
using GalraRo.Spring.Data;
using GalraRo.Spring.Services;
using NHibernate.Cfg;
using Spring.Transaction.Interceptor;

namespace GalraRo.Integracao.Servicos
{
    using Produto = GalraRo.Entidades.Produto.Produto;

    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class EstoqueIntegracaoService : IEstoqueIntegracaoService
    {
        /// <summary>
        /// Runs in a Spring-managed transaction at ReadUncommitted isolation; all checks run before
        /// anything is written.
        /// </summary>
        [Transaction(IsolationLevel = IsolationLevel.ReadUncommitted)]
        public bool Gravar(EstoqueIntegracaoContract estoqueIntegracao)
        {
            if (estoqueIntegracao == null) throw new System.ArgumentNullException("Contrato não informado.");
            // Ids of 7 or below count as not informed, for both the integration type and the
            // branch.
            if (estoqueIntegracao.OidTipoIntegracao <= 7) throw new System.ArgumentException("Oid do tipo de integração não foi informado.");
            if (!Enum.IsDefined(typeof(TipoIntegracaoSistema), estoqueIntegracao.OidTipoIntegracao)) throw new System.ArgumentException("Oid do tipo de integração inválido.");
            if (estoqueIntegracao.OidFilial <= 7) throw new System.ArgumentException("Oid da filial não foi informado.");
            if (string.IsNullOrEmpty(estoqueIntegracao.CodigoDeposito)) throw new System.ArgumentException("Código depósito não foi informado.");
            // Both fields are nullable, and these checks guarantee they hold values when .Value is
            // read further down.
            if (estoqueIntegracao.QuantidadeExterna == null) throw new System.ArgumentException("Quantidade externa não foi informado.");
            if (estoqueIntegracao.DataAtualizacao == null) throw new System.ArgumentException("Data atualização não foi informado.");
            FilialOrcamento filial = FilialOrcamento.Repository.ObterFilial(estoqueIntegracao.OidFilial);
            if (filial == null) throw new System.NullReferenceException("Filial [" + estoqueIntegracao.OidFilial + "] não encontrado.");
            // Reference mode applies only when the code is empty and the parameter, compared
            // case-insensitively, is "R". A supplied code is always used, even when the parameter
            // is "R". With no code and any other parameter value, the next line throws.
            bool chaveMovimentacaoReferencia = string.IsNullOrEmpty(estoqueIntegracao.CodigoProduto) && Parametro.Repository.ObterParametro("WMS_CHAVE_MOVIMENTACAO").ToUpper() == "R";
            if (!chaveMovimentacaoReferencia && string.IsNullOrEmpty(estoqueIntegracao.CodigoProduto)) throw new System.ArgumentNullException("Código do produto não foi informado.");
            if (chaveMovimentacaoReferencia && string.IsNullOrEmpty(estoqueIntegracao.ReferenciaProduto)) throw new System.ArgumentNullException("Referência do produto não foi informada.");
            Produto produto = null;
            if (chaveMovimentacaoReferencia) produto = Produto.Repository.ObterPorReferencia(estoqueIntegracao.ReferenciaProduto);
            else produto = Produto.Repository.Obter(estoqueIntegracao.CodigoProduto, true);
            // The error message names whichever identifier was used for the lookup.
            if (produto == null) throw new NullReferenceException("Produto [" + (chaveMovimentacaoReferencia ? "Ref: " + estoqueIntegracao.ReferenciaProduto : estoqueIntegracao.CodigoProduto) + "] não foi localizado.");

            // A deposit unknown to the Deposito repository is still accepted if the branch's
            // deposit configuration text contains its code as a case-insensitive substring. For
            // example, D1 passes when the text is D10;D20.
            if (!Deposito.Repository.ValidarDepositoExiste(estoqueIntegracao.CodigoDeposito))
            {
                Aditivo aditivoDeposito = Aditivo.Repository.ObterAditivo(filial.Oid, (int)TipoDadoAdicional.Filial_Orcamento_Configuracoes_Deposito);
                if (aditivoDeposito == null || !aditivoDeposito.ValorTexto.ToUpper().Contains(estoqueIntegracao.CodigoDeposito.ToUpper()))
                    throw new NullReferenceException("Código depósito " + estoqueIntegracao.CodigoDeposito + " não encontrado.");
            }

            // Stock rows are keyed by branch oid, deposit code and the resolved product code, so a
            // reference-mode call updates the same row as a code-mode call for the same product.
            var estoque = EstoqueIntegracao.Repository.Obter(estoqueIntegracao.OidFilial, estoqueIntegracao.CodigoDeposito, produto.Codigo) ?? new EstoqueIntegracao()
            {
                OidTipoIntegracao = estoqueIntegracao.OidTipoIntegracao,
                OidFilial = estoqueIntegracao.OidFilial,
                CodigoDeposito = estoqueIntegracao.CodigoDeposito,
                CodigoProduto = produto.Codigo
            };

            // External quantity and date come from the contract. The internal quantity is read at
            // save time for the branch code, not its oid, and stamped with the current time.
            estoque.QuantidadeExterna = estoqueIntegracao.QuantidadeExterna.Value;
            estoque.QuantidadeInterna = EstoqueProdutoFilial.Repository.ObterEstoqueIntegracao(produto.Codigo, filial.Codigo, estoqueIntegracao.CodigoDeposito);
            estoque.DataAtualizacaoInterna = System.DateTime.Now;
            estoque.DataAtualizacaoExterna = estoqueIntegracao.DataAtualizacao.Value;
            EstoqueIntegracao.Repository.SaveOrUpdate(estoque);
            return true;
        }

        /// <summary>
        /// Unlike Gravar, the branch id only needs to be above 0, and the deposit is optional.
        /// </summary>
        [Transaction(IsolationLevel = IsolationLevel.ReadUncommitted)]
        public bool InserirInventario(InventarioIntegracaoContract inventarioIntegracao)
        {
            if (inventarioIntegracao == null) throw new System.ArgumentNullException("Contrato não foi informado.");
            if (inventarioIntegracao.OidFilial <= 0) throw new System.ArgumentNullException("Filial não foi informada.");
            
            FilialOrcamento filial = FilialOrcamento.Repository.ObterFilial(inventarioIntegracao.OidFilial);
            if (filial == null) throw new System.NullReferenceException("Filial não foi localizada.");

            bool chaveMovimentacaoReferencia = string.IsNullOrEmpty(inventarioIntegracao.CodigoProduto) && Parametro.Repository.ObterParametro("WMS_CHAVE_MOVIMENTACAO").ToUpper() == "R";
            if (!chaveMovimentacaoReferencia && string.IsNullOrEmpty(inventarioIntegracao.CodigoProduto)) throw new System.ArgumentNullException("Código do produto não foi informado.");
            if (chaveMovimentacaoReferencia && string.IsNullOrEmpty(inventarioIntegracao.ReferenciaProduto)) throw new System.ArgumentNullException("Referência do produto não foi informada.");

            Produto produto = null;
            if (chaveMovimentacaoReferencia) produto = Produto.Repository.ObterPorReferencia(inventarioIntegracao.ReferenciaProduto);
            else produto = Produto.Repository.Obter(inventarioIntegracao.CodigoProduto, true);
            if (produto == null) throw new NullReferenceException("Produto [" + (chaveMovimentacaoReferencia ? "Ref: " + inventarioIntegracao.ReferenciaProduto : inventarioIntegracao.CodigoProduto) + "] não foi localizado.");

            // The product must already have a stock record in this branch.
            EstoqueProdutoFilial estoqueProdutoFilial = produto.ObterEstoqueFilial(filial.Codigo, false);
            if (estoqueProdutoFilial == null) throw new System.NullReferenceException("Produto não foi localizado na filial de estoque.");

            LoteProduto loteProduto = null;
            // The lot is optional; when given, it is looked up by branch oid, product code and lot
            // code and must exist.
            if (!string.IsNullOrEmpty(inventarioIntegracao.CodigoLote))
            {
                loteProduto = LoteProduto.Repository.ObterPorLoteInterno(inventarioIntegracao.OidFilial, produto.Codigo, inventarioIntegracao.CodigoLote);
                if (loteProduto == null) throw new System.NullReferenceException("Lote não foi localizado.");
            }

            // A given deposit is checked only against the Deposito repository, without the
            // configuration-text fallback that Gravar uses.
            if (!string.IsNullOrEmpty(inventarioIntegracao.CodigoDeposito))
            {
                if (!Deposito.Repository.ValidarDepositoExiste(inventarioIntegracao.CodigoDeposito))
                    throw new System.ArgumentException("Código depósito " + inventarioIntegracao.CodigoDeposito + " não foi encontrado.");
            }

            // A new Inventario is built on every call, with no search for an existing one. Read
            // and return counters start at 1, the status is pending, and the quantity comes from
            // QuantidadeConferida.
            Inventario inventario = new Inventario
            {
                Filial = filial,
                Produto = produto,
                Lote = loteProduto,
                Leitura = 1,
                ContagemEncerrada = (int)EnumInventarioContagemEncerrada.Nao,
                ItemNaoContado = (int)EnumInventarioItemNaoContado.Nenhum,
                QuantidadeRetorno = 1,
                Quantidade = inventarioIntegracao.QuantidadeConferida,
                Retorno = inventarioIntegracao.DataInventario,
                Status = (int)EnumInventarioStatus.Pendente,
                DescricaoLocalFisico = ""
            };

            inventario.SaveOrUpdate();
            return true;
        }

        /// <summary>
        /// The number is tried first as an outbound invoice. The inbound lookup runs only when no
        /// outbound invoice is found, and if neither exists the call fails. The result is whatever
        /// the delegated service returns.
        /// </summary>
        [Transaction(IsolationLevel = IsolationLevel.ReadUncommitted)]
        public bool AtualizarEstoqueDeposito(int numeroOrdemNota)
        {
            bool retorno = false;
            NotaFiscalSaida notaFiscalSaida = NotaFiscalSaida.Repository.Get(numeroOrdemNota);
            if (notaFiscalSaida != null)
            {
                // The using block disposes the scope when the call returns, including on
                // exception.
                using (var scope = new ServiceContext<INotaFiscalSaidaService>(null, false, false))
                {
                    retorno = scope.Service.AtualizarEstoqueDeposito(numeroOrdemNota);
                }
            }
            else
            {
                NotaFiscalEntrada notaFiscalEntrada = NotaFiscalEntrada.Repository.Get(numeroOrdemNota);
                if (notaFiscalEntrada != null)
                {
                    using (var scope = new ServiceContext<INotaFiscalEntradaService>(null, false, false))
                    {
                        retorno = scope.Service.AtualizarEstoqueDeposito(numeroOrdemNota);
                    }
                }
                else throw new ServiceLayerException(string.Format("Nota Fiscal não encontrada [{0}].", numeroOrdemNota));
            }
            return retorno;
        }
    }
}
