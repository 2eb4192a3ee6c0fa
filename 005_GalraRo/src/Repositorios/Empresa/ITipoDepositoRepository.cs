/*
 * Single-method contract that returns the TipoDeposito for a deposit code, and the lookup defaults
 * to somenteLeitura = true.
 */
using GalraRo.Core;
using GalraRo.Entidades.Empresa;

namespace GalraRo.Repositorios.Empresa
{
    [ObjectMap("TipoDepositoRepository")]
    public interface ITipoDepositoRepository
    {
        TipoDeposito ObterPorDeposito(string codigoDeposito, bool somenteLeitura = true);
    } 
}
