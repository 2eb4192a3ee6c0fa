/*
 * Declares a listing of the delivery routes (RoteiroEntrega) for a quote.
 */
using GalraRo.Entidades.Transporte;
using GalraRo.Entidades.Venda.Orcamento;
using System.Collections.Generic;
using GalraRo.Core;

namespace GalraRo.Repositorios.Venda.Orcamento
{
    [ObjectMap("EntregaRepository")]
    [FenixWrapperDependent]
    public interface IEntregaRepository
    {
        IList<RoteiroEntrega> Listar(Entidades.Venda.Orcamento.Orcamento orcamento);
    }
}
