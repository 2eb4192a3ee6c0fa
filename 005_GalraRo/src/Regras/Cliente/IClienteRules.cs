/*
 * Rules contract registered as ClienteRules that saves a client together with its contract,
 * reporting back through an out flag, and saves an indicator client.
 */
using GalraRo.Cliente.Contratos;
using GalraRo.Core;
using GalraRo.Entidades.Cliente;

namespace GalraRo.Regras.Cliente
{
    [ObjectMap("ClienteRules")]
    [FenixWrapperDependent]
    public interface IClienteRules
    {
        void Salvar(GalraRo.Entidades.Cliente.Cliente cliente, ClienteContract clienteContract, out bool atualizarClienteMais_RET);
        void SalvarIndicador(GalraRo.Entidades.Cliente.Cliente indicador);
    }
}
