/*
 * Pairs a message with a TipoAlertaItemOrcamento for an item of an Orcamento, holding only these
 * two values with no behaviour.
 */
using GalraRo.Comum;
using GalraRo.Core.Enums;
using GalraRo.Repositorios.Vendedor;
using GalraRo.Spring;
using GalraRo.Spring.Data;
using GalraRo.Venda;

namespace GalraRo.Entidades.Venda.Orcamento
{
    public class AlertaItemOrcamento
    {
        public string Mensagem { get; set; }
        public TipoAlertaItemOrcamento Tipo { get; set; }
    }
}
