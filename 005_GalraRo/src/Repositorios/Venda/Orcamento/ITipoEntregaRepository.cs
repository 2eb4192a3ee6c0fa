/*
 * Declares a repository contract for TipoEntrega with a parameterless, unpaged list and a lookup
 * by string code.
 */
using GalraRo.Core;
using GalraRo.Entidades.Venda.Orcamento;
using System.Collections.Generic;

namespace GalraRo.Repositorios.Venda.Orcamento
{
    [ObjectMap("TipoEntregaRepository")]
    [FenixWrapperDependent]
    public interface ITipoEntregaRepository
    {
        IList<TipoEntrega> Listar();

        TipoEntrega Obter(string codigoTipoEntrega);
    }
}
