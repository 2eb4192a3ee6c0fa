/*
 * Offers order-level operations as a WCF service that creates one instance per call. It reads and
 * sets an order's SitManut exclusivity marker, loads an order for the seller's last-order screen,
 * and runs two e-commerce lookups. The marker methods call the Pedido repository directly, and the
 * writes run inside Spring transactions at ReadUncommitted isolation. The e-commerce lookups catch
 * every exception and return a Result with HasError set and the exception message. Callers
 * therefore inspect the Result instead of handling faults.
 */
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Entidades.Venda;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;
using GalraRo.Web;
using System.ServiceModel;
using Spring.Transaction;
using System.Data;
using Spring.Transaction.Interceptor;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.Vendedor;
using System.Linq;
using System;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento;
using GalraRo.Data.Pagging;

namespace GalraRo.Venda.Servicos
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall,
                  AddressFilterMode = AddressFilterMode.Any
     )]

    public class PedidoService : IPedidoService
    {
        #region Controle de exclusividade 

        /// <summary>
        /// Returns the stored marker exactly as the repository reads it.
        /// ExcluirControleDeExclusividade writes an empty string to this marker.
        /// </summary>
        public string ConsultarControleDeExclusividade(int numeroPedido)
        {
            string sitManut = DomainBaseRepository<Pedido, IPedidoRepository>.Repository.ObterSitManut(numeroPedido);

            return sitManut;
        }

        [Transaction(IsolationLevel.ReadUncommitted)]
        public bool AdicionarControleDeExclusividade(int numeroPedido, string codigoSitManut = null)
        {
            // Only null is replaced by "Y". An explicit empty string is written as given, which
            // has the same effect as ExcluirControleDeExclusividade.
            if (codigoSitManut == null)
                codigoSitManut = "Y";

            DomainBaseRepository<Pedido, IPedidoRepository>.Repository.DefinirSitManut(numeroPedido, codigoSitManut);

            // Returns true whenever the repository call returns. A failure surfaces as an
            // exception, never as false.
            return true;
        }

        [Transaction(IsolationLevel.ReadUncommitted)]
        public bool ExcluirControleDeExclusividade(int numeroPedido)
        {
            DomainBaseRepository<Pedido, IPedidoRepository>.Repository.DefinirSitManut(numeroPedido, string.Empty);
            return true;
        }

        #endregion

        public UltimoPedidoVendedorContract EditarUltimoPedidoVendedor(int numeroPedido)
        {
            // A null order from the repository yields a null contract.
            Pedido pedido = DomainBaseRepository<Pedido, IPedidoRepository>.Repository.Obter(numeroPedido, true);
            return pedido?.Transform<UltimoPedidoVendedorContract>();
        }

        public Result<PageMessage<PedidoECommerceContract>> ObterPedidoECommerce(FiltroPedidoECommerceContract filtros)
        {
            // A null filter also ends in the catch below, because the first property access throws
            // inside this try.
            try
            {
                // A page number or size of zero defaults to page 1 and 10 records per page. These
                // defaults are written back into the filter object received.
                if (filtros.NumeroPagina == 0)
                    filtros.NumeroPagina = 1;

                if (filtros.TamanhoPagina == 0)
                    filtros.TamanhoPagina = 10;

                var returoObterPedidosEcommerce = DomainBaseRepository<PedidoECommerce, IPedidoECommerceRepository>.Repository.ObterPedidoECommerce(filtros);
                var pedidos = returoObterPedidosEcommerce?.Transform<PageMessage<PedidoECommerceContract>>();

                return new Result<PageMessage<PedidoECommerceContract>>
                {
                    HasError = false,
                    Data = pedidos,
                    Error = null
                };
            }
            catch (Exception ex)
            {
                // Data is left unset on error, so callers must check HasError before reading it.
                return new Result<PageMessage<PedidoECommerceContract>>
                {
                    HasError = true,
                    Error = new Error
                    {
                        UserMessage = ex.Message
                    }
                };
            }
        }
        
        public Result<DadosPedidoBuscaPorReferenciaContract> ObterDadosPedidoPorReferencia(string referencia)
        {
            try
            {
                // A null or empty reference is rejected by throwing inside the try. It therefore
                // comes back as an error Result, not as a fault.
                if (string.IsNullOrEmpty(referencia))
                    throw new Exception("Numero Pedido Integrador (SKU) não pode ser vazio!");

                var returoObterDadosPedido = DomainBaseRepository<Pedido, IPedidoRepository>.Repository.ObterPorReferencia(referencia);
                
                if (returoObterDadosPedido == null)
                    throw new Exception("Pedido não encontrado para o Numero Pedido Integrador (SKU) = " + referencia + ".");

                // Only the found order's number, reference and creation date are copied into the
                // response.
                return new Result<DadosPedidoBuscaPorReferenciaContract>
                {
                    HasError = false,
                    Data = new DadosPedidoBuscaPorReferenciaContract
                    {
                        NumeroPedidoErp = returoObterDadosPedido.Numero,
                        NumeroPedidoIntegrador = returoObterDadosPedido.Referencia,
                        DataPedido = returoObterDadosPedido.DataCriacao
                    },
                    Error = null
                };
            }
            catch (Exception ex)
            {
                return new Result<DadosPedidoBuscaPorReferenciaContract>
                {
                    HasError = true,
                    Data = null,
                    Error = new Error
                    {
                        UserMessage = ex.Message
                    }
                };
            }
        }
    }
}
