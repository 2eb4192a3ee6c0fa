using GalraRo.Core;
using GalraRo.Core.Reflection;

namespace GalraRo.Seguranca.Contratos
{
    /// <summary>
    /// Usuario Autenticado.
    /// </summary>
    public class UsuarioAutenticadoContract
    {
        /// <summary>
        /// Código do Usuário.
        /// </summary>
        public int Codigo { get; set; }

        /// <summary>
        /// Código da Filial do Usuário.
        /// </summary>
        [Map("Filial.Codigo")]
        public string CodigoFilial { get; set; }

        /// <summary>
        /// Nome da Filial do Usuário.
        /// </summary>
        [Map("Filial.Nome")]
        public string Filial { get; set; }

        /// <summary>
        /// Nome do Usuario.
        /// </summary>
        public string Nome { get; set; }

        /// <summary>
        /// OID da Empresa do Usuário.
        /// </summary>
        [Map("Empresa.Oid")]
        public int OidEmpresa { get; set; }

        /// <summary>
        /// OID da Filial do Usuário.
        /// </summary>
        [Map("Filial.Oid")]
        public int OidFilial { get; set; }
    }
}
