using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Fiscal.NotaFiscal.Saida;
using GalraRo.Fiscal.Contratos;
using GalraRo.Fiscal.Contratos.NotaFiscal.Saida;
using GalraRo.Integracao.Contratos;
using System;
using System.Collections.Generic;
using Contracts = GalraRo.Fiscal.Contratos;

namespace GalraRo.Repositorios.Fiscal.NotaFiscal.Saida
{
    /// <summary>
    /// This contract handles exit invoices: orders, SEFAZ status, e-commerce and routing.
    /// </summary>
    [ObjectMap("NotaFiscalSaidaRepository")]
    public interface INotaFiscalSaidaRepository : IRepositoryBase<NotaFiscalSaida>
    {
        /// <summary>
        /// Exit notes are listed by sales order number.
        /// </summary>
        IList<NotaFiscalSaida> ListarPorPedido(int numeroPedido);
        /// <summary>
        /// Delivered item totals are returned as double, while the freight total in the next method
        /// is decimal. Keep the types apart when adding them.
        /// </summary>
        double ObterValorTotalItensEntregue(int numeroPedido);
        /// <summary>
        /// The freight total of delivered items is returned as decimal.
        /// </summary>
        Decimal ObterValorTotalFretelItensEntregue(int numeroPedido);

        /// <summary>
        /// Retorna Notas Fiscais de Saída que foram autorizadas pela SEFAZ
        /// </summary>
        /// <param name="filtros">Filtro de Data Inicial e Final na Emissão da Nota Fiscal</param>
        PageMessage<NotaFiscalSaida> ObterNotasAutorizadasPelaSefaz(FiltrosDocumentoSaidaContract filtros, bool somenteLeitura = true);

        /// <summary>
        /// Retorna Notas Fiscais de Saída que foram autorizadas pela SEFAZ
        /// </summary>
        /// <param name="filtros">Filtro de Data Inicial e Final na Emissão da Nota Fiscal</param>
        PageMessage<NotaFiscalSaidaIntegracaoContract> ObterNotasAutorizadasPelaSefazParaIntegracao(FiltrosDocumentoSaidaContract filtros);

        /// <summary>
        /// Retorna Notas Fiscais de Saída que foram canceladas pela SEFAZ
        /// </summary>
        /// <param name="filtros">Filtro de Data Inicial e Final na Emissão da Nota Fiscal</param>
        PageMessage<NotaFiscalSaida> ObterNotasCanceladasPelaSefaz(FiltrosDocumentoSaidaContract filtros, bool somenteLeitura = true);

        /// <summary>
        /// Paging is given explicitly here. A null oidIntegracao or null dates leave that filter
        /// out.
        /// </summary>
        PageMessage<NotaFiscalSaida> ObterNotasAguardandoConferencia(int numeroPagina, int tamanhoPagina, int? oidIntegracao, DateTime? dataInicial, DateTime? dataFinal, bool somenteLeitura = true);
        /// <summary>
        /// Order notes are matched by ERP order number and platform.
        /// </summary>
        IList<Contracts.NotasPedidoECommerceContract> ObterNotasPedidoECommerce(int numeroPedidoErp, int oidPlataforma);
        /// <summary>
        /// Delivered notes are returned for every order of the platform.
        /// </summary>
        IList<Contracts.NotasEntreguesPedidoECommerceContract> ObterNotasEntreguesPedidosECommerce(int oidPlataforma);
        /// <summary>
        /// Parameter names start with a capital letter. Callers that use named arguments must match
        /// them exactly.
        /// </summary>
        IList<Domain.Orcamento.Contracts.Fiscal.NotaFiscal.NotasNaoEntreguesPedidoECommerceContract> ObterNotasNaoEntreguesPedidosECommerce(int oidPlataforma, int NumPedErp, string ChaveAcessoNFe);
        
        /// <summary>
        /// Retorna Notas Fiscais de Saída que estão aguardando roteirização e foram autorizadas pela SEFAZ
        /// </summary>
        /// <param name="filtros">Filtros da roteirizacao</param>
        PageMessage<NotaFiscalSaidaIntegracaoRoteirizacaoContract> ObterNotasRoteirizadasAutorizadasPelaSefaz(FiltrosNotaFiscalSaidaIntegracaoRoteirizacaoContract filtros);

        /// <summary>
        /// A note is identified by branch, number, series and customer together.
        /// </summary>
        NotaFiscalSaida Get(string codigoFilial, string numeroNota, string serieNota, int oidCliente);

        /// <summary>
        /// Returns a new order number for an exit note.
        /// </summary>
        int ObterNovoNumeroOrdem();
        /// <summary>
        /// The input is a purchase note order number.
        /// </summary>
        IList<NotaFiscalSaida> ObterNotasOutrasSaidasDepositoCompra(int numeroOrdemNotaCompra);
    }
}
