/*
 * Authenticates a seller on every call, with no caching, through a stateful Fenix instance on the
 * current user's invoke context. It logs in by password, reads the seller as JSON and sets the
 * function permission.
 */
using GalraRo.Core;
using GalraRo.Core.Logging;
using GalraRo.Core.Security.Credentials;
using GalraRo.Integracao.Fenix;
using GalraRo.Infrastructure.CC.Core;
using GalraRo.Infrastructure.CC.Core.FunctionalUtils;
using GalraRo.Regras.Vendedor;
using GalraRo.Vendedor.Contratos;

namespace GalraRo.Vendedor.Regras
{
    public class VendedorRulesFenixWrapper : IVendedorRules
    {
        private const string VendedorClasse = "Vendedor";
        private Entidades.Vendedor.Vendedor _vendedor;

        public Entidades.Vendedor.Vendedor Autenticar(VendedorContract vendedor, UserCredential usuarioLogado)
        {
            var logMU = new LogMU("VendedorRules.Autenticar");
            using (var invokeContext = InvokeContext2.GetForCurrentUser())
            {
                // The instance is created first because the calls below address it by class name.
                invokeContext.CreateStatefulInstance(VendedorClasse, true);

                var resultadoLogin = invokeContext.CallInstanceMethod<bool?>(VendedorClasse, "EfetuarLogin", new object[] { vendedor.SenhaVendedor })._();
                // Only an exact true proceeds; null or false returns null.
                if (resultadoLogin != true)
                {
                    return null;
                }

                // ObterVendedor yields a JSON string, deserialized here into the seller entity.
                var vend = invokeContext.CallInstanceMethod<string>(VendedorClasse, "ObterVendedor")._().Pipe(DeserializeJson._<Entidades.Vendedor.Vendedor>);

                vend.SenhaVendedor = vendedor.SenhaVendedor;
                // True when no function is named or no associated user exists; otherwise the
                // user's check must return exactly true, so null counts as denied.
                vend.PossuiPermissaoFuncionalidade = string.IsNullOrEmpty(vendedor.SiglaFuncionalidadeAValidar) || vend.OidUsuarioAssociado == null
                    || Entidades.Seguranca.Usuario.Obter(vend.OidUsuarioAssociado.Value).VerificarPermissaoFuncionalidade(vendedor.SiglaFuncionalidadeAValidar) == true;
                return vend;
            }
        }
    }
}
