/*
 * One product code attached to a router event, linked through IdEventoRoteirizador.
 */
using GalraRo.Comum.JsonConverters;
using Newtonsoft.Json;

namespace GalraRo.Domain.Orcamento.Contracts.Integracao
{
    public class EventoRoteirizadorItemContract
    {
        public int Id { get; set; }
        public int IdEventoRoteirizador { get; set; }
        public string CodigoProduto { get; set; }
    }
}
