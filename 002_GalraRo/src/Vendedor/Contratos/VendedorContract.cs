/*
 * Extended seller contract that adds branch, contact, permission, password and redirect fields to
 * the base contract. It redeclares two of the base properties.
 */
using GalraRo.Core.Reflection;
using GalraRo.Core;
using System.ComponentModel.DataAnnotations;

namespace GalraRo.Vendedor.Contratos
{
    public class VendedorContract : VendedorBaseContract
    {
        [Map("Filial.Descricao")]
        public string Filial { get; set; }
        public string FilialUltimoPedido { get; set; }
        public bool VendedorParaOrcamentoUnificado { get; set; }
        [Map("Pessoa.Nome")]
        public string NomePessoa { get; set; }
        public string Telefone { get; set; }
        public string TelefoneCelular { get; set; }
        public string EmailComunicacao { get; set; }
        public string Whatsapp { get; set; }
        public string EmailNfe { get; set; }
        public int CodigoPessoa { get; set; }
        [Map("Filial.Oid")]
        public int OidFilial { get; set; }
        /// <summary>
        /// Redeclares the base property and hides it. Code typed as VendedorBaseContract reads a
        /// separate base value.
        /// </summary>
        public int? OidUsuarioAssociado { get; set; }
        public bool PossuiPermissaoFuncionalidade { get; set; }
        public bool selecionado { get; set; }
        /// <summary>
        /// DataAnnotations validation rejects a missing password and any password longer than 20
        /// characters.
        /// </summary>
        [Required(ErrorMessage = "O campo \"senha\" é de preenchimento obrigatório.")]
        [MaxLength(20)]
        public string SenhaVendedor { get; set; }
        public string SiglaFuncionalidadeAValidar { get; set; }
        public string SiglaAcaoAValidar { get; set; }
        /// <summary>
        /// Hides the base UltimoPedido and repeats the same Map, so the two properties are separate
        /// storage.
        /// </summary>
        [Map("UltimoNumeroPedido")]
        public int? UltimoPedido { get; set; }
        public string UrlReturn { get; set; }
        public int? RedirectInfo { get; set; }
    }
}
