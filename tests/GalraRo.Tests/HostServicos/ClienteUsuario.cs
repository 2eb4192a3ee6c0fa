using System;
using System.IO;
using GalraRo.Core.Security.Credentials;
using GalraRo.Spring.Services;
using GalraRo.Tests.Spring;

namespace GalraRo.Tests.HostServicos
{
    // A client as HostFixture.Chamar's, whose credential carries, as a signed-in user's does, the user's oid
    // (OidUsuario): the host loads the logged user by it (UsuarioRepository.ObterUsuarioLogado); and, when given, the
    // user's branch (OidFilial), as the sign-in adds it.
    public static class ClienteUsuario
    {
        public static string Chamar<T>(int oidUsuario, Func<T, string> chamada, int oidFilial = 0) =>
            SpringDomain.Run(new Cliente<T> { OidUsuario = oidUsuario, OidFilial = oidFilial, Chamada = chamada }.Executar,
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "host-test.config"));

        /// <summary>
        /// Puts in a user who works in a branch of a company, as the host loads the logged user: the user (USUARIO), the
        /// branch (FILIALCAD) and the user's use of it (UTILIZACAO, unit 10449).
        /// </summary>
        public static void UsuarioNaFilial(this HostFixture banco, int oidUsuario, int oidFilial, string codigoFilial, int oidEmpresa)
        {
            banco.Executar("insert into usuario (oid) values (@p0)", oidUsuario);
            banco.Executar("insert into filialcad (oid, filial, nome, oidempresa) values (@p0, @p1, 'Filial ' || @p1, @p2)", oidFilial, codigoFilial, oidEmpresa);
            banco.Executar("insert into utilizacao (oid, runidade, rutilizado, ritem) select greatest(max(oid), 900000) + 1, 10449, @p0, @p1 from utilizacao", oidFilial, oidUsuario);
        }

        [Serializable]
        private class Cliente<T>
        {
            public int OidUsuario;
            public int OidFilial;
            public Func<T, string> Chamada;

            public string Executar()
            {
                try
                {
                    var credencial = new UserCredential { Id = 1, Login = "teste", Name = "teste", SessionId = 1 };
                    credencial.AddData("OidUsuario", OidUsuario);
                    if (OidFilial != 0) credencial.AddData("OidFilial", OidFilial);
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
