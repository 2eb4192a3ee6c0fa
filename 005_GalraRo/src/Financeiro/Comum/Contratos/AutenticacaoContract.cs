/*
 * Wraps one UserCredential so it can travel as a single contract object.
 */
using GalraRo.Core.Security.Credentials;

namespace GalraRo.Financeiro.Comum.Contratos
{
    public class AutenticacaoContract
    {
        public UserCredential Credential { get; set; }
    }
}
