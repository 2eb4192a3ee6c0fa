/*
 * Loads the carriers for a quote from the Fenix integration by calling BuscarLista on the quote's
 * dynamic instance class. The two methods differ only in the string argument, "oTransportadora" or
 * "oTransportadoraRedespacho".
 */
using System.Collections.Generic;
using System.Linq;
using GalraRo.Entidades.Transporte;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Integracao.Fenix;
using GalraRo.Repositorios.Venda.Orcamento;

namespace GalraRo.Venda.Repositorios.Orcamento
{
    public class TransportadoraOrcamentoRepositoryFenixWrapper : RepositoryBase, ITransportadoraOrcamentoRepository
    {
        public IList<Transportadora> Listar(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento)
        {
            using (var ctx = InvokeContext2.GetForCurrentUser())
            {
                // Each ?. step passes a null result through, so the method returns null rather
                // than an empty list. A null orcamento throws NullReferenceException.
                return ctx.CallInstanceMethodGetPageMessage<Transportadora>(orcamento.DynamicInstanceClass, "BuscarLista", null, "oTransportadora", 0, 0, true, true, false, false, true, true)._(true, true)?.Entities?.ToList();
            }
        }

        public IList<Transportadora> ListarRedespacho(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento)
        {
            using (var ctx = InvokeContext2.GetForCurrentUser())
            {
                // Same call as Listar, except the list is selected by "oTransportadoraRedespacho".
                // A null reply also returns null here.
                return ctx.CallInstanceMethodGetPageMessage<Transportadora>(orcamento.DynamicInstanceClass, "BuscarLista", null, "oTransportadoraRedespacho", 0, 0, true, true, false, false, true, true)._(true, true)?.Entities?.ToList();
            }
        }
    }
}
