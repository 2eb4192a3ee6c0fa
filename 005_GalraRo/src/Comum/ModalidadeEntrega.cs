/*
 * Delivery modes: to the customer, by mail or carrier, store pickup, or a pickup point.
 */
namespace GalraRo.Comum
{
    public enum ModalidadeEntrega
    {
        MODALIDADE_ENTREGA_AO_CLIENTE = 39666,
        MODALIDADE_ENTREGA_CORREIO_TRANSPORTADORA = 39667,
        MODALIDADE_ENTREGA_RETIRADA_LOJA = 39668,
        MODALIDADE_ENTREGA_RETIRADA_PONTO_RETIRADA = 39669
    }
}
