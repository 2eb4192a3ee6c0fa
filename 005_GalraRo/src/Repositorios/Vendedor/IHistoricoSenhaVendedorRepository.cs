/*
 * Extends IRepositoryBase for HistoricoSenhaVendedor with a lookup of the latest change for a
 * seller code and a bool check on a given senha.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Vendedor;

namespace GalraRo.Repositorios.Vendedor
{
    [ObjectMap("HistoricoSenhaVendedorRepository")]
    public interface IHistoricoSenhaVendedorRepository : IRepositoryBase<HistoricoSenhaVendedor>
    {
        HistoricoSenhaVendedor ObterUltimaAlteracao(string codigoVendedor);

        bool SenhaJaUtilizada(string codigoVendedor, string senha);
    }
}
