/*
 * Authenticates a seller by password through a Fenix session and keeps the last success in the
 * instance. A repeat call with the same password and no function to check returns that seller
 * without calling Fenix. Otherwise it logs in afresh, loads the seller and optionally checks one
 * function permission.
 */
using GalraRo.Core.Logging;
using GalraRo.Core.Security.Credentials;
using GalraRo.Entidades.Vendedor;
using GalraRo.Integracao.Fenix;
using GalraRo.Regras.Vendedor;
using GalraRo.Vendedor.Contratos;

namespace GalraRo.Vendedor.Regras
{
    public class VendedorRules : IVendedorRules
    {
        private const string VendedorClasse = "Vendedor";
        /// <summary>
        /// Last seller returned by a successful login; a failed login leaves it unchanged.
        /// </summary>
        private Entidades.Vendedor.Vendedor _vendedor;

        public Entidades.Vendedor.Vendedor Autenticar(VendedorContract vendedor, UserCredential usuarioLogado)
        {
            var logMU = new LogMU("VendedorRules.Autenticar");
            // The cached seller serves only a login with no function to validate; a function is checked afresh.
            if (_vendedor == null || _vendedor.SenhaVendedor != vendedor.SenhaVendedor || !string.IsNullOrEmpty(vendedor.SiglaFuncionalidadeAValidar) || !_vendedor.PossuiPermissaoFuncionalidade)
            {
                using (var fenixContext = new InvokeContext(FenixSession.GetCurrent(true), VendedorClasse))
                {
                    fenixContext.Call(o => o.LimparPropriedades());
                    var resultadoLogin = fenixContext.Call(o => o.EfetuarLogin(vendedor.SenhaVendedor));
                    // Any non-null result other than a boxed false counts as success, so null or
                    // false returns null.
                    if (resultadoLogin != null && !Equals(resultadoLogin, false))
                    {
                        var vend = fenixContext.Execute<Entidades.Vendedor.Vendedor>((o, c) => o.ObterVendedor());
                        // Stored so the cache test above can compare the next request's password.
                        vend.SenhaVendedor = vendedor.SenhaVendedor;
                        vend.PossuiPermissaoFuncionalidade = true;

                        // Permission stays true when no function is named or the seller has no
                        // associated user.
                        if (!string.IsNullOrEmpty(vendedor.SiglaFuncionalidadeAValidar) && vend.OidUsuarioAssociado != null)
                        {
                            // Comparing with true treats a null answer as denied.
                            vend.PossuiPermissaoFuncionalidade = Entidades.Seguranca.Usuario.Obter(vend.OidUsuarioAssociado.Value).VerificarPermissaoFuncionalidade(vendedor.SiglaFuncionalidadeAValidar) == true;
                        }

                        _vendedor = vend;
                        return vend;
                    }
                    return null;
                }
            }
            return _vendedor;
        }
    }
}
