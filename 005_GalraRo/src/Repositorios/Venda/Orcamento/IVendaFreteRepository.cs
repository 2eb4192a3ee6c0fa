/*
 * Extends IRepositoryBase for VendaFrete with a parameterless existence check and a lookup by
 * branch, sales area, transportadora type and a double value.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Venda.Orcamento;

namespace GalraRo.Repositorios.Venda.Orcamento
{
    [ObjectMap("VendaFreteRepository")]
    public interface IVendaFreteRepository : IRepositoryBase<VendaFrete>
    {
        bool ExisteVendaFrete();

        VendaFrete ObterVendaFrete(string filial, int areaVenda, string tipoTransportadora, double valor);
    }
}
