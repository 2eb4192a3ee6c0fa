using System;

namespace GalraRo.Core.Exceptions.CustomExceptions
{
    /// <summary>
    /// The customer of the quotation failed validation; each check that failed keeps its own
    /// exception here and DomainData carries what failed.
    /// </summary>
    [Serializable]
    public class ValidacaoClienteOrcamentoException : DomainLayerException
    {
        public ExistemPedidosEmAbertoClienteException ExistemPedidosEmAbertoClienteException { get; set; }
        public VendedorRelacionadoClienteDiferenteVendedorLogadoException VendedorRelacionadoClienteDiferenteVendedorLogadoException { get; set; }
        public DomainLayerException ClienteSemAreaDeVendaException { get; set; }
    }

    /// <summary>
    /// The customer has open orders; DomainData lists them.
    /// </summary>
    [Serializable]
    public class ExistemPedidosEmAbertoClienteException : DomainLayerException
    {
        public ExistemPedidosEmAbertoClienteException(object domainData)
            : base("Existem pedidos em aberto para o cliente.", domainData)
        {
        }
    }

    [Serializable]
    public class VendedorRelacionadoClienteDiferenteVendedorLogadoException : DomainLayerException
    {
        public VendedorRelacionadoClienteDiferenteVendedorLogadoException()
            : base("O vendedor relacionado ao cliente é diferente do vendedor logado.")
        {
        }
    }
}
