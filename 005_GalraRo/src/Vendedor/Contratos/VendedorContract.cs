/*
 * VendedorContract carries a salesperson's data. Branch fields are mapped from Filial paths and
 * person fields from Pessoa paths. Further fields name a functionality and an action to check,
 * plus a return URL and redirect value.
 */
using System.ComponentModel.DataAnnotations;
using GalraRo.Core;
using GalraRo.Core.Reflection;

namespace GalraRo.Vendedor.Contratos
{
	/// <summary>
	/// Contrato de transição de dados do Vendedor atraves das WebApis
	/// </summary>
	public class VendedorContract : ContractBase
	{
		public string Codigo { get; set; }

		[Map("Filial.Codigo")]
		public string CodigoFilial { get; set; }

		public string CodigoVendedor { get; set; }

		[Map("Filial.Descricao")]
		public string Filial { get; set; }

		public string FilialUltimoPedido { get; set; }

		public bool GerenciaOutrosVendedores { get; set; }

		public string Nome { get; set; }

		[Map("Pessoa.Nome")]
		public string NomePessoa { get; set; }

        #region Atributo Recomendação
        /// <summary>
        /// Oid is mapped from Pessoa.Codigo, not from an Oid path.
        /// </summary>
        [Map("Pessoa.Codigo")]
		public int Oid { get; set; }

		public string Telefone { get; set; }

        public string TelefoneCelular { get; set; }
		#endregion

		public string EmailComunicacao { get; set; }

		public string EmailNfe { get; set; }

		public int CodigoPessoa { get; set; }

		[Map("Filial.Oid")]
		public int OidFilial { get; set; }

		public int? OidUsuarioAssociado { get; set; }

		public bool PossuiPermissaoFuncionalidade { get; set; }

		public bool selecionado { get; set; }
		
		/// <summary>
		/// SenhaVendedor is required and gives the quoted message when missing. Under MaxLength it
		/// may hold at most 20 characters.
		/// </summary>
		[Required(ErrorMessage = "O campo \"senha\" é de preenchimento obrigatório.")]
		[MaxLength(20)]
		public string SenhaVendedor { get; set; }
		
		public string SiglaFuncionalidadeAValidar { get; set; }
		
		public string SiglaAcaoAValidar { get; set; }

		/// <summary>
		/// UltimoPedido takes its value from UltimoNumeroPedido and is nullable.
		/// </summary>
		[Map("UltimoNumeroPedido")]
		public int? UltimoPedido { get; set; }

		public string UrlReturn { get; set; }

		public int? RedirectInfo { get; set; }	
	}
}
