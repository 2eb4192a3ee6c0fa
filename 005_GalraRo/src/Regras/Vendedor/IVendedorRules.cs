/*
 * Declares the seller rules contract: its one operation takes a seller contract and the logged-in
 * user's credential and returns a seller entity.
 */
using GalraRo.Core;

using VendedorContract = GalraRo.Vendedor.Contratos.VendedorContract;

namespace GalraRo.Regras.Vendedor
{
    using GalraRo.Core.Security.Credentials;

    [ObjectMap("VendedorRules")]
    [FenixWrapperDependent]
    public interface IVendedorRules
    {
        GalraRo.Entidades.Vendedor.Vendedor Autenticar(VendedorContract vendedor, UserCredential usuarioLogado);
    }
}
