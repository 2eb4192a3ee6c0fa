using GalraRo.Core.Serialization;

namespace GalraRo.Seguranca.Contratos
{
	/// <summary>
	/// Contrato de Autenticação do Usuário.
	/// </summary>
	public class AutenticarContract
	{
		/// <summary>
		/// Código do Usuário a autenticar
		/// </summary>
		public string Usuario { get; set; }

		/// <summary>
		/// Senha para validar a autenticação
		/// </summary>
		public string Senha { get; set; }

		/// <summary>
		/// Submódulo do sistema.
		/// </summary>
		[SwaggerExclude]
		public string Sistema { get; set; }

		/// <summary>
		/// Código do Aplicativo.
		/// </summary>
		[SwaggerExclude]
		public int OidAplicativo{ get; set; }

		/// <summary>
		///  Nome da Estação que está logando.
		/// </summary>
		[SwaggerExclude]
		public string Estacao { get; set; }

		/// <summary>
		/// Código da sessão remota de logon no controle EasyConnect. Caso ela não tenha, esse campo deve estar vazio.
		/// </summary>
		[SwaggerExclude]
		public int IdSessaoRemota { get; set; }
	}
}
