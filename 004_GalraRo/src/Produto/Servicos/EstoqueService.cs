/*
 * Exposes stock queries and one stock write as a WCF service. Each method reads through static
 * repository accessors, may enrich the rows with further lookups, and maps entities to contracts
 * with Transform. No state is kept between calls. Failures reach the caller as exceptions, except
 * in the e-commerce query, which wraps them in a Result.
 */
using System;
using System.Linq;
using System.ServiceModel;
using GalraRo.Comum.Contratos;
using GalraRo.Core.Exceptions;
using GalraRo.Core.Logging;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts.Produto.Estoque;
using GalraRo.Entidades.Produto;
using GalraRo.Entidades.Produto.Estoque;
using GalraRo.Entidades.Produto.Preco;
using GalraRo.Integracao.Contratos;
using GalraRo.Produto.Contratos;
using GalraRo.Produto.Contratos.Estoque;
using GalraRo.Repositorios.Produto.Estoque;
using GalraRo.Spring;
using GalraRo.Spring.Data;
using GalraRo.Web;
using Spring.Transaction.Interceptor;
using GalraRo.Core;
using GalraRo.Regras.Produto;

namespace GalraRo.Produto.Servicos
{
    /// <summary>
    /// PerCall creates a fresh instance for each request, and AddressFilterMode.Any accepts
    /// messages whatever their To address, so no method may rely on instance fields surviving
    /// between calls.
    /// </summary>
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class EstoqueService : IEstoqueService
    {
        public PageMessage<EstoqueContract> Consultar(FiltrosConsultarEstoqueContract filtros)
        {
            var retorno =  DomainBase<Entidades.Produto.Produto, GalraRo.Repositorios.Produto.IProdutoRepository, GalraRo.Regras.Produto.IProdutoRules>.Repository.ConsultarEstoque(filtros);
            if(retorno.Entities.Any())
            {
                // Each row's description is replaced by the one from IProdutoService, with one
                // ObterProduto call per row, so a 20-row page makes 20 extra lookups; the Any
                // check only skips the loop when the page is empty.
                foreach (var produto in retorno.Entities)
                    produto.Descricao = ObjectFactory.GetObject<IProdutoService>().ObterProduto(produto.Codigo).Descricao;
            }
            return retorno.Transform<PageMessage<EstoqueContract>>();
        }

        public PageMessage<FilialEstoqueIntegracaoContract> ConsultarProdutoFilialEstoqueIntegracao(FiltroProdutoEstoqueIntegracaoContract filtros)
        {
            var resultados = DomainBaseRepository<EstoqueProdutoFilial, IEstoqueProdutoFilialRepository>.Repository.ConsultarProdutoFilialEstoqueIntegracao(filtros);

            for (var i = 0; i < resultados.Entities.Count(); i++)
            {
                // Packaging lists are loaded for each result row by product code and attached
                // before Transform, so the mapped contract carries them.
                resultados.Entities.ElementAt(i).Produto.Embalagens = DomainBaseRepository<GalraRo.Domain.Orcamento.Entities.Produto.EmbalagemProduto, GalraRo.Domain.Orcamento.Interfaces.Repositories.Produto.IEmbalagemProdutoRepository>.Repository.ObterEmbalagensProduto(resultados.Entities.ElementAt(i).Produto.Codigo);
            }
            
            var resultado = resultados.Transform<PageMessage<FilialEstoqueIntegracaoContract>>();

            // The whole mapped page is serialized to JSON and written through the performance log,
            // so the log entry grows with page size.
            LogHelper.Performance<EstoqueService>($"Ficha 404597 ConsultarProdutoFilialEstoqueIntegracao - {Newtonsoft.Json.JsonConvert.SerializeObject(resultado)}");

            return resultado;
        }

        public double ConsultarEstoqueDeposito(string codigoProduto, string codigoFilial)
        {
            var quantidadeDeposito = DomainBase<Entidades.Produto.Produto, GalraRo.Repositorios.Produto.IProdutoRepository, GalraRo.Regras.Produto.IProdutoRules>.Repository.ConsultarEstoqueDeposito(codigoProduto, codigoFilial);
            return quantidadeDeposito;
        }
        public PageMessage<ReservaProdutoContract> ConsultarReservasProduto(FiltrosListarProdutosContract pesquisa)
        {
            var retorno = DomainBase<Entidades.Produto.Produto, GalraRo.Repositorios.Produto.IProdutoRepository, GalraRo.Regras.Produto.IProdutoRules>.Repository.ConsultarReservasProduto(pesquisa);

            // The deposit quantity is read once for the searched product and branch and then
            // copied onto every reservation row, so all rows of the page show the same value.
            var quantidadeDeposito = DomainBase<Entidades.Produto.Produto, GalraRo.Repositorios.Produto.IProdutoRepository, GalraRo.Regras.Produto.IProdutoRules>.Repository.ConsultarEstoqueDeposito(pesquisa.Codigo, pesquisa.CodigoFilial);

            foreach (var produto in retorno.Entities)
                produto.QuantidadeDeposito = quantidadeDeposito;

            return retorno.Transform<PageMessage<ReservaProdutoContract>>();
        }

        public PageMessage<ProdutoForaEstoqueContract> ListarProdutosForaEstoque(PesquisaProdutosForaEstoqueContract filtros)
        {
            var retorno = DomainBaseNoRules<Entidades.Produto.ProdutoForaEstoque, GalraRo.Repositorios.Produto.IProdutoRepository>.Repository.ListarProdutosForaEstoque(filtros);
            // A null repository result yields null rather than an exception.
            return retorno != null ? retorno.Transform<PageMessage<ProdutoForaEstoqueContract>>() : null;
        }

        public bool Salvar(string codigoProduto, string codigoFilial)
        {
            // A new branch stock record starts with every quantity at zero and points at the
            // product loaded by code; the method returns true only when Salvar does not throw.
            var estoqueProdutoFilial = new GalraRo.Entidades.Produto.Estoque.EstoqueProdutoFilial();
            estoqueProdutoFilial.CodigoFilial = codigoFilial;
            estoqueProdutoFilial.Produto = DomainBase<GalraRo.Entidades.Produto.Produto, GalraRo.Repositorios.Produto.IProdutoRepository, GalraRo.Regras.Produto.IProdutoRules>.Repository.Obter(codigoProduto);
            estoqueProdutoFilial.Quantidade = 0;
            estoqueProdutoFilial.QuantidadeDisponivel = 0;
            estoqueProdutoFilial.QuantidadeReservada = 0;
            estoqueProdutoFilial.QuantidadeTransito = 0;
            try
            {
                estoqueProdutoFilial.Salvar();
            }
            catch (Exception e)
            {
                // The exception is written to the console and rethrown unchanged, so callers still
                // see the failure.
                Console.WriteLine(e);
                throw;
            }
            return true;

        }

        public Result<PageMessage<EstoqueECommerceContract>> ConsultarEstoqueECommerce(int oidPlataforma, int idProdutoIntegrador, int idProdutoErp, string codigoProdutoIntegrador, string codigoProdutoErp, int tamanhoPagina, int numeroPagina, bool considerarDataUltimaAtualizacaoEstoque = true)
        {
            var result = new Result<PageMessage<EstoqueECommerceContract>>();

            try
            {
                // Zero means "not given": a page size of 0 becomes 10 and a page number of 0
                // becomes 1, so (0, 0) asks for the first 10 rows. Negative values pass through
                // unchanged.
                if (tamanhoPagina == 0)
                    tamanhoPagina = 10;

                if (numeroPagina == 0)
                    numeroPagina = 1;

                var dados = DomainBaseRepository<EstoqueProdutoFilial, IEstoqueProdutoFilialRepository>.Repository.ObterEstoqueECommerce(oidPlataforma, idProdutoIntegrador, idProdutoErp, codigoProdutoIntegrador, codigoProdutoErp, tamanhoPagina, numeroPagina, considerarDataUltimaAtualizacaoEstoque);
                    
                result.HasError = false;
                result.Data = dados;
                result.Error = null;

                return result;
            }
            catch (Exception ex)
            {
                // Any exception from the query becomes a Result with HasError set and the
                // exception message as UserMessage, with Data left unset, so callers must check
                // HasError instead of catching.
                result.HasError = true;
                result.Error = new Error() { UserMessage = ex.Message };

                return result;
            }
        }
    }
}
