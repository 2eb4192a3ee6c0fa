/*
 * Extends IRepositoryBase for VendaPrazoMedio with a parameterless existence check and a lookup
 * selected by a single double value.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Venda.Orcamento;

namespace GalraRo.Repositorios.Venda.Orcamento
{
    [ObjectMap("VendaPrazoMedioRepository")]
    public interface IVendaPrazoMedioRepository : IRepositoryBase<VendaPrazoMedio>
    {
        bool ExisteVendaPrazoMedio();

        VendaPrazoMedio ObterVendaPrazoMedio(double valor);
    }
}
