using System;
using System.IO;
using GalraRo.Core.Security.Credentials;
using GalraRo.Spring.Services;
using GalraRo.Tests.Spring;

namespace GalraRo.Tests.HostServicos
{
    // A client as HostFixture.Chamar's, whose credential carries, as a signed-in user's does, the user's oid
    // (OidUsuario): the host loads the logged user by it (UsuarioRepository.ObterUsuarioLogado).
    public static class ClienteUsuario
    {
        public static string Chamar<T>(int oidUsuario, Func<T, string> chamada) =>
            SpringDomain.Run(new Cliente<T> { OidUsuario = oidUsuario, Chamada = chamada }.Executar,
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "host-test.config"));

        [Serializable]
        private class Cliente<T>
        {
            public int OidUsuario;
            public Func<T, string> Chamada;

            public string Executar()
            {
                try
                {
                    var credencial = new UserCredential { Id = 1, Login = "teste", Name = "teste", SessionId = 1 };
                    credencial.AddData("OidUsuario", OidUsuario);
                    using (var contexto = new ServiceContext<T>(credencial))
                        return Chamada(contexto.Service);
                }
                catch (Exception e)
                {
                    return e.GetType().Name + ": " + e.Message;
                }
            }
        }
    }
}
