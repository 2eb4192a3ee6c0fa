/*
 * Contract for turning a user name and password into a credential, and for logging that credential
 * off.
 */
using GalraRo.Core.Security.Credentials;
using System;

namespace GalraRo.Security
{
    public interface IAutenticacaoService
    {
        UserCredential Autenticar(String usuario, String senha);
        void FazerLogoffUsuario(UserCredential credential);
    }
}
